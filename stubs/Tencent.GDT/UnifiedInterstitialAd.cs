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

    public class UnifiedInterstitialAd
    {
        private readonly string posId;
        private IUnifiedInterstitialAdListener listener;
        private bool muted;
        private bool loading;
        private bool loaded;

        public UnifiedInterstitialAd(string posId)
        {
            this.posId = posId;
        }

        public void SetListener(IUnifiedInterstitialAdListener listener)
        {
            this.listener = listener;
        }

        public void SetVideoMuted(bool muted)
        {
            this.muted = muted;
        }

        public void LoadAd()
        {
            Load();
        }

        public void LoadFullScreenAd()
        {
            Load();
        }

        // Plain interstitial: shown, exposed, closed.
        public void Show()
        {
            if (!CanShow()) return;
            AdFrames.Sequence(
                () => Call("OnAdShown", l => l.OnAdShown()),
                () => Call("OnAdExposured", l => l.OnAdExposured()),
                () => Call("OnAdClosed", l => l.OnAdClosed()));
        }

        // Full-screen video: shown, exposed, the video plays to its end, closed.
        public void ShowFullScreenAd()
        {
            if (!CanShow()) return;
            AdFrames.Sequence(
                () => Call("OnAdShown", l => l.OnAdShown()),
                () => Call("OnAdExposured", l => l.OnAdExposured()),
                () => Call("OnVideoInit", l => l.OnVideoInit()),
                () => Call("OnVideoStarted", l => l.OnVideoStarted()),
                () => Call("OnVideoCompleted", l => l.OnVideoCompleted()),
                () => Call("OnAdClosed", l => l.OnAdClosed()));
        }

        // Nothing is paid for, so the ad reports the lowest level.
        public string GetECPMLevel()
        {
            return "0";
        }

        private void Load()
        {
            if (loading) return;
            if (!GDTSDKManager.Initialized)
            {
                AdFrames.Later(() => Error(4001, "SDK not initialized"));
                return;
            }
            loading = true;
            AdFrames.Later(() =>
            {
                loading = false;
                loaded = true;
                Call("OnAdLoaded", l => l.OnAdLoaded());
            });
        }

        private bool CanShow()
        {
            if (!loaded)
            {
                AdFrames.Later(() => Error(5002, "ad not loaded"));
                return false;
            }
            loaded = false; // one load, one show
            AdFrames.Log("UnifiedInterstitialAd", posId, "show" + (muted ? " (muted)" : ""));
            return true;
        }

        private void Error(int code, string msg)
        {
            Call("OnError " + code + " " + msg, l => l.OnError(new AdError(code, msg)));
        }

        private void Call(string name, System.Action<IUnifiedInterstitialAdListener> callback)
        {
            AdFrames.Log("UnifiedInterstitialAd", posId, name);
            if (listener != null) callback(listener);
        }
    }
}
