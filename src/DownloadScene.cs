/*
 * Runs the loading screen. Start reports an analytics event and downloads everything under the
 * "remote" label, showing progress on the slider and text. On success it starts the video download
 * in the background and sets one flag. Update hides the splash image after Duration seconds, or at
 * once if there is no image or texture, and sets the other flag. InitComplete loads the login
 * scene only when both flags are set, so whichever path finishes second triggers the load. A
 * failed download restarts Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.SceneManagement;
using Umeng;

public class DownloadScene : MonoBehaviour
{

    [SerializeField] Slider mSlider;
    [SerializeField] Text mText;
    [SerializeField] private RawImage mRawImage;
    /// <summary>
    /// Seconds the splash image stays up, counted from the time recorded when Start runs.
    /// </summary>
    [SerializeField] private float Duration;
    private bool IsShowImageComplete = false;
    private bool IsDownLoadComplete = false;
    private float time;
    IEnumerator Start()
    {
        Analytics.Event("OpenGame");

        time = Time.time;
        
        //异步进度
        Debug.Log("game start");
        AsyncOperationHandle remoteDownload = Addressables.DownloadDependenciesAsync("remote",false);
       
        AsyncOperationHandle<long> size = Addressables.GetDownloadSizeAsync("remote");
        size.Completed += o =>
        {
            Debug.Log("size:"+o.Result);
            Addressables.Release(o);
        };
        while (!remoteDownload.IsDone)
        {
            mSlider.value = remoteDownload.PercentComplete;
            // "P1" renders a fraction as a percentage with one decimal, so 0.456 shows as 45.6%.
            mText.text = "正在下载资源：" + mSlider.value.ToString("P1");
            Debug.Log("mText.text:" + mText.text);
            yield return null;
        }
        yield return remoteDownload.IsDone;


        if (remoteDownload.Status == AsyncOperationStatus.Succeeded)
        {
            Debug.Log("game load success");
            mText.text = "下载完成,正在加载场景！";
            DownloadVideos();
            IsDownLoadComplete = true;
            InitComplete();
        }
        else
        {
            Debug.LogError("load error 加载失败 不能进入场景！！重新进行加载");
            // Runs Start again as a new coroutine, which repeats the analytics event and the whole
            // download.
            StartCoroutine(Start());
        }
        Addressables.Release(remoteDownload);
    }
    void InitComplete()
    {
        if(IsDownLoadComplete && IsShowImageComplete)
        {
            Addressables.LoadSceneAsync("Assets/Scenes/LoginScene.unity");
        }
    }

    private void DownloadVideos()
    {
        // Bundle cache compression is off while the videos download and is turned back on when
        // that download completes.
        Caching.compressionEnabled = false;

        //预加载 视频
        AsyncOperationHandle<long> size = Addressables.GetDownloadSizeAsync("Videos");
        size.Completed += o =>
        {
            Debug.Log(" Videos:size:" + o.Result);
        };
        AsyncOperationHandle videosDownload = Addressables.DownloadDependenciesAsync("Videos", false);
        videosDownload.Completed += o =>
        {
            Caching.compressionEnabled = true;
            Debug.Log("Videos comoleted");
        };
    }

    // Update is called once per frame
    void Update()
    {
        // Once the image flag is set, Update does nothing more.
        if (IsShowImageComplete) return;
        if(mRawImage == null || mRawImage.texture == null)
        {
            if (mRawImage != null)
                mRawImage.gameObject.SetActive(false);
            IsShowImageComplete = true;
            InitComplete();
            return;
        }

        // Example: with Duration 3 and Start at time 10, the image hides on the first frame after
        // time 13.
        if(time+ Duration < Time.time)
        {
            mRawImage.gameObject.SetActive(false);
            IsShowImageComplete = true;
            InitComplete();

        }

    }
}
