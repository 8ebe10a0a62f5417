/*
 * Sets up the game scene from saved data held by GameManager: roads, buildings and garbage dumps,
 * plus the visibility of scene areas during the guide and as the camera height changes. Init
 * resets three readiness flags and starts each part. CheckInitComplete runs after each part
 * reports in, and only the call that finds all three flags true broadcasts SceneInitComplete and
 * starts the main UI guide. Buildings load through ResourceMgr callbacks and are counted as they
 * arrive, while roads are built in one pass.
 */
using System;
using System.Collections.Generic;
using PriroNex;
using UnityEngine;
using Object = UnityEngine.Object;

public class SceneMgr : MonoBehaviour
{
    public static SceneMgr Instance;

    public Transform BuildingParent;
    public Transform GarbageDumpsParent;
    public GameObject BuildingArea;
    public Transform RoadArea;
    
    public List<GameObject> DumpPrefabList = new List<GameObject>();

    private GarbageData mData;
    
    private Transform RoadParent = null;
    private Action UpdateCountDown = null;

    private bool isInitBuildings;
    public bool IsInitDump = false;
    private bool isInitRoad;
    private int buildingsCount;

    private GarbageDumpManager mGarbageDumpManager;

    /// <summary>
    /// Both guide areas start hidden and are shown only when the matching guide step arrives. The
    /// road parent is reused if a "RoadPrefab" object already exists in the scene, otherwise it is
    /// created.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        
        BuildingArea.SetActive(false);
        RoadArea.gameObject.SetActive(false);
        mData = GameManager.Instance.MData;

        if (RoadParent == null)
        {
            var go = GameObject.Find("RoadPrefab");
            if (go == null)
            {
                go = new GameObject("RoadPrefab");
            }

            RoadParent = go.transform;
        }
        
        EventManager.AddListener(EventType.Guide, Guide);
        EventManager.AddListener(EventType.AddGuideStep, AddGuideStep);
    }

    private void OnEnable()
    {
        EventManager.AddListener(EventType.CameraYAxisTypeChange, CameraYAxisTypeChange);
    }

    private void OnDisable()
    {
        EventManager.RemoveListener(EventType.CameraYAxisTypeChange, CameraYAxisTypeChange);
    }

    /// <summary>
    /// Dumps are hidden only at the Middle height and shown at Near and Far. Any other YAxisType
    /// value throws, but a payload that is not a YAxisType is ignored.
    /// </summary>
    private void CameraYAxisTypeChange(object obj)
    {
        if (obj is YAxisType yAxisType)
        {
            switch (yAxisType)
            {
                case YAxisType.Near:
                    GarbageDumpsParent.gameObject.SetActive(true);
                    break;
                case YAxisType.Middle:
                    GarbageDumpsParent.gameObject.SetActive(false);
                    break;
                case YAxisType.Far:
                    GarbageDumpsParent.gameObject.SetActive(true);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// When the step equals BuildingIcon.GuideStep_Guide, both the building area and the road area
    /// are hidden again.
    /// </summary>
    private void AddGuideStep(object obj)
    {
        if (obj is int guideStep)
        {
            if (guideStep == BuildingIcon.GuideStep_Guide)
            {
                BuildingArea.SetActive(false);
            }

            if (guideStep == BuildingIcon.GuideStep_Guide)
            {
                RoadArea.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The BtnFactory step reveals the building area and moves the camera to it. The RoadPanel step
    /// reveals the road area.
    /// </summary>
    private void Guide(object obj)
    {
        if (obj is int guideStep)
        {
            if (guideStep == BtnFactory.GuideStep)
            {
                BuildingArea.SetActive(true);
                CameraController.Instance.SetTargetPos(BuildingArea.transform.position, null);
            }
            else if (guideStep == RoadPanel.GuideStep)
            {
                RoadArea.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The flags are cleared first so that no part can report completion early. This class only
    /// ever resets IsInitDump and never sets it true, so completion depends on other code setting
    /// it before the dump callback runs.
    /// </summary>
    public void Init()
    {
        isInitBuildings = false;
        IsInitDump = false;
        isInitRoad = false;

        CameraController.Instance.SetYAxis(YAxisType.Near, null);
        InitBuildings();
        InitRoads();
        
        GarbageDumpManager.Instance.InitDumps(CheckInitComplete);
    }

    private void CheckInitComplete()
    {
        if (isInitBuildings && IsInitDump && isInitRoad)
        {
            EventManager.Broadcast(EventType.SceneInitComplete, null);
            
            GuideManager.Instance.MainUIGuide();
        }
    }

    /// <summary>
    /// Each road is keyed by its saved position. Dictionary.Add throws if two saved roads share a
    /// position.
    /// </summary>
    private void InitRoads()
    {
        Dictionary<Vector3, Road> roadsDic = new Dictionary<Vector3, Road>();
        Road road = null;
        RoadData roadData = null;
        for (int i = 0; i < mData.RoadDatas.Count; i++)
        {
            roadData = mData.RoadDatas[i];
            road = CreateRoad(roadData.pos);
            road.Init(roadData);
            roadsDic.Add(roadData.pos, road);
        }

        RoadManager.Instance.RoadsDic = roadsDic;
        isInitRoad = true;
        MoveRoadManager.Instance.Init();
        
        CheckInitComplete();
    }

    /// <summary>
    /// The name embeds the position, for example "road:(1.0, 0.0, 2.0)".
    /// </summary>
    public Road CreateRoad(Vector3 pos)
    {
        GameObject go = new GameObject();
        go.transform.SetParent(RoadParent);
        go.transform.localScale = Vector3.one;
        go.transform.position = pos;
        go.name = "road:" + pos;
        return go.AddComponent<Road>();
    }

    /// <summary>
    /// With no saved positions, the flag is set at once without calling CheckInitComplete.
    /// InitRoads runs next and makes that check.
    /// </summary>
    private void InitBuildings()
    {
        List<BuildingPosData> posDatas = mData.BuildingPosDatas;
        BuildingsManager.Instance.Buildings.Clear();
        buildingsCount = 0;
        if (posDatas == null || posDatas.Count == 0)
        {
            isInitBuildings = true;
            BuildingsManager.Instance.Init();
            return;
        }
        
        for (int i = 0; i < posDatas.Count; i++)
        {
            // Each load callback adds its building and counts it. Only the callback that brings
            // the count to the list length, such as the third of three, marks buildings ready. A
            // building skipped by InstantiateBuilding never calls back, so the count never reaches
            // the total.
            InstantiateBuilding(posDatas[i], (building) =>
            {
                BuildingsManager.Instance.Buildings.Add(building);
                buildingsCount++;

                if (buildingsCount == mData.BuildingPosDatas.Count)
                {
                    isInitBuildings = true;
                    GameOne.Instance.Init();
                    
                    CheckInitComplete();
                }
            });
        }

        BuildingsManager.Instance.Init();
    }

    /// <summary>
    /// Builds the BuildingPosData at level 0.
    /// </summary>
    public void InstantiateBuilding(int buildingId, Action<Building> action)
    {
        BuildingPosData data = new BuildingPosData(buildingId, 0);
        InstantiateBuilding(data, action);
    }

    /// <summary>
    /// The level indexes ResourceID. With three resource IDs, levels 0 to 2 load and level 3 is
    /// logged and skipped without invoking the action. The building is parented and initialised
    /// inside the load callback.
    /// </summary>
    public void InstantiateBuilding(BuildingPosData data, Action<Building> action = null)
    {
        var buildingData = ExcelDataManager.Instance.mBuildingDataSerialize.GetBuildingDataData(data.buildingId);
        if (buildingData.ResourceID.Count <= data.level)
        {
            Debug.LogError("data:" + data.buildingId);
            return;
        }

        ResourceMgr.Instance.Load<Object>(buildingData.ResourceID[data.level], o =>
        {
            GameObject go = Instantiate(o) as GameObject;
            Building building = go.AddComponent<Building>();
            building.Init(data);
            go.transform.parent = BuildingParent;
            
            action?.Invoke(building);
        });
    }
}
