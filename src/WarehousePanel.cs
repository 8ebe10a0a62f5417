/*
 * Shows stored garbage per category, the total and a capacity slider from GameManager's data.
 * While the panel is enabled, camera movement is locked and a reward ad is preloaded; a completed
 * ad with the matching id raises the backpack level and refreshes the capacity. During a guide
 * step the panel closes itself after two seconds and hands over to the next guide.
 */
using UnityEngine;
using UnityEngine.UI;


public class WarehousePanel : BaseView
{
    public Text NumChuYu;
    public Text NumQiTa;
    public Text NumKeHui;
    public Text NumYouHai;
    public Text AllNum;
    public Text Text_Max;

    public Slider slider;
    public Button BtnClose;
    public Button BtnZeng_Max;

    private GarbageData mData;

    public GameObject BackBround;


    void Awake()
    {
        BtnClose.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
            CloseUI();
        });
        //扩大容量
        BtnZeng_Max.onClick.AddListener(Zeng_MaxUI);
    }


    private void OnEnable()
    {
        AdsManager.Instance.LoadRewardAds("YOUR_REWARD_AD_ID");
        // Subscribed only while enabled, so rewards arriving while the panel is hidden do not
        // change the slider here.
        EventManager.AddListener(EventType.OnRewarded, OnRewarded);
        
        BuildingsManager.Instance.CameraCannotMove = true;
    }

    private void OnDisable()
    {
        EventManager.RemoveListener(EventType.OnRewarded,OnRewarded);
        BuildingsManager.Instance.CameraCannotMove = false;
    }

    /// <summary>
    /// 广告播放成功执行的回调
    /// </summary>
    /// <param name="obj"></param>
    private void OnRewarded(object obj)
    {
        if (obj is string id)
        {
            // Other ad ids are ignored so rewards meant for other features do not raise capacity.
            if (id=="YOUR_REWARD_AD_ID")
            {
                GameManager.Instance.MData.AddBackpackLevel();
                slider.maxValue = GameManager.Instance.MData.GetBackpackMax();
                Text_Max.text = slider.maxValue.ToString();
            }
        }
    }

    public override void ShowUI(OpenUIMsgType msg, object param, System.Action enterAction)
    {
        base.ShowUI(msg, param, enterAction);
        UpdateUI(GameManager.Instance.MData);
        if (GuideManager.Instance.EqualCurStep(MainUIManager.GuideStep_Market))
        {
            // Invoke finds the method by name, so renaming ShowNextGuide breaks this delay
            // silently.
            Invoke("ShowNextGuide",2);
        }
    }

    private void ShowNextGuide()
    {
        CloseUI();
        GuideManager.Instance.ShowGuide(MainUIManager.GuideStep_Market);
    }

    private void CloseUI()
    {
        // Only deactivates the object, which also runs OnDisable and unlocks the camera.
        gameObject.SetActive(false);
    }

    //扩大容量
    private void Zeng_MaxUI()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        // Expansion is disabled during that guide step.
        if (GuideManager.Instance.CheckGuidStep(MarkerGongNeng.GuideStep))
        {
            return;
        }
        // Once capacity reaches 1000 the button plays no ad.
        if (slider.maxValue < 1000)
        {
             Umeng.Analytics.Event("PlayRewardAds","AddWearhouseCountRewardID");
            AdsManager.Instance.PlayRewardAds("YOUR_REWARD_AD_ID");

        }
    }
    
    private void UpdateUI(GarbageData data)
    {
        mData = data;
        // Indices are read out of order, 1, 3, 0 and 2 for these fields, so this mapping must
        // follow GarbageList's category order.
        NumChuYu.text = data.GarbageList[1].ToString();
        NumQiTa.text = data.GarbageList[3].ToString();
        NumKeHui.text = data.GarbageList[0].ToString();
        NumYouHai.text = data.GarbageList[2].ToString();
        AllNum.text = data.AllGarbage.ToString();
        slider.maxValue = GameManager.Instance.MData.GetBackpackMax();
        // The slider shows the total stored against the current capacity.
        slider.value = data.AllGarbage;
        Text_Max.text = slider.maxValue.ToString();
    }
}
