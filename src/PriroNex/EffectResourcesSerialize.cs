/*
 * Keeps effect resource rows in a Unity asset. Unity serializes mEffectResourcess, and
 * OnAfterDeserialize copies it into DicEffectResourcess so GetEffectResourcesData can find a row
 * by Id.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
namespace PriroNex
{
    [Serializable]
    public class EffectResources
    {
        public int Id;
        public string Des; // 描述
        public int mType; // 类型	0:3D 1:2D
    }

    public class EffectResourcesSerialize : ScriptableObject, ISerializationCallbackReceiver
    {
        /// <summary>
        /// Not serialized by Unity, so it is only as current as the last deserialization.
        /// </summary>
        public Dictionary<int, EffectResources> DicEffectResourcess = new Dictionary<int, EffectResources>();
        public List<EffectResources> mEffectResourcess = new List<EffectResources>();

        public EffectResources GetEffectResourcesData(int id)
        {
            EffectResources ret = null;
            DicEffectResourcess.TryGetValue(id, out ret);
            return ret;
        }
            
        public void OnBeforeSerialize()
        {
            
        }
            
        /// <summary>
        /// Clearing first lets a reload rebuild the index from scratch. Two rows sharing an Id make
        /// Add throw.
        /// </summary>
        public void OnAfterDeserialize()
        {
            DicEffectResourcess.Clear();
            EffectResources mData = null;
            for (int i = 0; i < mEffectResourcess.Count; i++)
            {
                mData = mEffectResourcess[i];
                DicEffectResourcess.Add(mData.Id, mData);
            }
        }
    }
}
