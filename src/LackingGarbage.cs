/*
 * Garbage-shortage popup. LackingG picks one of four garbage-can sprites by index, loads it from
 * the UI group onto LaJiTong and shows LackingGarbage_Image, and all three buttons hide it with a
 * click sound.
 */
using UnityEngine;
using UnityEngine.UI;
public class LackingGarbage : MonoBehaviour {

    public Button Btn_X;
    public Button Btn_Queding;
    public Button Btn_Close;
    public Image LaJiTong;
    public GameObject LackingGarbage_Image;
    int lajitong_Nem;
    private GarbageDump _garbageDump;

    public static LackingGarbage instance;
    void Awake()
    {
        instance = this;
    }
    void Start () {
        Btn_X.onClick.AddListener(() => CloseUI());
        Btn_Queding.onClick.AddListener(() => CloseUI());
        Btn_Close.onClick.AddListener(() => CloseUI());
    }
	void Update () {
	
	}

    public void LackingG(int garbageCanId)
    {
        Debug.Log("yanse:" + garbageCanId);
        string assetName = "";
        // Index and asset number do not line up in order: 0 gives 02, 1 gives 03, 2 gives 01 and 3
        // gives 04, and other values match no case.
        switch (garbageCanId)
        {
            case 0:
                assetName = "LaJiTong-02";
                break;
            case 1:
                assetName = "LaJiTong-03";
                break;
            case 2:
                assetName = "LaJiTong-01";
                break;
            case 3:
                assetName = "LaJiTong-04";
                break;
        }
        ResourceMgr.Instance.LoadSprite(assetName, sprite =>
         {
             LaJiTong.sprite = sprite;
         }, "UI");
        // The popup shows at once, and the sprite is set when the load callback runs.
        LackingGarbage_Image.SetActive(true);
    }
    public void show()
    {
        
    }
    void CloseUI()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        LackingGarbage_Image.SetActive(false);
    }
    void Garbage()
    {
       
    }
}
