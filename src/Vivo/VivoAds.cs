/*
 * Vivo implementation of IAds. Rewarded and interstitial playback each build a new player per
 * call, while loading and Init do nothing.
 */
using UnityEngine;

namespace Vivo
{
    public class VivoAds: IAds
    {
        public void LoadRewardAds(string key)
        {
            
        }


        public void PlayRewardAds(string key)
        {

            // key serves both as the ad position ID and as the payload of the OnRewarded
            // broadcast.
            VivoPlayRewardVideo playRewardVideo = new VivoPlayRewardVideo(()=>
            {
                EventManager.Broadcast(EventType.OnRewarded, key);
            });
            playRewardVideo.PlayAD(key);
        }

        public void PlayAds(string key)
        {
            VivoPlayAds vivoplayAds = new VivoPlayAds();
            vivoplayAds.loadVideoAd(key);
        }

        public void Init()
        {

        }
    }
}
