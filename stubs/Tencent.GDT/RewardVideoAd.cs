// Stand-in for the GDT ad SDK: RewardVideoAd and IRewardVideoAdListener.
namespace Tencent.GDT
{
    public interface IRewardVideoAdListener
    {
        void OnAdLoaded();
        void OnVideoCached();
        void OnAdShown();
        void OnAdExposured();
        void OnRewarded();
        void OnAdClicked();
        void OnVideoCompleted();
        void OnAdClosed();
        void OnError(AdError error);
    }

    public class RewardVideoAd
    {
        private readonly string posId;
        private IRewardVideoAdListener listener;
        private bool muted;
        private bool loading;
        private bool loaded;

        public RewardVideoAd(string posId)
        {
            this.posId = posId;
        }

        public void SetListener(IRewardVideoAdListener listener)
        {
            this.listener = listener;
        }

        public void SetVideoMuted(bool muted)
        {
            this.muted = muted;
        }

        public void LoadAd()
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
                AdFrames.Later(() => Call("OnVideoCached", l => l.OnVideoCached()));
                Call("OnAdLoaded", l => l.OnAdLoaded());
            });
        }

        public void ShowAD()
        {
            if (!loaded)
            {
                AdFrames.Later(() => Error(5002, "ad not loaded"));
                return;
            }
            loaded = false; // one load, one show
            AdFrames.Log("RewardVideoAd", posId, "show" + (muted ? " (muted)" : ""));
            AdFrames.Sequence(
                () => Call("OnAdShown", l => l.OnAdShown()),
                () => Call("OnAdExposured", l => l.OnAdExposured()),
                () => Call("OnVideoCompleted", l => l.OnVideoCompleted()),
                () => Call("OnRewarded", l => l.OnRewarded()),
                () => Call("OnAdClosed", l => l.OnAdClosed()));
        }

        // Nothing is paid for, so the ad reports the lowest level.
        public string GetECPMLevel()
        {
            return "0";
        }

        private void Error(int code, string msg)
        {
            Call("OnError " + code + " " + msg, l => l.OnError(new AdError(code, msg)));
        }

        private void Call(string name, System.Action<IRewardVideoAdListener> callback)
        {
            AdFrames.Log("RewardVideoAd", posId, name);
            if (listener != null) callback(listener);
        }
    }
}
