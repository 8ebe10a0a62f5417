/*
 * Holds audio table rows as a Unity asset and serves lookups by Id. Unity serializes only the
 * mAudioDatas list. After each load, OnAfterDeserialize rebuilds DicAudioDatas from that list, and
 * GetAudioDataData reads the dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
namespace PriroNex
{
    [Serializable]
    public class AudioData
    {
        public int Id;
        public int type; // 类型
        public string Des; // 描述
        public int ResourecID; // ResourceID
    }

    public class AudioDataSerialize : ScriptableObject, ISerializationCallbackReceiver
    {
        /// <summary>
        /// Filled from mAudioDatas and never saved, so changes made only in this dictionary are
        /// lost on the next load.
        /// </summary>
        public Dictionary<int, AudioData> DicAudioDatas = new Dictionary<int, AudioData>();
        public List<AudioData> mAudioDatas = new List<AudioData>();

        public AudioData GetAudioDataData(int id)
        {
            AudioData ret = null;
            DicAudioDatas.TryGetValue(id, out ret);
            return ret;
        }
            
        public void OnBeforeSerialize()
        {
            
        }
            
        /// <summary>
        /// Clears the dictionary first so a repeated load keeps no stale rows. A second row with
        /// the same Id makes Add throw.
        /// </summary>
        public void OnAfterDeserialize()
        {
            DicAudioDatas.Clear();
            AudioData mData = null;
            for (int i = 0; i < mAudioDatas.Count; i++)
            {
                mData = mAudioDatas[i];
                DicAudioDatas.Add(mData.Id, mData);
            }
        }
    }
}
