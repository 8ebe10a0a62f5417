/*
 * Wraps the Vivo interstitial ad Java object for Unity. loadVideoAd builds it once from the
 * activity, the ad params returned by the activity's CreateAdParams, and the listener proxy, then
 * loads it; showVideoAd displays it. Java callbacks reach the two proxies, which log them and
 * forward them to the VivoPlayAds set by SetListener.
 */
using UnityEngine;

namespace Vivo
{
    public class UnifiedVivoInterstitialAd
    {
        private AndroidJavaObject VideoAd;

        private VivoMediaListenerProxy listenerMediaProxy = new VivoMediaListenerProxy();
        private UnifiedVivoInterstitialAdListenerProxy listenerProxy = new UnifiedVivoInterstitialAdListenerProxy();

        public void loadVideoAd(string posId)
        {
            // Created only on the first call. Later calls reuse the same object and ignore the new
            // posId.
            if (VideoAd == null)
            {
                VideoAd = new AndroidJavaObject(
                    "com.vivo.mobilead.unified.interstitial.UnifiedVivoInterstitialAd",
                    Util.GetActivity(),
                    Util.GetActivity().Call<AndroidJavaObject>("CreateAdParams", posId),
                    listenerProxy);
                VideoAd.Call("setMediaListener", listenerMediaProxy);
            }
            VideoAd.Call("loadVideoAd");
        }

        /// <summary>
        /// Calls VideoAd directly, so it must follow at least one loadVideoAd call.
        /// </summary>
        public void showVideoAd()
        {
            VideoAd.Call("showVideoAd", Util.GetActivity());
        }

        //设置监听器
        public void SetListener(VivoPlayAds vivoPlayAds)
        {
            // Call this before loading so early ad callbacks are not dropped. Both proxies get the
            // same object.
            listenerProxy.listener = vivoPlayAds;
            listenerMediaProxy.listener = vivoPlayAds;
        }
    }

    public class UnifiedVivoInterstitialAdListenerProxy : AndroidJavaProxy
    {
        internal IVideoAdListener listener;

        /// <summary>
        /// The Java interface name passed to base must match the SDK listener, and each public
        /// method name must match one of its callbacks for the call to arrive.
        /// </summary>
        public UnifiedVivoInterstitialAdListenerProxy() : base(
            "com.vivo.mobilead.unified.interstitial.UnifiedVivoInterstitialAdListener")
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
        /// The Java error is wrapped twice, once for the log and once for the listener, and each
        /// wrap reads code and message from it.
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
}
