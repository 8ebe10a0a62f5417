/*
 * Drives the road-building screen. In add mode (curState 1), a left-button press on ground or road
 * snaps a start cell. Holding and dragging grows a straight pending line along whichever axis the
 * pointer first moves more than one cell on, and releasing shows confirm and cancel buttons near
 * the release point. In delete mode (curState 2), pressing and releasing on the same road marks it
 * through its Road component and shows the same buttons. Pending roads stay in AddRoadsDic and
 * RoadList, linked through lastRoad, until confirm hands them to RoadManager or cancel destroys
 * them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RoadPanel : BaseView
{
    public Button BtnColse;
    [SerializeField] private LayerMask _mask;//射线要碰撞的层级 
    [SerializeField] private Toggle ToggleAdd;
    [SerializeField] private Toggle ToggleDelete;
    [SerializeField] private Material BuildingMaterial;

    /// <summary>
    /// Parent of the confirm and cancel buttons; while it is active a result is waiting, and
    /// AddRoad refuses to start a new drag.
    /// </summary>
    [SerializeField] private Transform BtnTran;
    [SerializeField] private Button BtnConfig;
    [SerializeField] private Button BtnCancel;

    /// <summary>
    /// Every pending road object of the current edit, kept so cancel can destroy them; AddRoadsDic
    /// indexes the same roads by grid position so a revisited cell reuses its road instead of
    /// creating a second one.
    /// </summary>
    public List<GameObject> RoadList = new List<GameObject>();
    public Dictionary<Vector3, Road> AddRoadsDic = new Dictionary<Vector3, Road>();
    /// <summary>
    /// 1 means add mode and 2 delete mode; set by the toggles and checked by both Update handlers
    /// and by confirm and cancel.
    /// </summary>
    public int curState = 1;
    /// <summary>
    /// Most recently placed or revisited pending road; each new cell is linked both ways to it and
    /// then replaces it.
    /// </summary>
    private Road lastRoad;

    private int MaxDistance = 10;

    /// <summary>
    /// Accumulates frame time while the button is held; with interval 0.2 a drag is sampled about
    /// five times a second rather than every frame.
    /// </summary>
    private float timer;
    private float interval = 0.2f;
    /// <summary>
    /// Road collider hit on press in delete mode; a release only counts when it hits this same
    /// transform.
    /// </summary>
    private Transform deleteRoad;
    
    private RoadManager _manager;

    /// <summary>
    /// World point the button group is pinned to; defaultPos (999 on each axis) is the sentinel for
    /// no point, which UpdateBtnPos leaves unmoved.
    /// </summary>
    private Vector3 roadPos;
    public const int GuideStep = 20;
    /// <summary>
    /// Set in ShowUI to the building position plus (4, 0.3, 0); during the guide step it bounds
    /// where cells may be placed.
    /// </summary>
    private Vector3 guideTargetPos;
    private Vector3 defaultPos = Vector3.one * 999f;
    /// <summary>
    /// Snapped start cell of the current drag; every line walk begins from it.
    /// </summary>
    private Vector3 initRoadPos;
    private void Awake()
    {
        _manager = RoadManager.Instance;
        // Overrides the serialized value with every layer except Road, so drag sampling in AddRoad
        // passes through roads and reports the first non-road surface.
        _mask = ~LayerMask.GetMask("Road");
        ToggleAdd.onValueChanged.AddListener(OnValueChangeAdd);
        ToggleDelete.onValueChanged.AddListener(OnValueChangeDelete);

        BtnCancel.onClick.AddListener(OnClickBtnCancel);
        BtnConfig.onClick.AddListener(OnClickBtnConfig);
        // Close runs cancel first, so pending roads are destroyed or delete marks cancelled before
        // the panel closes.
        BtnColse.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
            OnClickBtnCancel();
            CloseUI();
        });
    }


    private void OnEnable()
    {
        // While enabled, each UpdateUIPos event re-pins the visible button group; OnDisable undoes
        // the listener, the building UI type and the camera height set here.
        EventManager.AddListener(EventType.UpdateUIPos, UpdateUIPos);
        BuildingsManager.Instance.SetBuildingUIType(BuildingUIType.CreateRoad);
        CameraController.Instance.SetYAxis(YAxisType.Middle);
    }


    private void OnDisable()
    {
        EventManager.RemoveListener(EventType.UpdateUIPos, UpdateUIPos);
        BuildingsManager.Instance.ResetBuildingUIType();     
        CameraController.Instance.SetYAxis(YAxisType.Far);

    }

    private void UpdateUIPos(object obj)
    {
        if (BtnTran.gameObject.activeSelf)
        {
            UpdateBtnPos();
        }
    }

    /// <summary>
    /// Switching either toggle off runs cancel with whatever curState holds at that moment,
    /// discarding that mode's pending work.
    /// </summary>
    private void OnValueChangeDelete(bool isOn)
    {
        if (isOn)
        {
            curState = 2;
        }
        else
        {
            OnClickBtnCancel();
        }
    }

    private void OnValueChangeAdd(bool isOn)
    {
        if (isOn)
        {
            curState = 1;
        }
        else
        {
            OnClickBtnCancel();
        }
    }

    public override void ShowUI(OpenUIMsgType msg, object param, Action enterAction)
    {
        base.ShowUI(msg, param, enterAction);
        // Each opening starts with the confirm/cancel buttons hidden.
        BtnTran.gameObject.SetActive(false);
        // In the guide step, param is expected to be the Building the road starts beside; RoadArea
        // and the hand marker are moved to guideTargetPos to show the allowed strip.
        if (GuideManager.Instance.EqualCurStep(GuideStep))
        {

            if (param is Building building)
            {
                GuideManager.Instance.ShowGuide(GuideStep);
                guideTargetPos = building.transform.position + new Vector3(4, 0.3f, 0);
                SceneMgr.Instance.RoadArea.position = guideTargetPos;
                GuideManager.Instance.ShowHand(SceneMgr.Instance.RoadArea,2);
            }
        }
        
    }

    void OnClickBtnConfig() {

        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        // Clearing roadPos and hiding the buttons lets the next press start a new edit.
        roadPos = defaultPos;
        BtnTran.gameObject.SetActive(false);
        if (curState == 1)
        {
            // ClearData only drops the panel's references and, unlike ResetRoads, destroys
            // nothing, so the handed-over roads remain in the scene.
            _manager.AddRoads(AddRoadsDic);
            ClearData();
            
            // Completing the guide step here shows the next guide.
            if (GuideManager.Instance.FinishCurStep(GuideStep))
            {
                GuideManager.Instance.ShowNextGuide(GuideStep);
                return;
            }
        }
        else
        {
            // In delete mode, roads marked through ClickDeleteRoad are committed through
            // RoadManager.
            _manager.ConfigDeleteList();
        }
    }

    void OnClickBtnCancel() {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        BtnTran.gameObject.SetActive(false);
        roadPos = defaultPos;
        if (curState == 1)
        {
            // Cancelling during the guide step hides the target marker and passes the step back to
            // GuideManager through SetGuideUpPlaying.
            if (GuideManager.Instance.EqualCurStep(GuideStep))
            {
                SceneMgr.Instance.RoadArea.gameObject.SetActive(false);
                GuideManager.Instance.SetGuideUpPlaying(GuideStep);
            }
            // Destroys every pending road object and empties the pending collections.
            ResetRoads();
        }
        else
        {
            _manager.CancelDeleteList();
        }
    }
    /// <summary>
    /// Both handlers run each frame; each returns at once unless curState matches its mode.
    /// </summary>
    void Update() {
        AddRoad();
        DeleteRoad();
    }
    void AddRoad()
    {
        if (curState != 1)
        {
            return;

        }
        if (Input.GetMouseButtonDown(0))
        {
            if (!Util.IsPointerOverGameObject(Input.mousePosition))
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out RaycastHit hitInfo, 1000f))
                {
                    // This press raycast has no mask, so a drag starts only when the first thing
                    // hit is Ground or Road; a press on a building does nothing.
                    if (hitInfo.collider.gameObject.layer == LayerMask.NameToLayer("Ground") || hitInfo.collider.gameObject.layer == LayerMask.NameToLayer("Road"))
                    {
                        // While the buttons are showing, the previous result must be confirmed or
                        // cancelled before a new drag begins.
                        if (!BtnTran.gameObject.activeSelf)
                        {
                            // CameraCannotMove both locks the camera and marks that a drag began
                            // here, which the held-button branch checks.
                            BuildingsManager.Instance.CameraCannotMove = true;
                            timer = 0;
                            roadPos = defaultPos;
                            initRoadPos = Util.ToIntV3(hitInfo.point);
                            // The axis stays None until the pointer moves more than one cell, so
                            // at first only the start cell is placed.
                            curBuildingRoadsType = BuildingRoadsType.None;
                            CreateRoadInLine(initRoadPos);
                        }

                    }

                }
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            BuildingsManager.Instance.CameraCannotMove = false;
            // Confirm/cancel is only offered when something is pending; if the release ray misses
            // Ground and Road, roadPos keeps the sentinel and the buttons keep their old position.
            if (!BtnTran.gameObject.activeSelf && AddRoadsDic.Count != 0)
            {
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hitInfo, 1000f))
                {
                    if (hitInfo.collider.gameObject.layer == LayerMask.NameToLayer("Ground") || hitInfo.collider.gameObject.layer == LayerMask.NameToLayer("Road"))
                    {
                        roadPos = hitInfo.point;
                    }

                }
                
                ShowBtn();
            }
        }

        if (Input.GetMouseButton(0))
        {
      
            if (!Util.IsPointerOverGameObject(Input.mousePosition))
            {
                if(!BtnTran.gameObject.activeSelf && BuildingsManager.Instance.CameraCannotMove)
                {
                    // Frames add their deltaTime until it reaches 0.2 s, then the next frame
                    // resets it and samples; at 60 fps that is roughly every 13th frame.
                    if (timer < interval)
                    {
                        timer+=Time.deltaTime;
                    }
                    else
                    {
                        timer = 0f;
                        // Because _mask skips Road colliders, the first thing under the pointer
                        // must be Ground; anything else, such as a building, broadcasts a message
                        // and drops this sample.
                        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hitInfo, 1000f, _mask))
                        {
                            if (hitInfo.collider.gameObject.layer != LayerMask.NameToLayer("Ground"))
                            {
                                EventManager.Broadcast(EventType.ShowTextContent, "道路不能建造在建筑物上");
                                return;
                            }

                            // Snaps to the nearest whole x and z at height 0; for example, hit
                            // (3.6, 0.1, -1.2) gives (4, 0, -1).
                            Vector3 gridPos = new Vector3(Mathf.RoundToInt(hitInfo.point.x), 0, Mathf.RoundToInt(hitInfo.point.z));
                            // Locks the axis once the cell is more than one step away on either
                            // axis. From start (0,0,0), (3,0,1) gives disX 3 > disZ 1, so
                            // Horizontal; a tie such as (2,0,2) gives Vertical. The choice holds
                            // until the next press.
                            if (curBuildingRoadsType == BuildingRoadsType.None)
                            {
                                float disX = Mathf.Abs(gridPos.x - initRoadPos.x);
                                float disZ = Mathf.Abs(gridPos.z - initRoadPos.z);
                                if (disX>1 ||disZ>1)
                                {
                                    if (disX > disZ)
                                    {
                                        curBuildingRoadsType = BuildingRoadsType.Horizontal;
                                    }
                                    else
                                    {
                                        
                                        curBuildingRoadsType = BuildingRoadsType.Vertical;
                                    }
                                }
                            }
                            if (curBuildingRoadsType != BuildingRoadsType.None)
                            {
                                CreateRoadsInLine(gridPos);
                            }
                        }
                    }
       
                }
              
            }
        }

    }

    /// <summary>
    /// Each sample re-walks the whole line from initRoadPos, not just the new end.
    /// </summary>
    private void CreateRoadsInLine(Vector3 pos)
    {
        CheckCreateRoadsLine(pos);
    }
    private void CreateRoadsInTurn(Vector3 pos) {
        Debug.Log("CheckTargetBObstruction befor CreateRoad:v3:" + pos.ToString() + " ");
        if (CheckTargetBObstruction(pos))
        {
            return;
        }
        
        Debug.Log("CheckTargetBObstruction true CreateRoad:v3:" + pos.ToString() + " ");

        CreateRoad(pos);
    }
    
    /// <summary>
    /// Releases the camera, shows the buttons and pins them to roadPos.
    /// </summary>
    void ShowBtn()
    {
        BuildingsManager.Instance.CameraCannotMove = false;
        BtnTran.gameObject.SetActive(true);
        UpdateBtnPos();
    }

    void UpdateBtnPos()
    {
        // The sentinel check leaves the buttons where they were when no world point was recorded.
        if (roadPos != defaultPos)
        {
            BtnTran.transform.position = Util.WorldPostion2UI(roadPos);
        }
    }
    void DeleteRoad()
    {
        if (curState != 2)
        {
            return;
        }
        // A press records the road collider under the pointer; only the Road layer is tested, so
        // other objects in front do not block it.
        if (Input.GetMouseButtonDown(0))
        {
            if (!Util.IsPointerOverGameObject(Input.mousePosition))
            {
                deleteRoad = null;
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hitInfo, 1000f,LayerMask.GetMask("Road")))
                {
                    deleteRoad = hitInfo.collider.transform;
                 }
            }


        }
        // A release on the same collider counts as a click; pressing on one road and releasing
        // elsewhere marks nothing.
        if (Input.GetMouseButtonUp(0))
        {
            if (!Util.IsPointerOverGameObject(Input.mousePosition))
            {
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hitInfo, 1000f, LayerMask.GetMask("Road")))
                {
                    if (hitInfo.collider.transform == deleteRoad)
                    {
                        // RoadManager's delete list is cancelled before ClickDeleteRoad marks the
                        // newly clicked road.
                        _manager.CancelDeleteList();
                        roadPos = hitInfo.point;
                        // The collider sits on a child object, so the Road component is taken from
                        // its parent.
                        hitInfo.collider.transform.parent.GetComponent<Road>().ClickDeleteRoad();
                        ShowBtn();
                    }
                }
                // A release over UI skips this reset; the next press away from UI overwrites
                // deleteRoad anyway.
                deleteRoad = null;
            }
        }
    }

    bool CheckTargetBObstruction(Vector3 targetPos) {
        if (lastRoad!=null)
        {
            int x = (int)(targetPos.x - lastRoad.roadData.pos.x);
            int z = (int)(targetPos.z - lastRoad.roadData.pos.z);
            if (x == 0 && z == 0)
            {
             
                return true;

            }
            if (Mathf.Abs(x) > MaxDistance || Mathf.Abs(z) > MaxDistance)
            {
                return true;
            }
            if (CheckCreatRoadsCanTurn(targetPos,x,z))
            {
                return true;
            }
        }

        return false;

    }
    /// <summary>
    /// Walks one cell at a time from initRoadPos toward targetPos along the locked axis, creating
    /// or reusing each cell, and stops at the first step CheckBObstruction reports as blocked. It
    /// then destroys every pending road not on this walk. For example, dragging from x 0 to 5 gives
    /// cells 0 to 5, and moving back to x 3 on the next sample removes cells 4 and 5.
    /// </summary>
    private void CheckCreateRoadsLine(Vector3 targetPos)
    {
        Vector3 targetV3 = Vector3.zero;
        Vector3 originV3 = Vector3.zero;
        // Cells kept by this sample; the start cell is listed even though the loops only place
        // cells from one step out.
        List<Vector3> curList = new List<Vector3>();
        curList.Add(initRoadPos);
        if (curBuildingRoadsType == BuildingRoadsType.Horizontal)
        {
            // Signed step count, truncated toward zero; its sign picks the direction of targetV3
            // and its size sets the number of steps.
            int index=(int)(targetPos.x - initRoadPos.x);
            for (int i = 0; i < Mathf.Abs(index); i++)
            {
                originV3 = initRoadPos + new Vector3(i, 0, 0);
                if (index > 0)
                {
                    targetV3 = initRoadPos + new Vector3((i+1), 0, 0);

                }
                else
                {
                    targetV3 = initRoadPos - new Vector3((i+1), 0, 0);
                }

                if (CheckBObstruction(targetV3,originV3))
                {
                    break;
                }
                CreateRoadInLine(targetV3);
                curList.Add(targetV3);
            }
        }
        else
        {
            int index = (int)(targetPos.z - initRoadPos.z);
            for (int i = 0; i < Mathf.Abs(index); i++)
            {
                originV3 = initRoadPos + new Vector3(0, 0, i);
                if (index > 0)
                {
                    targetV3 = initRoadPos + new Vector3(0,0, (i + 1));

                }
                else
                {
                    targetV3 = initRoadPos - new Vector3(0,0, (i + 1));
                }

                if (CheckBObstruction(targetV3, originV3))
                {
                    break;
                }
                CreateRoadInLine(targetV3);
                curList.Add(targetV3);
            }
        }

        // Keys are copied first because removing from AddRoadsDic while enumerating its Keys would
        // throw.
        List<Vector3> keys = new List<Vector3>();
        keys.AddRange(AddRoadsDic.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            if (curList.FindIndex(x =>x==keys[i]) == -1)
            {
                Road road = AddRoadsDic[keys[i]];
                // Before a cut-off road is destroyed, each of its neighbours that is still pending
                // is told through SubRoad to drop that position.
                for (int j = 0; j < road.roadData.nearRoads.Count; j++)
                {
                    if (AddRoadsDic.ContainsKey(road.roadData.nearRoads[j])) {
                        AddRoadsDic[road.roadData.nearRoads[j]].SubRoad(road.roadData.pos);
                    }
                }
                RoadList.Remove(road.gameObject);
                AddRoadsDic.Remove(keys[i]);
                Destroy(road.gameObject);
            }
        }
    }

    /// <summary>
    /// Places or revisits one pending cell and links it both ways with lastRoad, which then becomes
    /// this cell.
    /// </summary>
    private void CreateRoadInLine(Vector3 pos)
    {
        // During the guide step, only cells whose whole-number x equals guideTargetPos.x and whose
        // z lies within three of it are placed. With guideTargetPos (10, 0.3, 5), x must be 10 and
        // z from 2 to 8; other cells are skipped silently.
        if (GuideManager.Instance.EqualCurStep(GuideStep))
        {
            Vector3 intPos = Util.ToIntV3(pos);
            if (intPos.x != guideTargetPos.x || intPos.z < guideTargetPos.z - 3 || intPos.z > guideTargetPos.z + 3)
            {
                return;
            }

            EventManager.Broadcast(EventType.ResetTalkPanel, null);
        }
        Debug.Log("CreateRoad:V3:" + pos.ToString());

        if (AddRoadsDic.ContainsKey(pos))
        {
            if (lastRoad != null)
            {
                lastRoad.AddRoad(AddRoadsDic[pos]);
                AddRoadsDic[pos].AddRoad(lastRoad);
            }
            lastRoad = AddRoadsDic[pos];
            Debug.Log("CreateRoad:ContainsKey:");

        }
        else
        {
            // New cells come from SceneMgr, take BuildingMaterial and are registered in both
            // RoadList and AddRoadsDic, so cancel can destroy them and later samples can find
            // them.
            Road road = SceneMgr.Instance.CreateRoad(pos);
            road.Init(pos, BuildingMaterial);
            if (lastRoad != null)
            {
                lastRoad.AddRoad(road);
                road.AddRoad(lastRoad);
            }
            lastRoad = road;
            RoadList.Add(road.gameObject);
            AddRoadsDic.Add(pos, road);
        }
    }


    bool CheckCreatRoadsCanTurn(Vector3 targetPos,int x,int z) {

        Vector3 corner = lastRoad.roadData.pos + new Vector3(x, 0, 0);

        if (CheckBObstruction(corner, lastRoad.roadData.pos))
        {
            Debug.Log("X 轴检测失败");


            corner = lastRoad.roadData.pos + new Vector3(0, 0, z);
            if (CheckBObstruction(corner, lastRoad.roadData.pos))
            {
                Debug.Log("Z 轴检测失败");

                return true;
            }

            if (CheckBObstruction(targetPos, corner))
            {

                Debug.Log("X 轴检测失败");
                return true;

            }
            Debug.Log("Z X轴检测成功");
            Debug.Log($"CheckTargetBObstruction:lastV3:{lastRoad.roadData.pos};targetV3:{targetPos} z:{z};x:{x}~~~~");
            for (int i = 1; i <= Mathf.Abs(z); i++)
            {
                Vector3 pos = lastRoad.roadData.pos + Vector3.forward * (z > 0 ? 1 : -1);
                CreateRoad(pos);
            }
            Debug.Log($"CheckTargetBObstruction:lastV3:{lastRoad.roadData.pos};targetV3:{targetPos} z:{z};x:{x}!!");

            for (int i = 1; i < Mathf.Abs(x); i++)
            {
                Vector3 pos = corner + Vector3.right * i * (x > 0 ? 1 : -1);
                Debug.Log("222 orign CreateRoad:V3:" + pos.ToString());

                CreateRoad(pos);
            }
            Debug.Log("CheckTargetBObstruction:end");
          
        }
        else {


            if (CheckBObstruction(targetPos, corner))
            {
                Debug.LogError("Z 轴检测失败");
                
                return true;
            }
            Debug.Log("X Z轴检测成功");
            Debug.Log($"CheckTargetBObstruction:lastV3:{lastRoad.roadData.pos};targetV3:{targetPos} z:{z};x:{x}~~~~");
            for (int i = 1; i <= Mathf.Abs(x); i++)
            {
                Vector3 pos = lastRoad.roadData.pos + Vector3.right * (x > 0 ? 1 : -1);
                Debug.Log("111 CreateRoad:V3:" + pos.ToString());
                CreateRoad(pos);
            }
            Debug.Log($"CheckTargetBObstruction:lastV3:{lastRoad.roadData.pos};targetV3:{targetPos} z:{z};x:{x}!!");
            for (int i = 1; i < Mathf.Abs(z); i++)
            {
                Vector3 pos = corner + Vector3.forward * i * (z > 0 ? 1 : -1);
                Debug.Log("222 CreateRoad:V3:" + pos.ToString());

                CreateRoad(pos);
            }
            Debug.Log("CheckTargetBObstruction:end");
        }

        return false;
    }

    /// <summary>
    /// Casts from origin, lifted 0.2 up, toward targetPos for exactly their distance, ignoring the
    /// Road layer; any hit, such as a building between two adjacent cells one unit apart, counts as
    /// blocked.
    /// </summary>
    bool CheckBObstruction(Vector3 targetPos,Vector3 origin)
    {

        float dis = Vector3.Distance(origin, targetPos);
        var hits = Physics.RaycastAll(new Ray(origin+Vector3.up*0.2f, targetPos-origin), dis, ~LayerMask.GetMask("Road"));
        //可能会拿到 多个对象 
        if (hits.Length != 0)
        {
           
            return true;
        }
        return false;
    }
    void CreateRoad(Vector3 pos)
    {
        if (GuideManager.Instance.EqualCurStep(GuideStep))
        {
            Vector3 intPos = Util.ToIntV3(pos);
            if (intPos.x != guideTargetPos.x || intPos.z < guideTargetPos.z - 3 || intPos.z > guideTargetPos.z + 3)
            {
                return;
            }

            EventManager.Broadcast(EventType.ResetTalkPanel, null);
        }
        Debug.Log("CreateRoad:V3:"+pos.ToString());

        if (AddRoadsDic.ContainsKey(pos)) {
            if (lastRoad != null)
            {
                lastRoad.AddRoad(AddRoadsDic[pos]);
                AddRoadsDic[pos].AddRoad(lastRoad);
            }
            lastRoad = AddRoadsDic[pos];
            Debug.Log("CreateRoad:ContainsKey:");
                 
        }
        else {
            Road road = SceneMgr.Instance.CreateRoad(pos);
            road.Init(pos,BuildingMaterial);
            if (lastRoad != null) {
                lastRoad.AddRoad(road);
                road.AddRoad(lastRoad);
            }
            lastRoad = road;
            RoadList.Add(road.gameObject);
            AddRoadsDic.Add(pos, road);
        }
    }

    void ResetRoads()
    {
        for (int i = 0; i < RoadList.Count; i++)
        {
            Destroy(RoadList[i]);
        }
        ClearData();
    }

    void ClearData()
    {
        // Resetting lastRoad keeps the first cell of the next edit from linking to a road of this
        // one.
        lastRoad = null;
        RoadList.Clear();
        AddRoadsDic.Clear();
    }

    public override void CloseUI()
    {
        base.CloseUI();
        // Releases the camera lock, which a press in add mode may have left set.
        BuildingsManager.Instance.CameraCannotMove = false;
    }
    /// <summary>
    /// Drag axis for the current press: None until AddRoad locks it, then Horizontal or Vertical
    /// for CheckCreateRoadsLine.
    /// </summary>
    BuildingRoadsType curBuildingRoadsType;
}
