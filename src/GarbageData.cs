/*
 * Holds the player's whole saved game state and the record types it is built from, and writes it
 * back to PlayerPrefs as JSON after every change. Each mutator changes a field or list, then calls
 * SaveData, which hands the whole object to PlayerPrefsManager.SetGarbageData. Several mutators
 * also broadcast an EventManager event so views can refresh. BuildingPosData works out a
 * building's display state from the building and level tables, the player level and its production
 * entries. GenerateProduceData checks each of those entries against the clock. Callers often edit
 * a GarbageStateData in place and then call UpdateGarbageByMountain or ReduceGarbageDump only to
 * save the change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;



/// <summary>
/// 存储不变的数据
/// </summary>
[Serializable]
public class GarbageData : GarbageDataBase, ISerializationCallbackReceiver
{
    public int MMoney = 0;
    public int backpackLevel = 0;
    public int Exp = 0;
    public int Level = 1;
    public bool isMan = true;

    public List<GarbageStateData> GarbageDumpState = new List<GarbageStateData>();
    public List<BuildingPosData> BuildingPosDatas=new List<BuildingPosData>();//建筑位置数据
    public List<RoadData> RoadDatas = new List<RoadData>();
    public List<GarbageStateData> GarbagesMountain = new List<GarbageStateData>();
    public List<GarbageDumpPosData> GarbageDumpPosDatas = new List<GarbageDumpPosData>();
    
    /// <summary>
    /// 用于搜索
    /// </summary>
    public Dictionary<Vector3, RoadData> RoadDataDic = new Dictionary<Vector3, RoadData>();

    /// <summary>
    /// JsonUtility does not serialize dictionaries, so RoadDataDic is not part of the saved JSON;
    /// it is filled again once a load has read RoadDatas, and as roads are added.
    /// </summary>
    public GarbageData()
    {
        InitRoadDataDic();
    }

    public void OnBeforeSerialize()
    {
    }

    public void OnAfterDeserialize()
    {
        InitRoadDataDic();
    }

    /// <summary>
    /// Appends the roads to the saved list, adds them to RoadDataDic and saves.
    /// </summary>
    public void AddRoads(List<RoadData> list)
    {
        RoadDatas.AddRange(list);
        list.ForEach(road => RoadDataDic[road.pos] = road);
        SaveData();
     
    }

    /// <summary>
    /// 添加垃圾
    /// </summary>
    /// <param name="data"></param>
    public void AddGarbageData(GarbageDataBase data)
    {
        // Adds counts slot by slot, so data.GarbageList must have at least as many entries as this
        // list, or indexing throws. Example: [3,3] plus [1,0] gives [4,3].
        for (int i = 0; i < GarbageList.Length; i++)
        {
            GarbageList[i] += data.GarbageList[i];
        }
        SaveData();
    }

    /// <summary>
    /// 获得金钱
    /// </summary>
    /// <param name="money"></param>
    public void AddMoney(int money)
    {
        // MMoney is changed and saved before UpdateMoney is broadcast, so handlers read the new
        // amount.
        MMoney += money;
        SaveData();
        EventManager.Broadcast(EventType.UpdateMoney);
    }

    /// <summary>
    /// 增加席位
    /// </summary>
    /// <param name="buildingID"></param>
    public void AddGenrateSeatCount(int buildingID)
    {
        // List.Find returns null when no building has this buildingId, and the next line then
        // throws; if several buildings share the id, the first one is used.
        // GetSeatCoutBYbuildingID below follows the same rule.
        BuildingPosData bpd = BuildingPosDatas.Find(x => x.buildingId == buildingID);
        bpd.SeatCount++;
        SaveData();
    }

    public int GetSeatCoutBYbuildingID(int buildingID)
    {
        return BuildingPosDatas.Find(x => x.buildingId == buildingID).SeatCount;
    }

    /// <summary>
    /// 增加背包容量等级
    /// </summary>
    public void AddBackpackLevel()
    {
        backpackLevel++;
        SaveData();
        EventManager.Broadcast(EventType.UpdateBackPackMax);
    }

    public int GetBackpackMax()
    {
        // Capacity grows linearly with backpackLevel. With InitBackageCount 20 and BackageInterval
        // 5, level 2 gives 20 + 2 * 5 = 30.
        return Util.GetConstNumber("InitBackageCount") + backpackLevel * Util.GetConstNumber("BackageInterval");
    }

    /// <summary>
    /// 添加建筑
    /// </summary>
    /// <param name="data"></param>
    public void AddBuilding(BuildingPosData data)
    {
        // The id is the list count before adding, so ids run 0, 1, 2 in insertion order and match
        // each entry's index while nothing is removed.
        data.id = BuildingPosDatas.Count;
        BuildingPosDatas.Add(data);
        SaveData();
    }

    /// <summary>
    /// 添加垃圾山垃圾
    /// </summary>
    /// <param name="data"></param>
    public void AddGarbageByMountain(GarbageStateData data)
    {
        GarbagesMountain.Add(data);
        SaveData();
    }

    /// <summary>
    /// 删除垃圾山垃圾
    /// </summary>
    /// <param name="data"></param>
    public void RemoveGarbageByMountain(GarbageStateData data)
    {
        // Matching is by reference, since GarbageStateData does not override Equals. The data is
        // saved whether or not the entry was found.
        if(GarbagesMountain.Contains(data))
        {
            GarbagesMountain.Remove(data);
        }
        SaveData();
    }

    /// <summary>
    /// 更新垃圾山垃圾
    /// </summary>
    public void UpdateGarbageByMountain()
    {
        // Only saves; callers change GarbagesMountain entries in place before calling this.
        SaveData();
    }

    /// <summary>
    /// 更改垃圾堆状态
    /// </summary>
    /// <param name="data"></param>
    public void ReduceGarbageDump(GarbageStateData data)
    {
        // Registers the entry once, by reference. Later calls with the same object only save its
        // in-place changes.
        if (!GarbageDumpState.Contains(data))
        {
            GarbageDumpState.Add(data);
        }
        SaveData();
    }

    /// <summary>
    /// 结束 垃圾堆清理
    /// </summary>
    /// <param name="data"></param>
    public void FinishGarbageDump(GarbageStateData data)
    {
        // The event goes out before dumpState becomes Finish. global:: is needed because the
        // GarbageDumpState list field hides the enum of the same name.
        EventManager.Broadcast(EventType.FinishGarbageDump);
        data.dumpState = global::GarbageDumpState.Finish;
        SaveData();
    }

    public void AddExp(int exp)
    {
        Exp += exp;
        // The level is recomputed from the running Exp total before saving, so the new Level is
        // saved together with the experience.
        CheckGrowUpLevel();
        SaveData();
    }

    /// <summary>
    /// 检查升级 
    /// </summary>
    private void CheckGrowUpLevel()
    {
        // The level table maps total experience to a level. Any difference, even a jump of several
        // levels, gives one UpgradeLevel event carrying the final level, one analytics event and
        // the GrowImage window. This method does not save; AddExp saves after it.
        int level = ExcelDataManager.Instance.mLevelSerialize.GetLevel(Exp);
        if (level != Level)
        {
            Level = level;
            //广播升级成功
            EventManager.Broadcast(EventType.UpgradeLevel, level);
            Umeng.Analytics.Event("UpgradeLevel", level.ToString());
            UIMgr.Instance.OpenUI(UIType.GrowImage);
        }
    }

    /// <summary>
    /// 保存数据
    /// </summary>
    public void SaveData()
    {
        // Serializes the entire object on every call, so each mutator writes all the lists again.
        PlayerPrefsManager.SetGarbageData(this);
    }

    public void AddGarbageDumpPosData(GarbageDumpPosData data)
    {
        // Matches by ID: an existing entry only has its pos replaced; otherwise the passed object
        // itself is stored.
        GarbageDumpPosData currentData = GarbageDumpPosDatas.Find(x=>x.ID==data.ID);
        if (currentData == null)
        {
            GarbageDumpPosDatas.Add(data);
        }
        else
        {
            currentData.pos = data.pos;
        }
        SaveData();
    }

    /// <summary>
    /// 初始化路径数据Dic
    /// </summary>
    private void InitRoadDataDic()
    {
        if (RoadDatas != null && RoadDatas.Count > 0)
        {
            for (int i = 0; i < RoadDatas.Count; i++)
            {
                // When two roads share a position, the first one is kept and the second is only
                // logged.
                if (RoadDataDic.ContainsKey(RoadDatas[i].pos))
                {
                    Debug.LogError(string.Format("错误的位置：{0}", RoadDatas[i].pos));
                }
                else
                {
                    RoadDataDic.Add(RoadDatas[i].pos,RoadDatas[i]);
                }
            }
        }
    }
}

/// <summary>
/// One road tile, keyed by its position; nearRoads holds other positions in the same form as the
/// RoadDataDic keys.
/// </summary>
[System.Serializable]
public class RoadData
{
    public Vector3 pos;
    public RoadType roadType;
    public List<Vector3> nearRoads = new List<Vector3>();
}

/// <summary>
/// 建筑位置信息
/// </summary>
[Serializable]
public class BuildingPosData
{
    /// <summary>
    /// buildingId selects the row in the building table and may repeat; id identifies this placed
    /// instance and is set by GarbageData.AddBuilding.
    /// </summary>
    public int buildingId;
    public int id;
    public Vector3 pos;
    public Vector3 eulerAngles;

    /// <summary>
    /// 建筑等级
    /// </summary>
    public int level;

    public BuildingState mBuildingState = BuildingState.None;

    /// <summary>
    /// 产出状态的生产信息
    /// </summary>
    public List<GenerateProduceData> GenerateProduceDatas = new List<GenerateProduceData>();

    /// <summary>
    /// 生产员数量
    /// </summary>
    public int SeatCount=0;

    /// <summary>
    /// Both constructors start a building in Creating, which ReCalCurBuildingState leaves unchanged
    /// until other code moves it on.
    /// </summary>
    public BuildingPosData(int buildingId,int level, Vector3 pos)
    {
        this.buildingId = buildingId;
        this.level = level;
        this.pos = pos;
        eulerAngles = Vector3.zero;
        mBuildingState = BuildingState.Creating;
    }

    /// <summary>
    /// pos and eulerAngles keep their default zero values here.
    /// </summary>
    public BuildingPosData(int buildingId,int level)
    {
        this.buildingId = buildingId;
        this.level = level;
        mBuildingState = BuildingState.Creating;
    }

    /// <summary>
    /// Returns true at the first finished entry; CheckBFinish also sets BFinish on entries whose
    /// time has run out.
    /// </summary>
    public bool HaveFinishGenerattProduceData()
    {
        GenerateProduceData gpd = null;
        for (int i = 0; i < GenerateProduceDatas.Count; i++)
        {
            gpd = GenerateProduceDatas[i];
            if (gpd.BFinish || gpd.CheckBFinish())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Picks the state in priority order. Creating, UnRoad and Guide are kept as they are. A type 1
    /// building whose GuideBuilding flag is still 0 goes to Guide. A type 2 building only gets
    /// CanUpgrade or None. Every other building gets CanUpgrade first, then GenrateComplete,
    /// Genrating or UnGenrating from its production entries.
    /// </summary>
    public void ReCalCurBuildingState()
    {
        int mBuildingDataLevel = level;
        int mGameLevel = GameManager.Instance.MData.Level;
        PriroNex.BuildingData mData = ExcelDataManager.Instance.mBuildingDataSerialize.GetBuildingDataData(buildingId);
        BuildingState mBuildingStateTemp = BuildingState.UnGenrating;

        if(mBuildingState == BuildingState.Creating || mBuildingState == BuildingState.UnRoad || mBuildingState==BuildingState.Guide)
        {
            return;
        }

        if (mData.BuildingType == (int)BuildingType.Factory && PlayerPrefsManager.GetInt("GuideBuilding" + buildingId, 0) == 0)
        {
            mBuildingStateTemp = BuildingState.Guide;
        }
        else if (mData.BuildingType == (int)BuildingType.PublicBuilding)
        {
            // GradeUpLevel[level] is the player level needed to leave the current level; with no
            // entry at that index, the building is at its top level. Example: level 1,
            // GradeUpLevel [1,5,10], player level 6: 5 <= 6 gives CanUpgrade.
            if (mData.GradeUpLevel.Count <= mBuildingDataLevel)
            {
                mBuildingStateTemp = BuildingState.None;
            }
            else if (mData.GradeUpLevel[mBuildingDataLevel] <= mGameLevel)
            {
                mBuildingStateTemp = BuildingState.CanUpgrade;
                // For this building type, the icon flag is set every time an upgrade is available,
                // even when the state does not change.
                PlayerPrefsManager.SetInt("AddBtnAnimBuildingIcon" + id, 1);

            }
            else
            {
                mBuildingStateTemp = BuildingState.None;
            }
        }
        else if (mBuildingDataLevel < mData.GradeUpLevel.Count && mData.GradeUpLevel[mBuildingDataLevel] <= mGameLevel)
        {
            // An available upgrade outranks production, so a building with goods ready still shows
            // CanUpgrade.
            mBuildingStateTemp = BuildingState.CanUpgrade;
        }
        else if (GenerateProduceDatas.Count != 0)
        {
            if (HaveFinishGenerattProduceData())
            {
                mBuildingStateTemp = BuildingState.GenrateComplete;
            }
            else
            {
                mBuildingStateTemp = BuildingState.Genrating;
            }
        }
        else
        {
            mBuildingStateTemp = BuildingState.UnGenrating;
        }

        // Only a real change sets the icon animation flag for this instance id and asks
        // GameManager to refresh building generation.
        if (mBuildingStateTemp != mBuildingState)
        {
            mBuildingState = mBuildingStateTemp;
            PlayerPrefsManager.SetInt("AddBtnAnimBuildingIcon" + id, 1);
            GameManager.Instance.UpdateBuildingGenerate();
        }
    }

    public void UpdateGenerateProduceDatas(Building building)
    {
        GenerateProduceData gpd = null;
        for (int i = 0; i < GenerateProduceDatas.Count; i++)
        {
            gpd = GenerateProduceDatas[i];
            // BFinish is tested first, so an entry is reported only when it turns finished here.
            // Entries already finished, including those set by HaveFinishGenerattProduceData, send
            // nothing.
            if (!gpd.BFinish && gpd.CheckBFinish())
            {
                EventManager.Broadcast(EventType.ShowGenerateItem, new KeyValuePair<GenerateProduceData, Building>(GenerateProduceDatas[i], building));
            }
        }
    }

    /// <summary>
    /// 是否有待产产品
    /// </summary>
    /// <returns></returns>
    public bool HasUpdateProduceData()
    {
        // Reads only the stored BFinish, without checking the clock. An entry whose time has
        // passed but was never checked still counts as pending.
        for(int i = 0; i < GenerateProduceDatas.Count; i++)
        {
            if(!GenerateProduceDatas[i].BFinish)
            {
                return true;
            }
        }
        return false;
    }
}

[Serializable]
public class GarbageStateData
{
    /// <summary>
    /// 垃圾堆加载的随机数，与金额相关联，确保自动点击才有金额
    /// </summary>
    public int ID;
    /// <summary>
    /// 垃圾金额
    /// </summary>
    public int Money;
    /// <summary>
    /// 垃圾数据
    /// </summary>
    public GarbageDataBase GarbageData;

    /// <summary>
    /// 状态
    /// </summary>
    public GarbageDumpState dumpState;
}
[Serializable]
public class GarbageDumpPosData
{

    /// <summary>
    /// 垃圾堆加载的随机数，与金额相关联，确保自动点击才有金额
    /// </summary>
    public int ID;
    /// <summary>
    /// 垃圾堆位置
    /// </summary>
    public Vector3 pos;
}

/// <summary>
/// 生产物的状态和产生时间
/// </summary>
[Serializable]
public class GenerateProduceData
{
    /// <summary>
    /// 生产的产品ID
    /// </summary>
    public int ProduceID;
    /// <summary>
    /// 产品开始生产的时间
    /// </summary>
    public string CreateTime;
    /// <summary>
    /// 产品是否生产成功
    /// </summary>
    public bool BFinish;

    public string Countdown;

    public bool CheckBFinish()
    {
        // Once BFinish is true, the method returns at once, so the table and clock are not read
        // again.
        if(BFinish) return BFinish;
        PriroNex.ProductData pd = ExcelDataManager.Instance.mProductDataSerialize.GetProductDataData(ProduceID);
        if(DateTime.TryParse(CreateTime,out DateTime dt)){
            // Example: TimeRequired 60 with CreateTime 45 s ago leaves 15, so not finished; 70 s
            // ago gives -10, so finished. A CreateTime that DateTime.TryParse cannot read in the
            // current culture leaves the product unfinished.
            int secondsLeft = pd.TimeRequired - (int)(DateTime.Now - dt).TotalSeconds;
            BFinish = secondsLeft <= 0;
        }
        else
        {
            BFinish = false;
        }
        return BFinish;
    }
}
/// <summary>
/// 默认场景数据
/// </summary>
[SerializeField]
public class DefaultBuildingPosDataList
{
    /// <summary>
    /// Wrapper so that JsonUtility, which cannot read a bare top-level list, can load the default
    /// building list.
    /// </summary>
    public List<BuildingPosData> list = new List<BuildingPosData>();
}
/// <summary>
/// 默认路径数据
/// </summary>
[SerializeField]
public class DefaultRoadDataList
{
    /// <summary>
    /// Same wrapper for the default road list.
    /// </summary>
    public List<RoadData> list = new List<RoadData>();
}
