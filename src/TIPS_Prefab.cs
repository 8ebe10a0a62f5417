/*
 * Countdown that lights up a tip icon on a random child of fu, and only while
 * GuideManager.CheckGuidStep for the upgrade step returns false and IsShow is set. ShowTip turns
 * on that child's BuildingIcon image with the TIPSOnClick sprite and makes it clickable; if that
 * image is already on, it tries one other child. It then clears IsShow, which pauses the countdown
 * until something sets it again. The L key turns on the Image under a random child directly.
 */
using UnityEngine;
using UnityEngine.UI;
public class TIPS_Prefab : MonoBehaviour
{
    public float attackTimer;
    public float attackTime;
    public GameObject fu;
    public int Childnum;
    Transform Child;
    int count;
    public bool IsShow;
    public static TIPS_Prefab instance;
    public BuildingIcon _BuildingIcon;

    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // First tip after 310 s of counting, later ones after 600 s.
        attackTimer = 310f;
        attackTime = 600;

        IsShow = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (!GuideManager.Instance.CheckGuidStep(BuildingIcon.GuideStep_Upgrade))
        {
            if (IsShow)
            {
                if (attackTime > 0)
                {
                    attackTimer -= Time.deltaTime;
                }

                // Clamping to exactly 0 lets the equality check below fire once the countdown
                // passes zero.
                if (attackTimer < 0)
                {
                    attackTimer = 0;
                }

                if (attackTimer == 0)
                {
                    ShowTip();
                    attackTimer = attackTime;
                }
            }
        }


        if (Input.GetKeyDown(KeyCode.L))
        {
            int count = fu.transform.childCount;
            // The integer Random.Range excludes its upper bound, so the index runs from 1 to
            // count-1; child 0 is never picked, and fu needs at least two children.
            Childnum = Random.Range(1, count);
            Debug.Log(count);

            Debug.Log(Childnum);
            fu.gameObject.transform.GetChild(Childnum).Find("Image").GetComponent<Image>().enabled = true;
        }
    }

    public void ShowTip()
    {
        Childnum = Random.Range(1, fu.transform.childCount);
        Child = fu.gameObject.transform.GetChild(Childnum);
        Debug.Log("Childnum:" + Childnum);
        // //打开Image
        if (Child.GetComponent<BuildingIcon>().Image.enabled == false)
        {
            ResourceMgr.Instance.LoadSprite("TIPSOnClick",sp=>{
                Child.GetComponent<BuildingIcon>().Image.sprite = sp;
            }, "UI");
            Child.GetComponent<BuildingIcon>().Image.enabled = true;
            // raycastTarget lets the lit icon receive clicks.
            Child.GetComponent<BuildingIcon>().Image.raycastTarget = true;
            Child.GetComponent<BuildingIcon>().Image_enabled = true;
        }
        else
        {
            // The next icon, from the last back to the first drawn (child 0 is never drawn).
            Childnum = Childnum % (fu.transform.childCount - 1) + 1;
            Child = fu.gameObject.transform.GetChild(Childnum);
            Debug.Log("Childnum:" + Childnum);
            if (Child.GetComponent<BuildingIcon>().Image.enabled == false)
            {
                ResourceMgr.Instance.LoadSprite("TIPSOnClick",sp=>{
                    Child.GetComponent<BuildingIcon>().Image.sprite = sp;
                }, "UI");
                Child.GetComponent<BuildingIcon>().Image.enabled = true;
                Child.GetComponent<BuildingIcon>().Image.raycastTarget = true;
                Child.GetComponent<BuildingIcon>().Image_enabled = true;
            }
            Debug.Log("TIPS生成失败");
        }
        // Cleared whether or not an icon was lit; closing the tip panel in TIPSIcon sets it back.
        IsShow = false;
    }
}
