/*
 * Receives the Vivo SDK's media callbacks on the Unity side, logs each one, and passes it to the
 * IMediaListener held in listener.
 */
using UnityEngine;

namespace Vivo
{
    public class VivoMediaListenerProxy : AndroidJavaProxy
    {
        /// <summary>
        /// Assigned by the owning ad wrapper's SetListener. Only onVideoError checks it for null
        /// before use.
        /// </summary>
        internal IMediaListener listener;

        public VivoMediaListenerProxy() : base(
            "com.vivo.mobilead.unified.base.callback.MediaListener")
        {
        }

        public void onVideoStart()
        {
            Debug.Log("onVideoStart");
            listener.onVideoStart();
        }

        public void onVideoPause()
        {
            Debug.Log("onVideoPause....");
            listener.onVideoPause();
        }

        public void onVideoPlay()
        {
            Debug.Log("onVideoPlay....");
            listener.onVideoPlay();
        }

        /// <summary>
        /// Converts the Java error object into an AdError, once for logging and once for the
        /// listener.
        /// </summary>
        public void onVideoError(AndroidJavaObject error)
        {
            Debug.Log("onAdFailed:" + new AdError(error));
            if (listener ==null)
            {
                return;
            }
            listener.onVideoError(new AdError(error));
        }

        public void onVideoCompletion()
        {
            Debug.Log("onVideoCompletion");
            listener.onVideoCompletion();
        }
    }
}
