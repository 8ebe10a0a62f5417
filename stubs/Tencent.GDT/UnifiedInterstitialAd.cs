// Stand-in for the GDT ad SDK: UnifiedInterstitialAd and IUnifiedInterstitialAdListener.
namespace Tencent.GDT
{
    public interface IUnifiedInterstitialAdListener
    {
        void OnAdLoaded();
        void OnError(AdError error);
        void OnAdShown();
        void OnAdExposured();
        void OnAdClicked();
        void OnAdLeaveApp();
        void OnAdClosed();
        void OnVideoInit();
        void OnVideoLoading();
        void OnVideoStarted();
        void OnVideoPaused();
        void OnVideoCompleted();
        void OnVideoError();
        void OnVideoDetailPageShown();
        void OnVideoDetailPageClosed();
    }

    public class UnifiedInterstitialAd : VideoAd<IUnifiedInterstitialAdListener>
    {
        public UnifiedInterstitialAd(string posId) : base("UnifiedInterstitialAd", posId)
        {
        }

        public void LoadAd()
        {
            Load(() => Call("OnAdLoaded", l => l.OnAdLoaded()));
        }

        public void LoadFullScreenAd()
        {
            // Here a full-screen load is the same as a plain load, while the real SDK requests a
            // separate full-screen ad.
            LoadAd();
        }

        // Plain interstitial: shown, exposed, closed.
        public void Show()
        {
            Show(
                () => Call("OnAdShown", l => l.OnAdShown()),
                () => Call("OnAdExposured", l => l.OnAdExposured()),
                () => Call("OnAdClosed", l => l.OnAdClosed()));
        }

        // Full-screen video: shown, exposed, the video plays to its end, closed.
        public void ShowFullScreenAd()
        {
            Show(
                () => Call("OnAdShown", l => l.OnAdShown()),
                () => Call("OnAdExposured", l => l.OnAdExposured()),
                () => Call("OnVideoInit", l => l.OnVideoInit()),
                () => Call("OnVideoStarted", l => l.OnVideoStarted()),
                () => Call("OnVideoCompleted", l => l.OnVideoCompleted()),
                () => Call("OnAdClosed", l => l.OnAdClosed()));
        }

        protected override void OnError(IUnifiedInterstitialAdListener listener, AdError error) => listener.OnError(error);
    }
}
