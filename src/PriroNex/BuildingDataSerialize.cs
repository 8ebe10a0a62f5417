/*
 * Keeps building table rows in a Unity asset and offers two ways to read them. GetBuildingDataData
 * finds one row in DicBuildingDatas, which OnAfterDeserialize rebuilds from the serialized
 * mBuildingDatas list after each load. GetListByType scans that list directly.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
namespace PriroNex
{
    [Serializable]
    public class BuildingData
    {
        public int Id; // ID
        public string BuildingName; // 建筑名称
        public int BuildingType; // 建筑类型
        public int BuildingNumber; // 编号
        public List<int> BuildingCost; // 建造物资
        public int UnLockLevel; // 解锁需要玩家等级
        public List<int> GradeUpLevel; // 升级需要玩家等级
        public List<int> AmountList; // 升级所需总量
        public List<int> ResourceID; // 预设体（3倍速建筑场景，建筑原地等级提升）
        public int SpriteEnableResourceID; // 状态显示图片（满足建造条件）
        public int SpriteDisableResourceID; // 状态显示图片（未满足建造条件）
        public int ScaleType; // 缩放类型
        public int VideoId; // 视频广告ID
        public bool isShow2D; // 是否在2D页面显示
    }

    public class BuildingDataSerialize : ScriptableObject, ISerializationCallbackReceiver
    {
        public Dictionary<int, BuildingData> DicBuildingDatas = new Dictionary<int, BuildingData>();
        public List<BuildingData> mBuildingDatas = new List<BuildingData>();

        /// <summary>
        /// Returns null for an unknown id, or when the dictionary has not been filled yet.
        /// </summary>
        public BuildingData GetBuildingDataData(int id)
        {
            BuildingData ret = null;
            DicBuildingDatas.TryGetValue(id, out ret);
            return ret;
        }
            
        public void OnBeforeSerialize()
        {
            
        }
            
        /// <summary>
        /// Clearing first keeps a repeated load from holding old rows. A duplicate Id makes Add
        /// throw and leaves the rows after it unindexed.
        /// </summary>
        public void OnAfterDeserialize()
        {
            DicBuildingDatas.Clear();
            BuildingData mData = null;
            for (int i = 0; i < mBuildingDatas.Count; i++)
            {
                mData = mBuildingDatas[i];
                DicBuildingDatas.Add(mData.Id, mData);
            }
        }// 根据类型找建筑
        /// <summary>
        /// Reads the list rather than the dictionary, so it also sees rows added at runtime.
        /// Returns a new list in list order, which is empty when no BuildingType matches.
        /// </summary>
        public List<BuildingData> GetListByType(int type)
        {
            List<BuildingData> mList = new List<BuildingData>();
            for (int i = 0; i < mBuildingDatas.Count; i++)
            {
                if (mBuildingDatas[i].BuildingType == type)
                {
                    mList.Add(mBuildingDatas[i]);
                }
            }            
            return mList;
        }

    }
}
