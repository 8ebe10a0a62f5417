/*
 * Stores named constant rows in a Unity asset, indexed by Key rather than by Id.
 * OnAfterDeserialize rebuilds DicConstNumbers from the serialized list after each load, and
 * GetConstNumberData reads it.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
namespace PriroNex
{
    [Serializable]
    public class ConstNumber
    {
        public int Id; // ID
        public string Key; // 关键字
        public int Number; // 数值
        public string Remarks; // 备注
    }

    public class ConstNumberSerialize : ScriptableObject, ISerializationCallbackReceiver
    {
        public Dictionary<string, ConstNumber> DicConstNumbers = new Dictionary<string, ConstNumber>();
        public List<ConstNumber> mConstNumbers = new List<ConstNumber>();

        /// <summary>
        /// The dictionary uses the default string comparer, so key lookup is case-sensitive. An
        /// unknown key gives null.
        /// </summary>
        public ConstNumber GetConstNumberData(string key)
        {
            ConstNumber ret = null;
            DicConstNumbers.TryGetValue(key, out ret);
            return ret;
        }
            
        public void OnBeforeSerialize()
        {
            
        }
            
        /// <summary>
        /// A null Key or a repeated Key makes Add throw.
        /// </summary>
        public void OnAfterDeserialize()
        {
            DicConstNumbers.Clear();
            ConstNumber mData = null;
            for (int i = 0; i < mConstNumbers.Count; i++)
            {
                mData = mConstNumbers[i];
                DicConstNumbers.Add(mData.Key, mData);
            }
        }
    }
}
