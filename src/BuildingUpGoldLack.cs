/*
 * Closes the building-upgrade popup for lacking gold: Start wires both the confirm button and the
 * X button to OnClick, which plays the button sound and then hides the Lacking_Gold image.
 */
using UnityEngine;
using UnityEngine.UI;
public class BuildingUpGoldLack : MonoBehaviour
{
    public Image Lacking_Gold;//建筑升级"金币缺乏"的界面
    public Button Btn_QueDing;//确定
    public Button Btn_X;// X号的按钮

    public static BuildingUpGoldLack instance;//单例的创造
    private void Awake()
    {

        instance = this;
    }
    void Start()
    {
        //按钮的添加点击事件
        Btn_QueDing.onClick.AddListener(OnClick);
        Btn_X.onClick.AddListener(OnClick);
    }
    // Update is called once per frame
    void Update()
    {

    }

    //OnClick方法
    public void OnClick()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        //隐藏建筑升级"金币缺乏"的界面
        Lacking_Gold.gameObject.SetActive(false);

    }
}
