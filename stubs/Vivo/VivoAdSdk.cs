// Stand-in for the vivo ad SDK's Java side (AdParams, UnifiedVivoRewardVideoAd, UnifiedVivoInterstitialAd, VivoAdError) and the activity's CreateAdParams, plugged into the Android bridge.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // A load succeeds on a later frame (an empty position id fails with an error object); a show
    // calls the listeners back one step a frame: shown, video started, playing, completed, closed.
    // An ad is used up by its show and must be loaded again. Nothing is ever paid for.
    static class VivoAdSdk
    {
        const string Params = "com.vivo.mobilead.unified.base.AdParams";
        const string Error = "com.vivo.mobilead.unified.base.VivoAdError";
        static readonly Queue<Action> steps = new Queue<Action>();

        class Ad
        {
            public AndroidJavaProxy listener, media;
            public string posId;
            public bool ready;
        }

        [ModuleInitializer]
        internal static void Install()
        {
            AndroidJavaHandler activity = null;
            activity = AndroidJavaClass.HostRegister("com.unity3d.player.UnityPlayerActivity", (access, self, member, args) =>
            {
                if (access == AndroidJavaAccess.Call && member == "CreateAdParams") return new AndroidJavaObject(Params, args);
                if (activity != null) return activity(access, self, member, args);
                Debug.Log("[Android] " + self.HostClassName + "." + member);
                return null;
            });
            AndroidJavaClass.HostRegister(Params, (access, self, member, args) =>
            {
                if (access == AndroidJavaAccess.New) self.HostData = args.Length > 0 ? args[0] as string : null;
                return null;
            });
            AndroidJavaClass.HostRegister(Error, (access, self, member, args) =>
            {
                var (code, msg) = ((int, string))self.HostData;
                return member == "getCode" ? code : member == "getMsg" ? msg : null;
            });
            // new UnifiedVivoRewardVideoAd(activity, adParams, listener); loadAd(); showAd(activity)
            AndroidJavaClass.HostRegister("com.vivo.mobilead.unified.reward.UnifiedVivoRewardVideoAd",
                (access, self, member, args) => Handle(self, access, member, args, 1, 2, "loadAd", "showAd"));
            // new UnifiedVivoInterstitialAd(activity, adParams, listener); loadVideoAd(); showVideoAd(activity)
            AndroidJavaClass.HostRegister("com.vivo.mobilead.unified.interstitial.UnifiedVivoInterstitialAd",
                (access, self, member, args) => Handle(self, access, member, args, 1, 2, "loadVideoAd", "showVideoAd"));
            EngineLoop.BeforeUpdate += () =>
            {
                if (steps.Count == 0) return;
                try { steps.Dequeue()(); }
                catch (Exception e) { Debug.LogException(e); }
            };
        }

        static object Handle(AndroidJavaObject self, AndroidJavaAccess access, string member, object[] args, int paramsAt, int listenerAt, string load, string show)
        {
            if (access == AndroidJavaAccess.New)
            {
                // Java has no constructor for arguments in another order.
                if (!(args[paramsAt] is AndroidJavaObject p && p.HostClassName == Params && args[listenerAt] is AndroidJavaProxy))
                    throw new InvalidOperationException("java.lang.NoSuchMethodError: no matching constructor of " + self.HostClassName);
                self.HostData = new Ad { posId = (args[paramsAt] as AndroidJavaObject)?.HostData as string, listener = args[listenerAt] as AndroidJavaProxy };
                return null;
            }
            var ad = (Ad)self.HostData;
            Console.WriteLine("[Vivo] " + member + " " + ad.posId);
            if (member == "setMediaListener") ad.media = args[0] as AndroidJavaProxy;
            else if (member == load)
                steps.Enqueue(() =>
                {
                    if (string.IsNullOrEmpty(ad.posId)) { Fail(ad.listener, "onAdFailed", 402, "posId is empty"); return; }
                    ad.ready = true;
                    ad.listener.Invoke("onAdReady", new object[0]);
                });
            else if (member == show && !ad.ready) steps.Enqueue(() => Fail(ad.listener, "onAdFailed", 403, "ad not ready"));
            else if (member == show)
            {
                ad.ready = false;
                steps.Enqueue(() => ad.listener.Invoke("onAdShow", new object[0]));
                foreach (var name in new[] { "onVideoStart", "onVideoPlay", "onVideoCompletion" })
                    steps.Enqueue(() => ad.media?.Invoke(name, new object[0]));
                steps.Enqueue(() => ad.listener.Invoke("onAdClose", new object[0]));
            }
            return null;
        }

        static void Fail(AndroidJavaProxy listener, string method, int code, string msg)
        {
            var error = new AndroidJavaObject(Error, false) { HostData = (code, msg) };
            listener.Invoke(method, new object[] { error });
        }
    }
}
