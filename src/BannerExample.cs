/*
 * Loads a 375 by 60 unified banner ad and attaches its Android view through AndroidDemoUtils. A
 * nested listener reports every SDK callback as a toast and as a log line tagged with
 * Constants.tagForLog.
 */
using UnityEngine;

using Tencent.GDT;
using ToastPlugin;

public class BannerExample : MonoBehaviour
{
    UnifiedBannerAd ad;

    public void LoadAndShowBanner()
    {
        // Each call closes the banner shown before, then builds a new ad and replaces ad.
        if (ad != null) CloseBannerAdView();
        ad = new UnifiedBannerAd(Constants.bannerPosId, new AdSize(375, 60));
        ad.SetListener(new ExampleBannerListener());
        ad.LoadAndShowAd();
        // The native view is attached right after loading starts, not in OnAdLoaded.
        AndroidDemoUtils.ShowView(ad.GetAndroidNativeView());
    }

    /// <summary>
    /// Needs LoadAndShowBanner to have run first; until then ad is null and this throws
    /// NullReferenceException.
    /// </summary>
    public void CloseBannerAdView()
    {
        ad.CloseAd();
        AndroidDemoUtils.RemoveAdView(ad.GetAndroidNativeView());
    }

    /// <summary>
    /// Every callback does the same thing with its own name as the message, and OnError also
    /// appends the SDK's error text.
    /// </summary>
    private class ExampleBannerListener : IUnifiedBannerAdListener
    {

        public void OnAdLoaded()
        {
            string message = "OnAdLoaded";
            ToastHelper.ShowToast(message, false);
            Debug.unityLogger.Log(Constants.tagForLog, message);
        }
        public void OnError(AdError error)
        {
            string message = "OnError" + error.GetErrorMsg();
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
        public void OnDetailPageShown()
        {
            string message = "OnDetailPageShown";
            ToastHelper.ShowToast(message, false);
            Debug.unityLogger.Log(Constants.tagForLog, message);
        }
        public void OnDetailPageClosed()
        {
            string message = "OnDetailPageClosed";
            ToastHelper.ShowToast(message, false);
            Debug.unityLogger.Log(Constants.tagForLog, message);
        }
    }
}
