/*
 * Drives Unity Ads through the IAds interface. Init starts the SDK and registers this object as
 * listener. The play calls show a ready placement or request its load. The listener callbacks
 * close the loading UI and broadcast OnRewarded.
 */
using Tencent.GDT;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAds : IAds, IUnityAdsListener
{
    private string AppID = "YOUR_UNITY_ADS_GAME_ID";
    
    public void LoadRewardAds(string key)
    {
        
    }

    public void PlayRewardAds(string key)
    {
        // Before initialization, both play methods return silently. When a placement is not ready,
        // they only request a load, so only a later call can show it.
        if (!Advertisement.isInitialized)
        {
            return;
        }
        
        if (Advertisement.IsReady(key))
        {
            Advertisement.Show(key);
        }
        else
        {
            Advertisement.Load(key);
        }
    }

    public void PlayAds(string key)
    {
        
        if (!Advertisement.isInitialized)
        {
            return;
        }
        
        if (Advertisement.IsReady(key))
        {
            Advertisement.Show(key);
        }
        else
        {
            Advertisement.Load(key);
        }
    }

    public void Init()
    {
        Advertisement.Initialize(AppID,false);
        Advertisement.AddListener(this);
    }

    
    public void OnUnityAdsReady(string placementId)
    {
        Debug.LogError("OnUnityAdsReady:"+placementId);
    }

    public void OnUnityAdsDidError(string message)
    {
        Debug.LogError("OnUnityAdsDidError:"+message);
        UIMgr.Instance.CloseLoading();
    }

    public void OnUnityAdsDidStart(string placementId)
    {
        Debug.LogError("OnUnityAdsDidStart:"+placementId);
        UIMgr.Instance.CloseLoading();
    }

    public void OnUnityAdsDidFinish(string placementId, ShowResult showResult)
    {
        Debug.LogError("OnUnityAdsDidFinish:"+placementId);
        // OnRewarded is broadcast only for a completed ad, including placements shown through PlayAds.
        if (showResult == ShowResult.Finished)
        {
            EventManager.Broadcast(EventType.OnRewarded,placementId);
        }
    }
}
