/*
 * Wraps one full-screen video ad. LoadFullScreenVideoAd creates a new ad object for the slot key
 * and starts loading, and OnAdLoaded shows it as soon as loading finishes, so a load call is also
 * a show call. The SDK reports through the listener methods here, each of which shows a toast and
 * writes a log line. The reward action runs when the ad is shown. The loading overlay is closed on
 * show, on shown, on error and on video error.
 */
using System;
using Tencent.GDT;
using ToastPlugin;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 全屏视频广告
/// </summary>
public class FullScreenVideo : IUnifiedInterstitialAdListener
{
    //全屏视频对象
    private UnifiedInterstitialAd fullScreenVideoAd;
    //自渲染视频是否已经加载完成
    private static bool isLoaded;
    //广告展示时的回调
    private System.Action OnReward;

    public FullScreenVideo(System.Action onReward)
    {
        this.OnReward = onReward;
    }
    //加载全屏视频广告
    public void LoadFullScreenVideoAd(string key)
    {
        // isLoaded is static and cleared here, so a load on any instance blocks
        // ShowFullScreenVideoAd on all instances until the next OnAdLoaded.
        isLoaded = false;
        // A new ad object is created on every call and replaces the one held before.
        fullScreenVideoAd = new UnifiedInterstitialAd(key);
        fullScreenVideoAd.SetListener(this);
        fullScreenVideoAd.SetVideoMuted(false);
        fullScreenVideoAd.LoadFullScreenAd();
    }

    /// <summary>
    /// 显示全屏视频广告
    /// </summary>
    public void ShowFullScreenVideoAd()
    {
        // Needs both the ad object and the static loaded flag. The first toast text is kept only
        // when the ad is null while the flag is true; otherwise the wait message is shown.
        if (fullScreenVideoAd == null || !isLoaded)
        {
            string toastText = "请先加载广告";
            //自渲染广告需要判断缓存成功后才可以显示
            if (isLoaded == false)
            {
                toastText = "等待广告加载完成";
            }
            ToastHelper.ShowToast(toastText);
            Debug.unityLogger.Log(Constants.tagForLog, toastText);
            return;
        }
        Debug.unityLogger.Log(Constants.tagForLog, "UnifiedInterstitialFullScreenVideoAd ecpmlevel=" + this.fullScreenVideoAd.GetECPMLevel());
        // Shows the ad, then closes the loading overlay right away without waiting for the ad's
        // own callbacks.
        this.fullScreenVideoAd.ShowFullScreenAd();
        
        UIMgr.Instance.CloseLoading();
    }

    //全屏视频素材加载完毕，此时再调用ShowFullScreenVideoAd方法展示广告才能保证广告展示出来
    public void OnAdLoaded()
    {
        isLoaded = true;
        string toastText = "OnAdLoaded";
        ToastHelper.ShowToast(toastText);
        Debug.unityLogger.Log(Constants.tagForLog, toastText);
        // Loading and showing are chained here. The flag is set first because
        // ShowFullScreenVideoAd returns early while it is false.
        ShowFullScreenVideoAd();
    }

    //全屏视频广告加载失败回调
    public void OnError(AdError error)
    {
        string toastText = "OnError" + error.GetErrorMsg();
        ToastHelper.ShowToast(toastText);
        Debug.unityLogger.Log(Constants.tagForLog, toastText);
        // Closes the loading overlay so a failed load does not leave it on screen.
        UIMgr.Instance.CloseLoading();
    }

    //全屏视频侧边页曝光时（android GM SDK聚合时 可能不准确） 回调
    public void OnAdShown()
    {
        string toastText = "OnAdShown";
        ToastHelper.ShowToast(toastText);
        Debug.unityLogger.Log(Constants.tagForLog, toastText);
        // The reward action runs when the ad is shown, not when the video completes. It may be
        // null.
        this.OnReward?.Invoke();
        UIMgr.Instance.CloseLoading();
    }

    public void OnAdExposured()
    {
        string toastText = "OnAdExposured";
        ToastHelper.ShowToast(toastText);
        Debug.unityLogger.Log(Constants.tagForLog, toastText);
    }

    public void OnAdClicked()
    {
        string toastText = "OnAdClicked";
        ToastHelper.ShowToast(toastText);
        Debug.unityLogger.Log(Constants.tagForLog, toastText);
    }

    public void OnAdLeaveApp()
    {
        string toastText = "OnAdLeaveApp";
        ToastHelper.ShowToast(toastText);
        Debug.unityLogger.Log(Constants.tagForLog, toastText);
    }

    public void OnAdClosed()
    {
        string toastText = "OnAdClosed";
        ToastHelper.ShowToast(toastText);
        Debug.unityLogger.Log(Constants.tagForLog, toastText);
    }

    public void OnVideoCached()
    {
        string toastText = "OnVideoCached";
        ToastHelper.ShowToast(toastText);
        Debug.unityLogger.Log(Constants.tagForLog, toastText);
    }

    public void OnVideoInit()
    {
        string toastText = "OnVideoInit";
        ToastHelper.ShowToast(toastText);
        Debug.unityLogger.Log(Constants.tagForLog, toastText);
    }

    public void OnVideoLoading()
    {
        string toastText = "OnVideoLoading";
        ToastHelper.ShowToast(toastText);
        Debug.unityLogger.Log(Constants.tagForLog, toastText);
    }

    public void OnVideoStarted()
    {
        string toastText = "OnVideoStarted";
        ToastHelper.ShowToast(toastText);
        Debug.unityLogger.Log(Constants.tagForLog, toastText);
    }

    public void OnVideoPaused()
    {
        string toastText = "OnVideoPaused";
        ToastHelper.ShowToast(toastText);
        Debug.unityLogger.Log(Constants.tagForLog, toastText);
    }

    public void OnVideoCompleted()
    {
        string toastText = "OnVideoCompleted";
        ToastHelper.ShowToast(toastText);
        Debug.unityLogger.Log(Constants.tagForLog, toastText);
    }
    public void OnVideoError()
    {
        string toastText = "OnVideoError";
        ToastHelper.ShowToast(toastText);
        Debug.unityLogger.Log(Constants.tagForLog, toastText);
        // Closes the loading overlay so a playback error does not leave it on screen.
        UIMgr.Instance.CloseLoading();
    }

    public void OnVideoDetailPageShown()
    {
        string toastText = "OnVideoDetailPageShown";
        ToastHelper.ShowToast(toastText);
        Debug.unityLogger.Log(Constants.tagForLog, toastText);
    }

    public void OnVideoDetailPageClosed()
    {
        string toastText = "OnVideoDetailPageClosed";
        ToastHelper.ShowToast(toastText);
        Debug.unityLogger.Log(Constants.tagForLog, toastText);
    }
}
