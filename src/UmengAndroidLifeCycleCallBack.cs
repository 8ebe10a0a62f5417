/*
 * Survives scene loads and forwards app pause, resume and quit to the matching Umeng Analytics
 * lifecycle calls.
 */
using UnityEngine;

public class UmengAndroidLifeCycleCallBack : MonoBehaviour
{
    
    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }
    private void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            Umeng.Analytics.onPause();
        }
        else
        {
            Umeng.Analytics.onResume();
        }
    }

  
    private void OnApplicationQuit()
    {
        Umeng.Analytics.onKillProcess();
    }
}
