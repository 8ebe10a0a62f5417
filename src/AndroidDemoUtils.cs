/*
 * Bridges to Android through JNI. ShowView and RemoveAdView fetch the UnionAdViewManager singleton
 * from the Java side and pass it the current Unity activity together with a native ad view to add
 * or remove. GetActivity caches UnityPlayer.currentActivity in a static field on first use, so
 * later calls reuse that object.
 */
using UnityEngine;

public class AndroidDemoUtils
{
    static AndroidJavaObject activity;

    public static void ShowView(AndroidJavaObject view)
    {
        AndroidJavaObject unionAdViewManager = new AndroidJavaClass(
                 "com.qq.e.union.demo.UnionAdViewManager").CallStatic<AndroidJavaObject>("getInstance");
        unionAdViewManager.Call("showAdView", GetActivity(), view);
    }

    public static void RemoveAdView(AndroidJavaObject view)
    {
        AndroidJavaObject unionAdViewManager = new AndroidJavaClass(
            "com.qq.e.union.demo.UnionAdViewManager").CallStatic<AndroidJavaObject>("getInstance");
        unionAdViewManager.Call("removeAdView", GetActivity(), view);
    }

    static AndroidJavaObject GetActivity()
    {
        if (activity == null)
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }
        return activity;
    }

}
