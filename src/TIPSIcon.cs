/*
 * Bubble icon near a building: clicking it hides the icon and opens a tip panel showing the next
 * entry of a tip table, with the place in the cycle kept in PlayerPrefs under TextID. UpdateUIPos
 * broadcasts keep it 50 units up and right of the Building passed to Init. HideIcon and ModifyPos
 * broadcasts with true hide icon and panel; with false they restore both from Image_enabled and
 * Image_TIPS_. Closing the panel sets TIPS_Prefab.instance.IsShow so that timer runs again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//TIPS气泡
public class TIPSIcon : MonoBehaviour
{
    public Image Image;
    public Button Button;
    /// <summary>
    /// Icon visibility restored when HideIcon receives false.
    /// </summary>
    public bool Image_enabled;

    public Image Image_TIPS;
    public Text Text_TIPS;
    public Button Btn_TIPS;
    public GameObject TIPS_zhengti;
    /// <summary>
    /// Panel visibility restored the same way.
    /// </summary>
    public bool Image_TIPS_;

    /// <summary>
    /// Tip rows keyed by id; TIPS_TEXT reads ids 1 to 34 while TextID stays within 0 to 34.
    /// </summary>
    public Dictionary<int, PriroNex.TIPSlist> tipslist;

    private Building _building;
    public static TIPSIcon instance;
    private int tipId;

    private void OnEnable()
    {
        EventManager.AddListener(EventType.UpdateUIPos, UpdateUIPos);
        EventManager.AddListener(EventType.HideIcon, HideIcon);
        EventManager.AddListener(EventType.ModifyPos, HideIcon);
    }

    private void OnDisable()
    {
        EventManager.RemoveListener(EventType.UpdateUIPos, UpdateUIPos);
        EventManager.RemoveListener(EventType.ModifyPos, HideIcon);
        EventManager.RemoveListener(EventType.HideIcon, HideIcon);
    }

    private void Awake()
    {
        instance = this;
        tipslist = ExcelDataManager.Instance.mTIPSlistSerialize.DicTIPSlists;//tips列表

        Button.onClick.AddListener(OnClickBtn);
        Btn_TIPS.onClick.AddListener(OnTextClick);
        if (!PlayerPrefs.HasKey("TextID"))
        {
            // Starting at 0 makes the first tip shown id 1.
            PlayerPrefs.SetInt("TextID", 0);
        }
    }

    private void Update()
    {

    }

    private void OnClickBtn()
    {
        Image.enabled = false;
        Image_enabled = false;
        Image_TIPS.gameObject.SetActive(true);
        Image_TIPS_ = true;
        TIPS_TEXT();
    }

    private void OnTextClick()
    {
        Image_TIPS.gameObject.SetActive(false);
        Image_TIPS_ = false;
        TIPS_Prefab.instance.IsShow = true;
    }



    //文本内容
    public void TIPS_TEXT()
    {
        tipId = PlayerPrefs.GetInt("TextID");

        // Id advances by one and wraps after 34: 33 gives 34, 34 gives 1. It is saved before
        // display, so the next click shows the following tip.
        if (tipId < 34)
        {
            tipId++;
            PlayerPrefs.SetInt("TextID", tipId);
        }
        else if (tipId == 34)
        {
            tipId = 1;
            PlayerPrefs.SetInt("TextID", tipId);
        }
        // The dictionary indexer throws KeyNotFoundException if this id is missing.
        Text_TIPS.text = tipslist[tipId].Content;

        Debug.Log(tipId);


        Debug.Log(tipslist[tipId].TIPSValue);
    }

    private void UpdateUIPos(object obj)
    {
        if (_building != null)
        {
            var screenPos = Camera.main.WorldToScreenPoint(_building.transform.position);
            transform.position = screenPos + new Vector3(50, 50, 0);
    
            Vector3 worldPoint;
            // Maps the building's screen point to a world point on the UIMgr rect under the UI
            // camera, then shifts it 50 units right and up in local space.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(
                UIMgr.Instance.GetComponent<RectTransform>(),
                screenPos,
                UIMgr.Instance.UICamera,
                out worldPoint);
            transform.position = worldPoint;
            transform.localPosition += new Vector3(50, 50, 0);
        }
    }

    private void HideIcon(object obj)
    {
        // Payloads that are not bool are ignored.
        if (obj is bool)
        {
            var state = (bool) obj;
            if (state)
            {
                Image.enabled = false;
                Image_TIPS.gameObject.SetActive(false);
            }
            else
            {
                Image.enabled = Image_enabled;
                Image_TIPS.gameObject.SetActive(Image_TIPS_);
            }
        }
    }

    public void Init(Building building)
    {
        _building = building;
        
        // Positions right away instead of waiting for the next UpdateUIPos broadcast.
        UpdateUIPos(null);
    }

}
