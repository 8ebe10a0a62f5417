/*
 * One slot of the production panel, in one of three states: a running item (InitData), an add
 * button that unlocks an extra slot through a reward ad (Init with a building id), or empty (Init
 * with no argument). A reward unlocks a slot only for the seat ad id and only after a building id
 * is set.
 */
using UnityEngine;
using PriroNex;
using UnityEngine.UI;

public class GeneraSeat : MonoBehaviour
{
    public GeneratItem mGeneratItem;
    public Button BtnAdd;

    private int buildingID;

    private void Awake()
    {
        BtnAdd.onClick.AddListener(OnClickBtnAdd);
    }

    private void OnEnable()
    {
        AdsManager.Instance.LoadRewardAds("YOUR_SEAT_REWARD_AD_ID");
        EventManager.AddListener(EventType.OnRewarded,OnRewarded);
    }

    private void OnDisable()
    {
        EventManager.RemoveListener(EventType.OnRewarded, OnRewarded);
    }

    

    private void OnRewarded(object obj)
    {
        if(obj is string s && s == "YOUR_SEAT_REWARD_AD_ID")
        {
            if(buildingID == 0)
            {
                return;
            }
            GameManager.Instance.MData.AddGenrateSeatCount(buildingID);
            BtnAdd.gameObject.SetActive(false);
        }
    }

    private void OnClickBtnAdd()
    {
        // Ignores clicks until the guide is at least one step before ProductItem's guide step.
        if (GuideManager.Instance.CurrentGuideStep + 1 < ProductItem.GuideStep)
        {
            return ;
        }
        Umeng.Analytics.Event("PlayRewardAds", "AddCountRewardID");
        AdsManager.Instance.PlayRewardAds("YOUR_SEAT_REWARD_AD_ID");
    }

    public bool CheckSeatEmpty()
    {
       
        // Empty means both the item and the button are hidden, which is the state Init() leaves.
        if (mGeneratItem.gameObject.activeInHierarchy || BtnAdd.gameObject.activeInHierarchy)
        {
            return false;
        }
        return true;
    }

    public void InitData(GenerateProduceData data)
    {
        mGeneratItem.gameObject.SetActive(true);
        BtnAdd.gameObject.SetActive(false);
        mGeneratItem.Init(data);
    }

    public void Init(int builidngID)
    {
        buildingID = builidngID;
        BtnAdd.gameObject.SetActive(true);
        mGeneratItem.gameObject.SetActive(false);  
    }

    public void Init()
    {        
        mGeneratItem.gameObject.SetActive(false);
        BtnAdd.gameObject.SetActive(false);
    }
}
