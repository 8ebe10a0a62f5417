// Stand-in for the GDT ad SDK: UnifiedBannerAd and IUnifiedBannerAdListener.
using UnityEngine;

namespace Tencent.GDT
{
    public interface IUnifiedBannerAdListener
    {
        void OnAdLoaded();
        void OnError(AdError error);
        void OnAdExposured();
        void OnAdClicked();
        void OnAdLeaveApp();
        void OnAdClosed();
        void OnDetailPageShown();
        void OnDetailPageClosed();
    }

    public class UnifiedBannerAd
    {
        private readonly string posId;
        private readonly AdSize size;
        private IUnifiedBannerAdListener listener;
        private AndroidJavaObject view;
        private bool showing;

        public UnifiedBannerAd(string posId, AdSize size)
        {
            this.posId = posId;
            this.size = size;
        }

        public void SetListener(IUnifiedBannerAdListener listener)
        {
            this.listener = listener;
        }

        // Loads, then shows at once: loaded, then exposed on the next frame.
        public void LoadAndShowAd()
        {
            if (!GDTSDKManager.Initialized)
            {
                AdFrames.Later(() => Error(4001, "SDK not initialized"));
                return;
            }
            // Once initialized, this banner never fails to load, while the real SDK requests an ad
            // and can call OnError when none comes back.
            showing = true;
            AdFrames.Log("UnifiedBannerAd", posId, "load " + size.Width + "x" + size.Height);
            AdFrames.Sequence(
                () => { if (showing) Call("OnAdLoaded", l => l.OnAdLoaded()); },
                () => { if (showing) Call("OnAdExposured", l => l.OnAdExposured()); });
        }

        // The banner's native view, made once per ad.
        public AndroidJavaObject GetAndroidNativeView()
        {
            // The view made here is an empty FrameLayout with no ad in it, while the real SDK
            // returns the view that holds the rendered banner.
            if (view == null)
            {
                AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                view = new AndroidJavaObject("android.widget.FrameLayout", activity);
            }
            return view;
        }

        // Closing from code takes the banner down without a callback.
        public void CloseAd()
        {
            showing = false;
            AdFrames.Log("UnifiedBannerAd", posId, "closed by app");
        }

        private void Error(int code, string msg)
        {
            Call("OnError " + code + " " + msg, l => l.OnError(new AdError(code, msg)));
        }

        private void Call(string name, System.Action<IUnifiedBannerAdListener> callback)
        {
            AdFrames.Log("UnifiedBannerAd", posId, name);
            if (listener != null) callback(listener);
        }
    }
}
