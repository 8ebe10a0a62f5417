/*
 * Loads every configuration table asset through ResourceMgr and starts the systems that need them
 * once all have arrived. Init issues sixteen loads at once. Each callback stores its table and
 * calls InitComplete, which does nothing until every field is set and then initializes
 * AudioManager, UIMgr and GuideManager in that order. Load order does not matter, but if any load
 * never calls back, none of these systems start. Other code reads tables through Instance;
 * GarbageData uses the level table, BuildingPosData the building table and GenerateProduceData the
 * product table.
 */
using PriroNex;
using UnityEngine;

public class ExcelDataManager
{
    private static ExcelDataManager instance;
    /// <summary>
    /// Created on first access, with every table field null until Init's loads complete.
    /// </summary>
    public static ExcelDataManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ExcelDataManager();
            }
            return instance;
        }
    }
    /// <summary>
    /// UI配置表
    /// </summary>
    public UIDataSerialize mUIDataSerialize;
    
    /// <summary>
    /// 提示配置表
    /// </summary>
    public TIPSlistSerialize mTIPSlistSerialize;
    /// <summary>
    /// 新手配置表
    /// </summary>
    public GuideDataSerialize mGuideDataSerialize;
    /// <summary>
    /// 垃圾堆列表配置表
    /// </summary>
    public GarbagecanlistSerialize mGarbagecanlistSerialize;
    /// <summary>
    /// 生产列表配置表
    /// </summary>
    public ProductlistSerialize mProductlistSerialize;
    /// <summary>
    /// 生产物配置表
    /// </summary>
    public ProductDataSerialize mProductDataSerialize;
    /// <summary>
    /// 垃圾堆配置表
    /// </summary>
    public GarbagecanDataSerialize mGarbagecanDataSerialize;
    /// <summary>
    /// 音乐
    /// </summary>
    public AudioDataSerialize mAudioDataSerialize;
    /// <summary>
    /// 购买建筑列表配置表
    /// </summary>
    public TownlistSerialize mTownlistSerialize;
    /// <summary>
    /// 建筑配置表
    /// </summary>
    public BuildingDataSerialize mBuildingDataSerialize;
    /// <summary>
    /// 等级配置表
    /// </summary>
    public LevelSerialize mLevelSerialize;
    /// <summary>
    /// 垃圾列表配置表
    /// </summary>
    public GarbagelistSerialize mGarbagelistSerialize;
    /// <summary>
    /// 资源库配置表
    /// </summary>
    public ResourcePathSerialize mResourcePathSerialize;
    /// <summary>
    /// 特效配置表
    /// </summary>
    public EffectResourcesSerialize mEffectResourcesSerialize;
    /// <summary>
    /// 常量配置表
    /// </summary>
    public ConstNumberSerialize mConstNumberSerialize;
    /// <summary>
    /// 每日收集配置表
    /// </summary>
    public EverydayTaskDataSerialize mEverydayTaskDataSerialize;
    /// <summary>
    /// 加载完几张表
    /// </summary>
    int count = 0;

    /// <summary>
    /// Starts all loads without waiting for any. Code that reads a table field before its callback
    /// has run gets null.
    /// </summary>
    public void Init()
    {
        ResourceMgr.Instance.Load("DataObject/TIPSlistSerialize",(TIPSlistSerialize serialize)=> {
            mTIPSlistSerialize = serialize;
            InitComplete();
        });
        ResourceMgr.Instance.Load("DataObject/GuideDataSerialize", (GuideDataSerialize serialize) =>
        {
            mGuideDataSerialize = serialize;
            InitComplete();
        });
        ResourceMgr.Instance.Load("DataObject/GarbagecanlistSerialize", (GarbagecanlistSerialize serialize) =>
        {
            mGarbagecanlistSerialize = serialize;
            InitComplete();
        });
        ResourceMgr.Instance.Load("DataObject/ProductlistSerialize", (ProductlistSerialize serialize) =>
        {
            mProductlistSerialize = serialize;
            InitComplete();
        });
        ResourceMgr.Instance.Load("DataObject/ProductDataSerialize", (ProductDataSerialize serialize) =>
        {
            mProductDataSerialize = serialize;
            InitComplete();
        });
        ResourceMgr.Instance.Load("DataObject/GarbagecanDataSerialize", (GarbagecanDataSerialize serialize) =>
        {
            mGarbagecanDataSerialize = serialize;
            InitComplete();
        });
        ResourceMgr.Instance.Load("DataObject/AudioDataSerialize", (AudioDataSerialize serialize) =>
        {
            mAudioDataSerialize = serialize;
            InitComplete();
        });
        ResourceMgr.Instance.Load("DataObject/TownlistSerialize", (TownlistSerialize serialize) =>
        {
            mTownlistSerialize = serialize;
            InitComplete();
        });
        ResourceMgr.Instance.Load("DataObject/BuildingDataSerialize", (BuildingDataSerialize serialize) =>
        {
            mBuildingDataSerialize = serialize;
            InitComplete();
        });
        ResourceMgr.Instance.Load("DataObject/LevelSerialize", (LevelSerialize serialize) =>
        {
            mLevelSerialize = serialize;
            InitComplete();
        });
        ResourceMgr.Instance.Load("DataObject/GarbagelistSerialize", (GarbagelistSerialize serialize) =>
        {
            mGarbagelistSerialize = serialize;
            InitComplete();
        });
        ResourceMgr.Instance.Load("DataObject/ResourcePathSerialize", (ResourcePathSerialize serialize) =>
        {
            mResourcePathSerialize = serialize;
            InitComplete();
        });
        ResourceMgr.Instance.Load("DataObject/UIDataSerialize", (UIDataSerialize serialize) =>
        {
            mUIDataSerialize = serialize;
            InitComplete();
        });
        ResourceMgr.Instance.Load("DataObject/EffectResourcesSerialize", (EffectResourcesSerialize serialize) =>
        {
            mEffectResourcesSerialize = serialize;
            InitComplete();
        });
        ResourceMgr.Instance.Load("DataObject/ConstNumberSerialize", (ConstNumberSerialize serialize) =>
        {
            mConstNumberSerialize = serialize;
            InitComplete();
        });
        ResourceMgr.Instance.Load("DataObject/EverydayTaskDataSerialize", (EverydayTaskDataSerialize serialize) =>
        {
            mEverydayTaskDataSerialize = serialize;
            InitComplete();
        });
    }

    private void InitComplete()
    {
        // Checks every field after each load instead of counting callbacks, so startup waits until
        // every table is present.
        if (mTIPSlistSerialize == null ||
            mGuideDataSerialize == null ||
            mGarbagecanlistSerialize == null ||
            mProductlistSerialize == null ||
            mProductDataSerialize == null ||
            mGarbagecanDataSerialize == null ||
            mAudioDataSerialize == null ||
            mTownlistSerialize == null ||
            mBuildingDataSerialize == null ||
            mLevelSerialize == null ||
            mGarbagelistSerialize == null ||
            mResourcePathSerialize == null ||
            mUIDataSerialize == null ||
            mEffectResourcesSerialize == null||
            mConstNumberSerialize == null||
            mEverydayTaskDataSerialize==null)
        {
            return;
        }
        // These run only here because AudioManager.Init reads the audio table and
        // GuideManager.InitData reads the guide table. AudioManager.Instance must already exist
        // from its Awake.
        AudioManager.Instance.Init();
        UIMgr.Instance.Init();
        GuideManager.Instance.InitData();
    }

}
