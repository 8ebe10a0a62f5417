/*
 * Loads and shows three kinds of interstitial ad: plain, video and full-screen video. Each Load
 * method builds a new ad for its position id, attaches a new listener and starts loading, and its
 * Show method refuses with a toast until a load has finished. Readiness lives in one static
 * isLoaded flag shared by all three: every Load clears it, and OnAdLoaded from any listener sets
 * it. Call a Load method, wait for the OnAdLoaded toast, then call the matching Show.
 */
using UnityEngine;

using Tencent.GDT;
using ToastPlugin;

public class Intersititial : MonoBehaviour
{
    UnifiedInterstitialAd noVideoAd;

    UnifiedInterstitialAd videoAd;

    UnifiedInterstitialAd fullScreenVideoAd;

    /// <summary>
    /// Static so the nested listener class can set it without holding a reference to this
    /// component.
    /// </summary>
    static bool isLoaded = false;

    public void LoadNoVideoAd()
    {
        // Clearing here also blocks Show for an ad loaded earlier until this load finishes.
        isLoaded = false;
        noVideoAd = new UnifiedInterstitialAd(Constants.intersititialNoVideoPosId);
        noVideoAd.SetListener(new UnifiedInterstitialAdListener());
        // 加载普通插屏广告
        noVideoAd.LoadAd();
    }

    public void ShowNoVideoAd()
    {
        // The tips read "please load the ad first" and "wait for the ad to finish loading". With
        // noVideoAd null and isLoaded false, the second tip wins; the first shows only when this
        // ad was never created but another ad set isLoaded.
        if (noVideoAd == null || !isLoaded)
        {
            string tipMsg = "请先加载广告";
            if (!isLoaded)
            {
                tipMsg = "等待广告加载完成";
            }
            ToastHelper.ShowToast(tipMsg, false);
            Debug.unityLogger.Log(Constants.tagForLog, tipMsg);
            return;
        }
        // The ad's eCPM level is logged just before it is shown.
        Debug.unityLogger.Log(Constants.tagForLog, "UnifiedInterstitialNoVideoAd ecpmlevel=" + noVideoAd.GetECPMLevel());

        // 展示普通插屏广告
        noVideoAd.Show();
    }

    public void LoadVideoAd()
    {
        // Same flag reset as LoadNoVideoAd, and replacing videoAd drops the reference to any
        // earlier video ad.
        isLoaded = false;
        videoAd = new UnifiedInterstitialAd(Constants.intersititialVideoPosId);
        videoAd.SetListener(new UnifiedInterstitialAdListener());
        // 加载视频插屏广告
        videoAd.LoadAd();
    }

    public void ShowVideoAd()
    {
        if (videoAd == null || !isLoaded)
        {
            string tipMsg = "请先加载广告";
            if (!isLoaded)
            {
                tipMsg = "等待广告加载完成";
            }
            ToastHelper.ShowToast(tipMsg, false);
            Debug.unityLogger.Log(Constants.tagForLog, tipMsg);
            return;
        }
        Debug.unityLogger.Log(Constants.tagForLog, "UnifiedInterstitialVideoAd ecpmlevel=" + videoAd.GetECPMLevel());

        // 展示视频插屏
        videoAd.Show();
    }

    public void LoadFullScreenVideoAd()
    {
        isLoaded = false;
        fullScreenVideoAd = new UnifiedInterstitialAd(Constants.intersititialFullScreenVideoPosId);
        fullScreenVideoAd.SetListener(new UnifiedInterstitialAdListener());
        // 加载全屏视频插屏广告
        fullScreenVideoAd.SetVideoMuted(false);
        // Full-screen ads use the LoadFullScreenAd and ShowFullScreenAd pair rather than LoadAd
        // and Show, with sound left on by the mute call above.
        fullScreenVideoAd.LoadFullScreenAd();
    }

    public void ShowFullScreenVideoAd()
    {
        // Same checks and tips as ShowNoVideoAd, applied to fullScreenVideoAd.
        if (fullScreenVideoAd == null || !isLoaded)
        {
            string tipMsg = "请先加载广告";
            if (!isLoaded)
            {
                tipMsg = "等待广告加载完成";
            }
            ToastHelper.ShowToast(tipMsg, false);
            Debug.unityLogger.Log(Constants.tagForLog, tipMsg);
            return;
        }
        Debug.unityLogger.Log(Constants.tagForLog, "UnifiedInterstitialFullScreenVideoAd ecpmlevel=" + fullScreenVideoAd.GetECPMLevel());

        // 展示全屏视频插屏
        fullScreenVideoAd.ShowFullScreenAd();
    }

    /// <summary>
    /// Each ad gets a new instance, yet all of them share isLoaded through the outer class. Only
    /// OnAdLoaded changes state; OnError leaves isLoaded false, so Show keeps refusing after a
    /// failed load until a later Load succeeds.
    /// </summary>
    private class UnifiedInterstitialAdListener : IUnifiedInterstitialAdListener
    {

        public void OnAdLoaded()
        {
            isLoaded = true;
            string message = "OnAdLoaded";
            ToastHelper.ShowToast(message, false);
            Debug.unityLogger.Log(Constants.tagForLog, message);
        }
        /// <summary>
        /// The SDK's error text is appended straight after the word OnError.
        /// </summary>
        public void OnError(AdError error)
        {
            string message = "OnError" + error.GetErrorMsg();
            ToastHelper.ShowToast(message, false);
            Debug.unityLogger.Log(Constants.tagForLog, message);
        }
        public void OnAdShown()
        {
            string message = "OnAdShown";
            ToastHelper.ShowToast(message, false);
            Debug.unityLogger.Log(Constants.tagForLog, message);
        }
        public void OnAdExposured()
        {
            string message = "OnAdExposured";
            ToastHelper.ShowToast(message, false);
            Debug.unityLogger.Log(Constants.tagForLog, message);
        }
        public void OnAdClicked()
        {
            string message = "OnAdClicked";
            ToastHelper.ShowToast(message, false);
            Debug.unityLogger.Log(Constants.tagForLog, message);
        }
        public void OnAdLeaveApp()
        {
            string message = "OnAdLeaveApp";
            ToastHelper.ShowToast(message, false);
            Debug.unityLogger.Log(Constants.tagForLog, message);
        }
        public void OnAdClosed()
        {
            string message = "OnAdClosed";
            ToastHelper.ShowToast(message, false);
            Debug.unityLogger.Log(Constants.tagForLog, message);
        }
        /// <summary>
        /// The video callbacks only report, and none of them touches isLoaded.
        /// </summary>
        public void OnVideoInit()
        {
            string message = "OnVideoInit";
            ToastHelper.ShowToast(message, false);
            Debug.unityLogger.Log(Constants.tagForLog, message);
        }
        public void OnVideoLoading()
        {
            string message = "OnVideoLoading";
            ToastHelper.ShowToast(message, false);
            Debug.unityLogger.Log(Constants.tagForLog, message);
        }
        public void OnVideoStarted()
        {
            string message = "OnVideoStarted";
            ToastHelper.ShowToast(message, false);
            Debug.unityLogger.Log(Constants.tagForLog, message);
        }
        public void OnVideoPaused()
        {
            string message = "OnVideoPaused";
            ToastHelper.ShowToast(message, false);
            Debug.unityLogger.Log(Constants.tagForLog, message);
        }
        public void OnVideoCompleted()
        {
            string message = "OnVideoCompleted";
            ToastHelper.ShowToast(message, false);
            Debug.unityLogger.Log(Constants.tagForLog, message);
        }
        public void OnVideoError()
        {
            string message = "OnVideoError";
            ToastHelper.ShowToast(message, false);
            Debug.unityLogger.Log(Constants.tagForLog, message);
        }
        public void OnVideoDetailPageShown()
        {
            string message = "OnVideoDetailPageShown";
            ToastHelper.ShowToast(message, false);
            Debug.unityLogger.Log(Constants.tagForLog, message);
        }
        public void OnVideoDetailPageClosed()
        {
            string message = "OnVideoDetailPageClosed";
            ToastHelper.ShowToast(message, false);
            Debug.unityLogger.Log(Constants.tagForLog, message);
        }
    }
}
