/*
 * Wraps a rewarded video ad from the ad SDK. Each PlayAD call creates and loads a new ad for the
 * key, this object receives its callbacks, and OnAdLoaded shows the ad at once. Every callback
 * shows a toast and logs; OnRewarded also runs the action given to the constructor, and the shown
 * and error callbacks close the loading UI.
 */
using Tencent.GDT;
using UnityEngine;
using ToastPlugin;

public class PlayRewardVideo : IRewardVideoAdListener
{
    private RewardVideoAd rewardVideoAd = null;
    private bool isLoaded;
    System.Action OnReward;

    /// <summary>
    /// Never changed here, so ads load unmuted.
    /// </summary>
    private bool volumeOn = true;

    public PlayRewardVideo(System.Action onReward)
    {
        OnReward = onReward;
    }

    public  void PlayAD(string key)
    {
        LoadRewardVideoAd(key);
    }

    private void LoadRewardVideoAd(string key)
    {

        isLoaded = false;
        // The new ad replaces any previous one, and isLoaded is reset so that showing waits for
        // this load.
        rewardVideoAd = new Tencent.GDT.RewardVideoAd(key);
        rewardVideoAd.SetListener(this);
        rewardVideoAd.SetVideoMuted(!volumeOn);
        rewardVideoAd.LoadAd();
    }

    private void ShowRewardVideoAd()
    {
        // The second message applies whenever isLoaded is false, so the first shows only for a
        // null ad with isLoaded true.
        if (rewardVideoAd == null || !isLoaded)
        {
            string message = "请先加载广告";
            if (!isLoaded)
            {
                message = "等待广告加载完成";
            }

            ToastHelper.ShowToast(message, false);
            Debug.unityLogger.Log(Constants.tagForLog, message);
            return;
        }
        Debug.unityLogger.Log(Constants.tagForLog, "rewardad ecpmlevel=" + rewardVideoAd.GetECPMLevel());
        rewardVideoAd.ShowAD();
        UIMgr.Instance.CloseLoading();
    }

    public void OnAdLoaded()
    {
        // Setting the flag before ShowRewardVideoAd lets its guard pass, so each load plays right
        // away.
        isLoaded = true;
        string message = "OnAdLoaded";
        ToastHelper.ShowToast(message, false);
        Debug.unityLogger.Log(Constants.tagForLog, message);
        ShowRewardVideoAd();
    }

    public void OnVideoCached()
    {
        string message = "OnVideoCached";
        ToastHelper.ShowToast(message, false);
        Debug.unityLogger.Log(Constants.tagForLog, message);
    }

    public void OnAdShown()
    {
        string message = "OnAdShown";
        ToastHelper.ShowToast(message, false);
        Debug.unityLogger.Log(Constants.tagForLog, message);
        UIMgr.Instance.CloseLoading();
    }

    public void OnAdExposured()
    {
        string message = "OnAdExposured";
        ToastHelper.ShowToast(message, false);
        Debug.unityLogger.Log(Constants.tagForLog, message);
    }

    public void OnRewarded()
    {
        string message = "OnRewarded";
       
        ToastHelper.ShowToast(message, false);
        // Grants the reward through the constructor's action, skipped if that action is null.
        OnReward?.Invoke();
        Debug.unityLogger.Log(Constants.tagForLog, message);
    }

    public void OnAdClicked()
    {
        string message = "OnAdClicked";
        ToastHelper.ShowToast(message, false);
        Debug.unityLogger.Log(Constants.tagForLog, message);
    }

    public void OnVideoCompleted()
    {
        string message = "OnVideoCompleted";
        ToastHelper.ShowToast(message, false);
        Debug.unityLogger.Log(Constants.tagForLog, message);
    }

    public void OnAdClosed()
    {
        string message = "OnAdClosed";
        ToastHelper.ShowToast(message, false);
        Debug.unityLogger.Log(Constants.tagForLog, message);
    }

    public void OnError(AdError error)
    {
        string message = "OnError" + error.GetErrorMsg();
      
        ToastHelper.ShowToast(message, false);
        UIMgr.Instance.CloseLoading();
        Debug.unityLogger.Log(Constants.tagForLog, message);
    }
}
