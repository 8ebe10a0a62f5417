// Stand-in for the Addressables package: Addressables (loads from local content, on later frames).
using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        // Frames a "remote" download takes; its content is already local, so only progress shows.
        const int DownloadFrames = 8;

        static readonly HashSet<string> downloaded = new HashSet<string>();

        // Reads the asset through Resources on the next frame.
        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            string path = key == null ? null : key.ToString();
            var op = new AsyncOp(o =>
            {
                Object asset = path == null ? null : Resources.Load(path, typeof(TObject));
                if (asset is TObject) o.Succeed(asset);
                else o.Fail("no asset of type " + typeof(TObject).Name + " for key " + path);
                return true;
            });
            return new AsyncOperationHandle<TObject>(op);
        }

        public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key, LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true, int priority = 100)
        {
            string scene = key == null ? null : key.ToString();
            Debug.Log("[Addressables] load scene " + scene);
            AsyncOperation load = scene == null ? null : SceneManager.LoadSceneAsync(scene, loadMode);
            var op = new AsyncOp(o =>
            {
                if (load == null)
                {
                    o.Fail("cannot load scene " + scene);
                    return true;
                }
                o.PercentComplete = load.progress;
                if (!load.isDone) return false;
                o.Succeed(new SceneInstance());
                return true;
            });
            return new AsyncOperationHandle<SceneInstance>(op);
        }

        // A label's content is taken from the local files over a few frames; once downloaded it
        // completes on the next frame.
        public static AsyncOperationHandle DownloadDependenciesAsync(object key, bool autoReleaseHandle = false)
        {
            string label = key == null ? "" : key.ToString();
            int frames = downloaded.Contains(label) ? 1 : DownloadFrames;
            int frame = 0;
            var op = new AsyncOp(o =>
            {
                frame++;
                o.PercentComplete = (float)frame / frames;
                if (frame < frames) return false;
                downloaded.Add(label);
                Debug.Log("[Addressables] downloaded " + label);
                o.Succeed(null);
                return true;
            });
            return new AsyncOperationHandle(op);
        }

        // Loads and downloads hold nothing beyond the handle here, so a release only lets it go.
        public static void Release(AsyncOperationHandle handle) { }
        public static void Release<TObject>(AsyncOperationHandle<TObject> handle) { }

        // Everything is local, so nothing is left to download.
        public static AsyncOperationHandle<long> GetDownloadSizeAsync(object key)
        {
            var op = new AsyncOp(o =>
            {
                o.Succeed(0L);
                return true;
            });
            return new AsyncOperationHandle<long>(op);
        }
    }
}
