/*
 * Holds daily task rows in a Unity asset and finds one by Id. The serialized mEverydayTaskDatas
 * list is the stored form, and OnAfterDeserialize indexes it into DicEverydayTaskDatas for
 * GetEverydayTaskDataData.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
namespace PriroNex
{
    [Serializable]
    public class EverydayTaskData
    {
        public int Id; // ID
        public string Name; // 任务名称
        public List<int> ItemIDs; // 奖励物品Id
        public List<int> ItemNums; // 奖励物品数量
        public int TaskType; // 任务类型
        public int Condition; // 达成条件
    }

    public class EverydayTaskDataSerialize : ScriptableObject, ISerializationCallbackReceiver
    {
        public Dictionary<int, EverydayTaskData> DicEverydayTaskDatas = new Dictionary<int, EverydayTaskData>();
        public List<EverydayTaskData> mEverydayTaskDatas = new List<EverydayTaskData>();

        /// <summary>
        /// Gives null when the id is absent, so callers must check the result before reading its
        /// fields.
        /// </summary>
        public EverydayTaskData GetEverydayTaskDataData(int id)
        {
            EverydayTaskData ret = null;
            DicEverydayTaskDatas.TryGetValue(id, out ret);
            return ret;
        }
            
        public void OnBeforeSerialize()
        {
            
        }
            
        /// <summary>
        /// Runs after Unity loads the asset. Rows are indexed in list order, and a duplicate Id
        /// throws on Add.
        /// </summary>
        public void OnAfterDeserialize()
        {
            DicEverydayTaskDatas.Clear();
            EverydayTaskData mData = null;
            for (int i = 0; i < mEverydayTaskDatas.Count; i++)
            {
                mData = mEverydayTaskDatas[i];
                DicEverydayTaskDatas.Add(mData.Id, mData);
            }
        }
    }
}
