/*
 * Looks up the Vivo AdParams and AdParams$Builder Java classes, logs each lookup, and constructs a
 * Builder for the given position ID.
 */
using UnityEngine;

namespace Vivo
{
    public class VivoAdParams
    {
        public AndroidJavaObject Builder;
        public VivoAdParams(string posid)
        {
            AndroidJavaClass AdParamsClass = new AndroidJavaClass(
                "com.vivo.mobilead.unified.base.AdParams");

            // These null checks only choose which log text is written.
            if (AdParamsClass == null)
            {
                Debug.LogError("AdParamsClass==null");
            }
            else
            {
                Debug.LogError("AdParamsClass!=null");
            }

            // $ is the JNI spelling of the nested class Builder inside AdParams.
            var builderClass = new AndroidJavaClass("com.vivo.mobilead.unified.base.AdParams$Builder");

            if (builderClass == null)
            {
                Debug.LogError("Builder==null");
            }
            else
            {
                Debug.LogError("Builder!=null");
            }

            AndroidJavaClass Builder = new AndroidJavaClass(
               "com.vivo.mobilead.unified.base.AdParams$Builder");

            // Passes posid to the Builder's Java constructor that takes one string.
            AndroidJavaObject BuilderObject = new AndroidJavaObject(
                "com.vivo.mobilead.unified.base.AdParams$Builder", posid);
        }
    }
}
