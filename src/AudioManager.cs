/*
 * Music and sound player that persists across scenes. Init runs after the tables load and starts a
 * random background track now and every 300 seconds. PlayAudio loads a clip by table id and routes
 * it by type.
 */
using PriroNex;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public List<AudioSource> AudioSources = new List<AudioSource>();

    public List<int> BGIDList = new List<int>() { 1,2,3,4 };

    private AudioDataSerialize mData;

    public static AudioManager Instance;
    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this);
    }

    public void Init()
    {
        mData = ExcelDataManager.Instance.mAudioDataSerialize;
       
        InvokeRepeating("PlayBGAudio", 0, 300);
    }

    public void PlayBGAudio()
    {
        // Random.Range with ints excludes the upper bound, so the index is 0 to 3 and BGIDList
        // needs four entries.
        PlayAudio(BGIDList[UnityEngine.Random.Range(0, 4)]);
    }

    public void PlayAudio(int id)
    {
        AudioData data = mData.GetAudioDataData(id);
        // Type 1 clips go to AudioSources[0], the background source, and type 2 clips to
        // AudioSources[1]. Both sources must exist; any other type only broadcasts an error text.
        ResourceMgr.Instance.Load(data.ResourecID, (AudioClip audioClip) =>
        {
            switch (data.type)
            {
                //背景
                case 1:
                    AudioSources[0].clip = audioClip;
                    AudioSources[0].Play();
                    break;
                //音效
                case 2:
                    AudioSources[1].clip = audioClip;
                    AudioSources[1].Play();
                    break;
                default:
                    EventManager.Broadcast(EventType.ShowTextContent,string.Format("错误的音效类型：{0}",data.type));
                    break;
            }
        });
    }


    /// <summary>
    /// 停止背景音乐
    /// </summary>
    public void StopBG()
    {
        // StopBG and PlayBG act on the background source only and replay whatever clip it last
        // held.
        AudioSources[0].Stop();
    }
    /// <summary>
    /// 播放背景音乐
    /// </summary>
    public void PlayBG()
    {
        AudioSources[0].Play();
    }
}
