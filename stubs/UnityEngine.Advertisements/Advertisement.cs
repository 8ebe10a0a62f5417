// Stand-in for the Unity Ads package: Advertisement, IUnityAdsListener, ShowResult.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }

    public interface IUnityAdsListener
    {
        void OnUnityAdsReady(string placementId);
        void OnUnityAdsDidError(string message);
        void OnUnityAdsDidStart(string placementId);
        void OnUnityAdsDidFinish(string placementId, ShowResult showResult);
    }

    // Initialize finishes and a load becomes ready on a later frame; a show starts on the next
    // frame and finishes (always completed, nothing is paid) on the one after. A placement is
    // used up by its show and must be loaded again.
    public static class Advertisement
    {
        static readonly List<IUnityAdsListener> listeners = new List<IUnityAdsListener>();
        static readonly HashSet<string> ready = new HashSet<string>();
        static readonly HashSet<string> loading = new HashSet<string>();
        static bool initializing;
        static bool showing;

        public static bool isInitialized { get; private set; }

        /// <summary>
        /// The game ID and testMode are only written to the log, and nothing contacts an ad
        /// service. The Unity Ads SDK registers the game with its servers and serves test ads when
        /// testMode is true.
        /// </summary>
        public static void Initialize(string gameId, bool testMode)
        {
            if (isInitialized || initializing) return;
            initializing = true;
            Log("initialize gameId=" + gameId + (testMode ? " (test mode)" : ""));
            Later(() =>
            {
                initializing = false;
                isInitialized = true;
                Log("initialized");
            });
        }

        public static void AddListener(IUnityAdsListener listener)
        {
            if (!listeners.Contains(listener)) listeners.Add(listener);
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized && ready.Contains(placementId);
        }

        public static void Load(string placementId)
        {
            if (!isInitialized)
            {
                Later(() => Error("Load " + placementId + ": not initialized"));
                return;
            }
            if (ready.Contains(placementId) || !loading.Add(placementId)) return;
            Log("load " + placementId);
            Later(() =>
            {
                loading.Remove(placementId);
                ready.Add(placementId);
                Log("OnUnityAdsReady " + placementId);
                ForEach(l => l.OnUnityAdsReady(placementId));
            });
        }

        public static void Show(string placementId)
        {
            if (!IsReady(placementId) || showing)
            {
                string why = showing ? "another ad is showing" : "placement not ready";
                Later(() => Error("Show " + placementId + ": " + why));
                return;
            }
            ready.Remove(placementId);
            showing = true;
            Later(() =>
            {
                Log("OnUnityAdsDidStart " + placementId);
                ForEach(l => l.OnUnityAdsDidStart(placementId));
                Later(() =>
                {
                    showing = false;
                    Log("OnUnityAdsDidFinish " + placementId + " " + ShowResult.Finished);
                    ForEach(l => l.OnUnityAdsDidFinish(placementId, ShowResult.Finished));
                });
            });
        }

        static void Error(string message)
        {
            Log("OnUnityAdsDidError " + message);
            ForEach(l => l.OnUnityAdsDidError(message));
        }

        static void ForEach(Action<IUnityAdsListener> call)
        {
            foreach (IUnityAdsListener l in listeners.ToArray())
            {
                try { call(l); }
                catch (Exception e) { Debug.LogError(e.ToString()); }
            }
        }

        static void Log(string text)
        {
            Console.WriteLine("[UnityAds] " + text);
        }

        // Runs the action at the start of the next frame.
        static void Later(Action action) => EngineLoop.NextFrame(action);
    }
}
