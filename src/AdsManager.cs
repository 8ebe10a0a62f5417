/*
 * Singleton, created on first access, that logs each ad request and forwards it to the one IAds
 * provider chosen in the field initializer.
 */
using UnityEngine;

public class AdsManager
{
    private static AdsManager instance;

    public static AdsManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AdsManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// 使用哪个广告商
    /// </summary>
    IAds CurAds = new YouLiangHuiAds();
    public const string AddTask1RewardID = AdsIDS.AddTask1RewardID;

    public AdsManager()
    {
        
    }

    public void LoadRewardAds(string key)
    {
        Debug.Log("LoadRewardAds:" + key);
        CurAds.LoadRewardAds(key);
    }

    public void PlayRewardAds(string key)
    {
        Debug.LogError("PlayRewardAds:" + key);
        CurAds.PlayRewardAds(key);
    }

    /// <summary>
    /// 播放广告
    /// </summary>
    /// <param name="id"></param>
    public static void PlayAds(string id)
    {
        // Reads the instance field directly, so Instance must have been accessed before this call.
        // The provider closes the loading screen opened here, as NoAds does.
        Umeng.Analytics.Event("PlayAds", id);
        Debug.LogError("PlayAds:" +id);
        UIMgr.Instance.ShowLoading();
        instance.CurAds.PlayAds(id);
    }

    public void Init()
    {
        CurAds.Init();
    }
}
