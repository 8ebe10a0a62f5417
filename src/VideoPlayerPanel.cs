/*
 * Plays the video named by a Building's data when the view is opened with that Building, stopping
 * background music meanwhile. When the clip ends the music resumes and, one second later,
 * OpenGeneratingPanel runs; the close button calls it at once. That method advances the guide,
 * closes the view, resets the building state, saves a per-building flag set to 1 and refreshes the
 * building's icon.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class VideoPlayerPanel : BaseView
{
    public VideoPlayer MVideoPlayer;
    
    private Building _building;
    public Button BtnClose;
    void Awake()
    {
        BtnClose.gameObject.SetActive(true);
        BtnClose.onClick.AddListener(OpenGeneratingPanel);
        MVideoPlayer.loopPointReached += FinishVideo;
    }

    private void OnDestroy()
    {
        MVideoPlayer.loopPointReached -= FinishVideo;
    }

    public override void ShowUI(OpenUIMsgType msg, object param, Action enterAction)
    {
        base.ShowUI(msg, param, enterAction);
        // Any other param leaves the player untouched and _building unset.
        if (param is Building data)
        {
            _building = data;
            ResourceMgr.Instance.Load<VideoClip>(data.mBuildingData.VideoId, (videoClip) =>
            {
                // 回调函数，在资源加载完成后调用
                if (videoClip)
                {
                    try
                    {
                        MVideoPlayer.clip = videoClip;
                        MVideoPlayer.Play();
                        AudioManager.Instance.StopBG();
                    }
                    catch (Exception e)
                    {
                        // On failure the music is restored and the panel closed before the
                        // exception is rethrown.
                        AudioManager.Instance.PlayBG();
                        OpenGeneratingPanel();
                        Console.WriteLine(e);
                        throw;
                    }
                }
                else
                {
                    Debug.LogError("videoClip==null");
                }
            }); 
   
        }
    }

    void FinishVideo(VideoPlayer source)
    {
        Debug.Log("视频播放完毕名称："+source.name);
        AudioManager.Instance.PlayBG();
        // Invoke finds the method by name, so renaming OpenGeneratingPanel breaks this call
        // without a compiler error.
        Invoke("OpenGeneratingPanel",1);
    }


    void OpenGeneratingPanel()
    {
        // Closed while the video still plays: stop it and bring back the music it stopped.
        if (MVideoPlayer.isPlaying)
        {
            MVideoPlayer.Stop();
            AudioManager.Instance.PlayBG();
        }
        GuideManager.Instance.ShowNextGuide(BuildingIcon.GuideStep_Guide);
        CloseUI();
        // Needs _building from ShowUI; the flag key joins BuildingVideo with the building id.
        _building.mBuildingPosData.mBuildingState = BuildingState.None;
        PlayerPrefsManager.SetInt(PlayerPrefsManager.BuildingVideo + _building.mBuildingPosData.buildingId,1);
        GameManager.Instance.SaveData();
        _building.UpdateStateIcon();    }
}
