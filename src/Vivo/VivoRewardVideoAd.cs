/*
 * Plays Vivo rewarded video ads, with VivoPlayRewardVideo as the entry point. PlayAD creates a
 * VivoRewardVideoAd for the key, registers itself on both listener proxies and loads; the SDK's
 * ready callback makes it show the ad, and finishing the video broadcasts OnRewarded with the key.
 * VivoRewardVideoAd owns the Java ad object and builds it on the first LoadAd.
 * VivoRewardVideoAdListenerProxy and VivoMediaListenerProxy carry Java callbacks back to C#.
 * Errors close the loading UI and are logged.
 */
using System;
using UnityEngine;

namespace Vivo
{
    public class VivoRewardVideoAd
    {
        private AndroidJavaObject rewardVideoAd;
        /// <summary>
        /// Set at construction and used as the position ID when the Java object is first built.
        /// </summary>
        private string posId;

        private VivoRewardVideoAdListenerProxy listenerProxy = new VivoRewardVideoAdListenerProxy();

        private VivoMediaListenerProxy listenerMediaProxy = new VivoMediaListenerProxy();

        public VivoRewardVideoAd(string posId)
        {
            this.posId = posId;
        }

        //设置监听器
        public void SetListener(VivoPlayRewardVideo listener)
        {
            // Must run before LoadAd, because ad callbacks that arrive while listener is null are
            // dropped.
            this.listenerProxy.listener = listener;
            this.listenerMediaProxy.listener = listener;
        }

        public void LoadAd()
        {
            // Built once per instance, so repeated LoadAd calls reload the same Java ad.
            if (rewardVideoAd == null)
            {
                rewardVideoAd = new AndroidJavaObject(
                "com.vivo.mobilead.unified.reward.UnifiedVivoRewardVideoAd",
                Util.GetActivity(),
                Util.GetActivity().Call<AndroidJavaObject>("CreateAdParams", posId),
                listenerProxy
                );
                rewardVideoAd.Call("setMediaListener", listenerMediaProxy);
            }

            if (rewardVideoAd ==null)
            {
                Debug.LogError("rewardVideoAd==null");
                return;
            }

            rewardVideoAd.Call("loadAd");
        }

        public void ShowAD()
        {
            // Checks only that the Java object exists, not that a load has finished; the rest is
            // left to the SDK.
            if (CheckNotReady())
            {
                return;
            }
            rewardVideoAd.Call("showAd", Util.GetActivity());
        }

        private bool CheckNotReady()
        {
            if (rewardVideoAd == null)
            {
                Debug.Log("请先加载广告");
                return true;
            }
            return false;
        }
    }


    public class VivoRewardVideoAdListenerProxy : AndroidJavaProxy
    {
        internal IVideoAdListener listener;

        /// <summary>
        /// Binds to the SDK's rewarded-video listener interface, so the method names below must
        /// match its callbacks.
        /// </summary>
        public VivoRewardVideoAdListenerProxy() : base(
            "com.vivo.mobilead.unified.reward.UnifiedVivoRewardVideoAdListener")
        {
        }

        public void onAdReady()
        {
            Debug.Log("onAdReady");
            if (listener == null)
            {
                return;
            }
            listener.onAdReady();
        }

        /// <summary>
        /// Each forward wraps the Java error in a new AdError, which reads its code and message.
        /// </summary>
        public void onAdFailed(AndroidJavaObject error)
        {
            Debug.Log("onAdFailed:" + new AdError(error));
            if (listener == null)
            {
                return;
            }
            listener.onAdFailed(new AdError(error));
        }

        public void onAdClick()
        {
            Debug.Log("onAdClick");
            if (listener == null)
            {
                return;
            }
            listener.onAdClick();
        }

        public void onAdShow()
        {
            Debug.Log("onAdShow");
            if (listener == null)
            {
                return;
            }
            listener.onAdShow();
        }

        public void onAdClose()
        {
            Debug.Log("onAdClose");
            if (listener == null)
            {
                return;
            }
            listener.onAdClose();
        }
    }

    //播放激励的视频广告
    public class VivoPlayRewardVideo : IVideoAdListener, IMediaListener
    {
        private VivoRewardVideoAd rewardVideoAd;

        //播放激励视频广告
        private bool isLoaded = false;

        //回调到外界
        private Action OnReward;
        private string Key;
        /// <summary>
        /// onReward is kept in OnReward. The reward itself is signalled by the broadcast in
        /// onVideoCompletion.
        /// </summary>
        public VivoPlayRewardVideo(Action onReward)
        {
            OnReward = onReward;
        }

        public void PlayAD(string key)
        {
            Key = key;
            LoadRewardVideoAd(key);
        }

        private void LoadRewardVideoAd(string key)
        {

            isLoaded = false;
            // A new wrapper per call, so each play builds and loads its own Java ad.
            rewardVideoAd = new VivoRewardVideoAd(key);
            rewardVideoAd.SetListener(this);
            rewardVideoAd.LoadAd();
        }

        //完成加载
        public void onAdReady()
        {
            Debug.Log("onAdReady");
            // Showing right on ready means PlayAD needs no separate show call.
            rewardVideoAd.ShowAD();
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
            // Closing grants nothing; the reward depends on the video completing.
            Debug.Log("onAdClose");
        }

        public void onVideoStart()
        {
            Debug.Log("onVideoStart");
        }

        //加载失败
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

        public void onVideoError(AndroidJavaObject error)
        {
            Debug.Log("onAdFailed:" + new AdError(error));

            UIMgr.Instance.CloseLoading();
        }

        public void onVideoCompletion()
        {
            Debug.Log("onVideoCompletion");

            // The reward is tied to the video playing to the end, unlike the interstitial flow,
            // which rewards on close.
            EventManager.Broadcast(EventType.OnRewarded, Key);
        }
    }
}
