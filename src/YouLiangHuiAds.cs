/*
 * Implements IAds with the GDT SDK. The reward and full-screen plays each build a video object
 * whose callback broadcasts OnRewarded with the same id, so listeners handle both ad networks
 * through one event.
 */
using Tencent.GDT;
using UnityEngine;
using UnityEngine.Advertisements;

public class YouLiangHuiAds : IAds
{
    
    public void LoadRewardAds(string key)
    {
        
    }

    public void PlayRewardAds(string key)
    {
        PlayRewardVideo videoAd = new PlayRewardVideo (()=>
        {
            EventManager.Broadcast(EventType.OnRewarded,key);
        });
        videoAd . PlayAD (key);
        
    }

    public void PlayAds(string id)
    {

        FullScreenVideo screenVideoAd = new FullScreenVideo(() =>
        {
            EventManager.Broadcast(EventType.OnRewarded,id);
        });
        screenVideoAd.LoadFullScreenVideoAd(id);
    }

    public void Init()
    {
        
        GDTSDKManager.Init(AdsIDS.appid);
        
    }

    
}
