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

    public class RewardVideoAd : VideoAd<IRewardVideoAdListener>
    {
        public RewardVideoAd(string posId) : base("RewardVideoAd", posId)
        {
        }

        /// <summary>
        /// Once the SDK is initialized, a load here always succeeds a frame later, while the real
        /// SDK fetches the ad over the network and can report an error instead.
        /// </summary>
        public void LoadAd()
        {
            Load(() =>
            {
                AdFrames.Later(() => Call("OnVideoCached", l => l.OnVideoCached()));
                Call("OnAdLoaded", l => l.OnAdLoaded());
            });
        }

        public void ShowAD()
        {
            Show(
                () => Call("OnAdShown", l => l.OnAdShown()),
                () => Call("OnAdExposured", l => l.OnAdExposured()),
                () => Call("OnVideoCompleted", l => l.OnVideoCompleted()),
                () => Call("OnRewarded", l => l.OnRewarded()),
                () => Call("OnAdClosed", l => l.OnAdClosed()));
        }

        protected override void OnError(IRewardVideoAdListener listener, AdError error) => listener.OnError(error);
    }
}
