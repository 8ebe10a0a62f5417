/*
 * Drives one interstitial ad from load to close. loadVideoAd keeps the key and creates a fresh
 * UnifiedVivoInterstitialAd registered with this object. onAdReady shows the ad at once and hides
 * the loading UI, and onAdClose broadcasts OnRewarded with the key. Load and video errors also
 * hide the loading UI and log the code and message.
 */
using System;
using UnityEngine;

namespace Vivo
{
    public class VivoPlayAds : IVideoAdListener,IMediaListener
    {

        //播放激励视频广告
        private bool isLoaded = false;

        //回调到外界
        private Action OnReward;
        private string Key;

        public void loadVideoAd(string key)
        {
            // Key is both the ad position ID and the value later sent with OnRewarded.
            Key = key;
            LoadInterstitialAd(key);
        }

        private UnifiedVivoInterstitialAd interstitialAd;
        private void LoadInterstitialAd(string key)
        {
            isLoaded = false;
            // A new wrapper per call gives each load its own Java ad object and listener proxies.
            interstitialAd = new UnifiedVivoInterstitialAd();
            interstitialAd.SetListener(this);
            interstitialAd.loadVideoAd(key);
        }


        //完成加载
        public void onAdReady()
        {
            Debug.Log("onAdReady");
            // The ad is shown as soon as loading finishes, so callers need no separate show step.
            interstitialAd.showVideoAd();

            UIMgr.Instance.CloseLoading();
        }

        //加载失败
        public void onAdFailed(AdError error)
        {
           int errorCode = error.GetErrorCode();
           string errorMsg = error.GetErrorMsg();
           string errorLog=   "OnError" + errorMsg;

           UIMgr.Instance.CloseLoading();

           Debug.Log(errorCode);
           Debug.Log(errorLog);
        }

        //点击
        public void onAdClick()
        {
            Debug.Log("onAdClick");
        }

        //展示视频广告
        public void onAdShow()
        {
            Debug.Log("onAdShow");
        }

        //视频广告关闭
        public void onAdClose()
        {
            Debug.Log("onAdClose");

           // Fires on close whether or not the video finished, because no completion state is
           // checked.
           EventManager.Broadcast(EventType.OnRewarded, Key);
        }

        public void onVideoStart()
        {
            Debug.Log("onVideoStart");
        }

        //错误
        public void onVideoError(AdError error)
        {
            int errorCode = error.GetErrorCode();
            string errorMsg = error.GetErrorMsg();
            string errorLog = "OnError" + errorMsg;

            UIMgr.Instance.CloseLoading();

            Debug.Log(errorCode);
            Debug.Log(errorLog);
        }


        public void onVideoPause()
        {
            Debug.Log("onVideoPause....");
        }

        public void onVideoPlay()
        {
            Debug.Log("onVideoPlay....");
        }

        /// <summary>
        /// Takes the raw Java error, while the IMediaListener version above takes an AdError.
        /// </summary>
        public void onVideoError(AndroidJavaObject error)
        {
            Debug.Log("onAdFailed:" + new AdError(error));

            UIMgr.Instance.CloseLoading();
        }

        public void onVideoCompletion()
        {
            Debug.Log("onVideoCompletion");
        }
    }
}
