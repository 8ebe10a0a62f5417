/*
 * Drives the market window. A per-day refresh allowance is kept in PlayerPrefs under F5Num and
 * reset to 10 depending on CheckLastLogIn. Pressing refresh spends one use, and once none are left
 * it plays a rewarded ad, whose OnRewarded callback refreshes. Refresh rebuilds six offer slots
 * from prefabs. It makes one slot the YouHai variant when the backpack is at least half full and
 * the YouHai count is more than half of the carried garbage. ShowUI caches per-type counts before
 * an optional refresh driven by the ISF5 flag, which MarkerGongNeng also sets. MarkerGongNeng
 * shows its hints through the static instance.
 */
using System.Collections.Generic;
using PriroNex;
using UnityEngine;
using UnityEngine.UI;

public class MarketPanel : BaseView
{
    /// <summary>
    /// The same id is used to load the ad, to play it and to match the rewarded callback.
    /// </summary>
    private const string RewardAdId = "YOUR_REWARD_AD_ID";

    [SerializeField]
    
    public List<Transform> Sort;
    public Button Btn_Close;
    public Button F5_Btn;
    public GameObject yindao;
    //垃圾桶的垃圾上限
    PriroNex.GarbagecanData TongValue;
    //格子的位置
    public GameObject weizhi;
    //生成格子的位置
    public Transform fu;
    //生成格子
    public List<GameObject> btnList = new List<GameObject>();
    //生成格子的UI展示
    public GameObject shilihua;
    public GameObject YouHai_shilihua;
    public GameObject TishiText;
    public GameObject TishiText_LaJi;

    //生成说明按钮
    public Button Explain_Btn;
    public Button Explain_Btn_Close;

    public GameObject Explain_;

    //当前垃圾桶的垃圾数量
    GarbageData mData;
    /// <summary>
    /// Copied from the player's GarbageList by UpdateUI. Refresh reads YouHai.
    /// </summary>
    public int ChuYu = 0;
    public int QiTa = 0;
    public int KeHui = 0;
    public int YouHai = 0;

    /// <summary>
    /// Assigned in Awake, so the most recently awakened panel is the one MarkerGongNeng reaches.
    /// </summary>
    public static MarketPanel instance;
    private void Awake()
    {
        instance = this;
    }
    
    private void Start()
    {
        Debug.Log("*****Start*****");
        PlayerPrefs.SetInt("ISF5",1);
        Debug.Log("今天是否登陆过： ：" + GameManager.Instance.CheckLastLogIn());
        // Only return values 1 and -1 reset the allowance to 10. Any other value keeps the stored
        // count.
        if (GameManager.Instance.CheckLastLogIn() == 1)
        {

            PlayerPrefs.SetInt("F5Num", 10);
        }
        else if(GameManager.Instance.CheckLastLogIn() ==-1)
        {
            PlayerPrefs.SetInt("F5Num", 10);
        }
        Debug.Log(PlayerPrefs.GetInt("F5Num"));
        // Stores today as an eight-digit year-month-day string for the next login check.
        PlayerPrefs.SetString("LastLogIn", System.DateTime.Now.ToString("yyyy-MM-dd").Replace("-", ""));

        Btn_Close.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
            CloseUI(); ;
        });
        F5_Btn.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
            ShuaXin();
        }) ;
        // Explain toggles the panel, so both this button and the close button open and close it.
        Explain_Btn.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
            Explain();
        });
        Explain_Btn_Close.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
            Explain();
        });
        Refresh();
        // ISF5 is 1 only while Start runs its initial Refresh.
        PlayerPrefs.SetInt("ISF5", 0);
    }
    /// <summary>
    /// The ad is loaded and the subscription made on every enable. OnDisable removes the
    /// subscription, so rewards that arrive while hidden are ignored. The camera stays locked while
    /// the panel is open.
    /// </summary>
    private void OnEnable()
    {
        AdsManager.Instance.LoadRewardAds(RewardAdId);
        EventManager.AddListener(EventType.OnRewarded, OnRewarded);

        BuildingsManager.Instance.CameraCannotMove = true;
    }
    private void OnDisable()
    {
        EventManager.RemoveListener(EventType.OnRewarded, OnRewarded);
        BuildingsManager.Instance.CameraCannotMove = false;
    }    
    private void CloseUI()
    {
        gameObject.SetActive(false);
    }
    private void ShuaXin()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        // A stored count of 10 allows ten free refreshes. The eleventh press goes to the ad
        // branch.
        if (PlayerPrefs.GetInt("F5Num") > 0)
        {
            int refreshCount = PlayerPrefs.GetInt("F5Num");
            refreshCount = refreshCount - 1;
            PlayerPrefs.SetInt("F5Num", refreshCount);
            Refresh();
            
        }
        //是否播放观看广告
        else if (PlayerPrefs.GetInt("F5Num") <= 0)
        {
            // While guide step 13 is active, no ad is offered.
            if (GuideManager.Instance.CheckGuidStep(MarkerGongNeng.GuideStep))
            {
                Debug.Log("shuaixn1********************//");
                return;
            }
            else
            {
                Debug.Log("F5*-*");
                Umeng.Analytics.Event("PlayRewardAds", "AddMarketRefreshRewardID");
                // The refresh here is not done directly. It arrives through OnRewarded once the ad
                // reports a reward.
                AdsManager.Instance.PlayRewardAds(RewardAdId);
                
            }
           
        }
        Debug.Log(PlayerPrefs.GetInt("F5Num"));
    }


    private void OnRewarded(object obj)
    {
        // A non-string argument becomes null, and only this panel's ad id triggers a refresh.
        string id = obj as string;
        switch (id)
        {
            case RewardAdId:
                Refresh();
                break;
        }
    }

    public override void ShowUI(OpenUIMsgType msg, object param, System.Action enterAction)
    {
        base.ShowUI(msg, param, enterAction);
        // Runs before the ISF5 check so that Refresh sees the current YouHai count.
        UpdateUI(GameManager.Instance.MData);
        Debug.Log(PlayerPrefs.GetInt("ISF5"));

        if (PlayerPrefs.GetInt("ISF5") ==1)
        {
            Debug.Log("*1*1*");
            Refresh();
            PlayerPrefs.SetInt("ISF5", 0);
        }
        Debug.Log(PlayerPrefs.GetInt("ISF5"));
    }

    /// <summary>
    /// 创建刷新的预制体
    /// </summary>
    public void Refresh()
    {
        btnList.Clear();
        // The YouHai check is reached only when old slots exist under fu. The first build always
        // uses the plain prefab.
        if (fu.childCount > 0)
        {
            btnList.Clear();
            for (int i = 0; i < fu.transform.childCount; i++)
            {
                Destroy(fu.transform.GetChild(i).gameObject);
            }
            Debug.Log(YouHai);
            // For example, with a backpack maximum of 40, 24 carried (at least 20) and YouHai at
            // 13 (more than 12), one of the six slots becomes the YouHai prefab.
            if (GameManager.Instance.MData.AllGarbage >= GameManager.Instance.MData.GetBackpackMax() * 0.5 && YouHai>GameManager.Instance.MData.AllGarbage*0.5)
            {
                Debug.Log("有害垃圾大于50%");
                // Range(0, 6) picks one of slots 0 to 5.
                int youHaiIndex = Random.Range(0, 6);//随机生成一个有害垃圾预制体
                for (int i = 0; i < 6; i++)
                {
                    if (youHaiIndex == i)
                    {
                        GameObject go_YouHai = Instantiate(YouHai_shilihua, transform.position, Quaternion.identity);
                        // Setting parent keeps the world position. The scale is then reset to one.
                        go_YouHai.transform.parent = weizhi.transform;
                        go_YouHai.transform.localScale = Vector3.one;
                        btnList.Add(go_YouHai);
                    }
                    else
                    {
                        GameObject go= Instantiate(shilihua, transform.position, Quaternion.identity);
                        go.transform.parent = weizhi.transform;
                        go.transform.localScale = Vector3.one;
                        btnList.Add(go);
                    }

                }
            }
            else
            {
                for (int i = 0; i < 6; i++)
                {
                    GameObject go_YouHai = Instantiate(shilihua, transform.position, Quaternion.identity);
                    go_YouHai.transform.parent = weizhi.transform;
                    go_YouHai.transform.localScale = Vector3.one;
                    btnList.Add(go_YouHai);
                }
            }
            
        }
        else
        {
            for (int i = 0; i < 6; i++)
            {
                GameObject go_YouHai = Instantiate(shilihua, transform.position, Quaternion.identity);
                go_YouHai.transform.parent = weizhi.transform;
                go_YouHai.transform.localScale = Vector3.one;
                btnList.Add(go_YouHai);
            }
        }
        
    }

    public void Explain()
    {
        Debug.Log("Explain");
       if( Explain_.gameObject.activeInHierarchy==true)
        {
            Explain_.gameObject.SetActive(false);
        }
        else
        {
            Explain_.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// GarbageList is indexed by the GarbageType enum cast to int.
    /// </summary>
    private void UpdateUI(GarbageData data)
    {
        mData = data;
        ChuYu = data.GarbageList[(int)GarbageType.储运];
        QiTa = data.GarbageList[(int)GarbageType.其他];
        KeHui = data.GarbageList[(int)GarbageType.可回收];
        YouHai = data.GarbageList[(int)GarbageType.有害];
        Debug.Log(ChuYu);
    }

}
