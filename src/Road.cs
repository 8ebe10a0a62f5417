/*
 * Represents one placed road tile. It keeps its grid position and neighbour list in roadData,
 * works out its shape from the neighbours and loads a rotated model for that shape as a child.
 * Adding or removing a neighbour reruns the classification, and assigning CurRoadType reloads the
 * model only when the type actually changes. A separate state (Building, Normal, Delete) sets the
 * look: a placement material, the model's own material, or a translucent box. ClickDeleteRoad
 * spreads a delete mark along a straight stretch by raycasting to neighbours and registers each
 * tile and end link with RoadManager, which later applies or cancels the batch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Road : MonoBehaviour
{
    /// <summary>
    /// Position, neighbour positions and type of this tile; RoadManager adds this data to
    /// GameManager's saved data and removes it from there.
    /// </summary>
    public RoadData roadData;

    /// <summary>
    /// The currently loaded model, a child of this object; it is destroyed and replaced whenever
    /// the type changes.
    /// </summary>
    GameObject RoadGO;
    MeshRenderer _meshRenderer;
    Material _BuildingMaterial;
    /// <summary>
    /// Material of the first model loaded, used to restore the normal look after placement or
    /// delete marking.
    /// </summary>
    Material _defaultMaterial;
    /// <summary>
    /// The setter reloads the model only on a real change, so assigning the same type again does
    /// nothing.
    /// </summary>
    public RoadType CurRoadType { get{ return roadData.roadType; } set{
        if(roadData.roadType != value)
        {
            roadData.roadType = value;
            UpdateRoad();
        }
    }}

    RoadState _roadState;

    /// <summary>
    /// Sets up a tile that is being placed. It starts as Horizontal with no neighbours, is lifted
    /// 0.01 and shows the building material until SetDefaultState confirms it.
    /// </summary>
    public void Init(Vector3 pos,Material buildinMaterial){
        RoadData roadData = new RoadData();
        roadData.pos = pos;
        this.roadData = roadData;
        _BuildingMaterial = buildinMaterial;
        CurRoadType = RoadType.Horizontal;
        transform.position = new Vector3(transform.position.x,transform.position.y + 0.01f,transform.position.z);
        SetRoadState(RoadState.Building);
    }

    public void Init(RoadData roadData){
        this.roadData = roadData;
        // UpdateRoad is called directly because the type comes with the data, so the CurRoadType
        // setter would see no change and would load nothing.
        UpdateRoad();
    }

    /// <summary>
    /// Returns true when the tile is already in the requested state and nothing is done.
    /// ClickDeleteRoad relies on this to stop at a tile it has already marked.
    /// </summary>
    bool SetRoadState(RoadState roadState){
        if(roadState == _roadState){
            return true;
        }
        _roadState = roadState;
        UpdateRoadState();
        return false;
    }

    public void SetDefaultState(){
        // Only a tile still in Building state (lifted by Init) or marked for deletion (lifted by
        // ClickDeleteRoad) is raised, so only then is the 0.01 taken off again.
        if(_roadState == RoadState.Building || _roadState == RoadState.Delete){
            transform.position = new Vector3(transform.position.x,transform.position.y - 0.01f,transform.position.z);
        }
        SetRoadState(RoadState.Normal);
    }

    BuildingBox mBox;
    void UpdateRoadState(){
        // Hides any delete box and resets to the default material first, so each state starts from
        // the plain look.
        if(mBox){
            mBox.gameObject.SetActive(false);
        }
        _meshRenderer.sharedMaterial = _defaultMaterial;
        switch (_roadState)
        {
            case RoadState.Normal:
            _meshRenderer.sharedMaterial = _defaultMaterial;
            break;
            case RoadState.Building:
            _meshRenderer.sharedMaterial = _BuildingMaterial;
            break;
            case RoadState.Delete:
            // The box is created once through a callback, placed at this tile's origin with scale
            // 1 and a colour with alpha 0.2. Later Delete states just show it again.
            if(mBox == null){
                Util.CreateBox((go)=>{
                    go.transform.SetParent(transform);
                    go.transform.localPosition = Vector3.zero; 
                    mBox = go.GetComponent<BuildingBox>();
                    mBox.SetScale(1);
                    mBox.SetColor(new Color(0,1,1,0.2f));                    
                    mBox.gameObject.SetActive(true);
                });
            }else{
                mBox.gameObject.SetActive(true);
            }
            break;
        }
    }

    public void AddRoads(List<Vector3> list){
        for(int i = 0 ;i < list.Count;i ++){
            AddRoad(list[i]);
        }
    }

    public void AddRoad(Road road)
    {
        AddRoad(road.roadData.pos);
    }

    public void AddRoad(Vector3 pos){
        // Only direct grid neighbours are kept: (2,0,0) seen from (0,0,0) is at distance 2 and the
        // diagonal (1,0,1) at squared distance 2, so both are ignored.
        if(Mathf.RoundToInt((pos - roadData.pos).sqrMagnitude) != 1){
            return;
        }
        // A neighbour already in the list is ignored, so adding the same one twice changes neither
        // the count nor the type.
        for(int i = 0 ;i < roadData.nearRoads.Count;i ++){
            if(roadData.nearRoads[i] == pos){
                return;
            }
        }
        if(pos == roadData.pos){
            Debug.Log("add same pos");
            return;
        }
        roadData.nearRoads.Add(pos);
        UpdateRoadType();
    }
    
    void UpdateRoadType(){
        // With no neighbours nothing is assigned, and the current type and model stay.
        switch (roadData.nearRoads.Count)
        {
            case 1:
            if(roadData.nearRoads[0].x == roadData.pos.x){
                CurRoadType = RoadType.Vertical;
            }else{
                CurRoadType = RoadType.Horizontal;
            }
            break;
            case 2:
            Cal2Road();
            break;
            case 3:
            Cal3Road();
            break;
            case 4:
            CurRoadType = RoadType.Cross;
            break;
        }
    }

    void Cal2Road(){
        // Uses the same decision tree as EditorRoad.Cal2Road, but assigns through CurRoadType so
        // the model is reloaded when the shape changes.
        if(roadData.nearRoads[0].x == roadData.pos.x){
            if( roadData.nearRoads[1].x == roadData.pos.x){
                CurRoadType = RoadType.Vertical;
            }else{
                if(roadData.nearRoads[0].z > roadData.pos.z){
                    if(roadData.nearRoads[1].x > roadData.pos.x){
                        CurRoadType = RoadType.LeftUp;
                    }else{
                        CurRoadType = RoadType.RightUp;
                    }
                }else{
                    if(roadData.nearRoads[1].x > roadData.pos.x){
                        CurRoadType = RoadType.UpRight;
                    }else{
                        CurRoadType = RoadType.UpLeft;
                    }
                }
            }
        }else{
            if( roadData.nearRoads[1].z == roadData.pos.z){
                CurRoadType = RoadType.Horizontal;
            }else{
                if(roadData.nearRoads[0].x < roadData.pos.x){
                    if(roadData.nearRoads[1].z < roadData.pos.z){
                        CurRoadType = RoadType.UpLeft;                        
                    }else{
                        CurRoadType = RoadType.RightUp;                        
                    }
                }else{
                    if(roadData.nearRoads[1].z < roadData.pos.z){
                        CurRoadType = RoadType.UpRight;
                    }else{
                        CurRoadType = RoadType.LeftUp;
                    }
                }
            }
        }
    }

    void Cal3Road(){
        // The pair sharing an x gives the through-line and the third neighbour picks the T. With
        // neighbours (0,0,1), (-1,0,0), (0,0,-1), the first and third share x 0, and 0 > -1 gives
        // TCrossUp.
        if(roadData.nearRoads[0].x == roadData.nearRoads[1].x){
            if(roadData.nearRoads[0].x > roadData.nearRoads[2].x){
                CurRoadType = RoadType.TCrossUp;
            }else{
                CurRoadType = RoadType.TCrossDown;
            }
        }else if(roadData.nearRoads[0].x == roadData.nearRoads[2].x){
            if(roadData.nearRoads[0].x > roadData.nearRoads[1].x){
                CurRoadType = RoadType.TCrossUp;
            }else{
                CurRoadType = RoadType.TCrossDown;
            }
        }else if(roadData.nearRoads[2].x == roadData.nearRoads[1].x){
            if(roadData.nearRoads[0].x < roadData.nearRoads[2].x){
                CurRoadType = RoadType.TCrossUp;
            }else{
                CurRoadType = RoadType.TCrossDown;
            }
        }else if(roadData.nearRoads[0].z == roadData.nearRoads[1].z){
            if(roadData.nearRoads[0].z > roadData.nearRoads[2].z){
                CurRoadType = RoadType.TCrossLeft;
            }else{
                CurRoadType = RoadType.TCrossRight;
            }
        }else if(roadData.nearRoads[0].z == roadData.nearRoads[2].z){
            if(roadData.nearRoads[0].z > roadData.nearRoads[1].z){
                CurRoadType = RoadType.TCrossLeft;
            }else{
                CurRoadType = RoadType.TCrossRight;
            }
        }else if(roadData.nearRoads[2].z == roadData.nearRoads[1].z){
            if(roadData.nearRoads[0].z > roadData.nearRoads[2].z){
                CurRoadType = RoadType.TCrossRight;
            }else{
                CurRoadType = RoadType.TCrossLeft;
            }
        }
    }

    /// <summary>
    /// Removes the first neighbour at that position and reclassifies; a position not in the list
    /// leaves the tile unchanged. Dropping to one neighbour makes a straight line, and dropping to
    /// none keeps the last type.
    /// </summary>
    public void SubRoad(Vector3 pos){
        for(int i = 0 ;i < roadData.nearRoads.Count;i ++){
            if(roadData.nearRoads[i] == pos){
                roadData.nearRoads.RemoveAt(i);
                UpdateRoadType();
                return;
            }
        }
    }

    void UpdateRoad(){
        if(RoadGO != null)
            GameObject.Destroy(RoadGO);
        // Every model is laid with -90 about x, and the y angle turns the shared straight, corner
        // or T model to the required direction.
        Vector3 euler = Vector3.one;
        string roadName = "";
        switch (CurRoadType)
        {
            case RoadType.Horizontal:
            roadName = "Prefabs/Road/zhixiandao";
            euler = new Vector3(-90,0,0);
            break;
            case RoadType.Vertical:
            roadName = "Prefabs/Road/zhixiandao";
            euler = new Vector3(-90,90,0);
            break;
            case RoadType.LeftUp:
            roadName = "Prefabs/Road/zhuanwan";
            euler = new Vector3(-90,0,0);
            break;
            case RoadType.UpRight:
            roadName = "Prefabs/Road/zhuanwan";
            euler = new Vector3(-90,90,0);
            break;
            case RoadType.UpLeft:
            roadName = "Prefabs/Road/zhuanwan";
            euler = new Vector3(-90,180,0);
            break;
            case RoadType.RightUp:
            roadName = "Prefabs/Road/zhuanwan";
            euler = new Vector3(-90,270,0);
            break;
            case RoadType.Cross:
            roadName = "Prefabs/Road/shizilu";
            euler = new Vector3(-90,0,0);
            break;
            case RoadType.TCrossLeft:
            roadName = "Prefabs/Road/tzilu";
            euler = new Vector3(-90,180,0);
            break;
            case RoadType.TCrossUp:
            roadName = "Prefabs/Road/tzilu";
            euler = new Vector3(-90,270,0);
            break;
            case RoadType.TCrossRight:
            roadName = "Prefabs/Road/tzilu";
            euler = new Vector3(-90,0,0);
            break;
            case RoadType.TCrossDown:
            roadName = "Prefabs/Road/tzilu";
            euler = new Vector3(-90,90,0);
            break;
        }
        // A type with no entry above leaves the tile without a model, because the old one has
        // already been destroyed.
        if(string.IsNullOrEmpty(roadName)){
            return;
        }
        ResourceMgr.Instance.Load<UnityEngine.Object>(roadName,(o)=>
        {
            // The loaded asset is instantiated as a child at the tile's origin with the chosen
            // rotation. Its renderer becomes the one the state methods recolour.
            RoadGO = GameObject.Instantiate(o) as GameObject;
            RoadGO.transform.SetParent(transform);
            RoadGO.transform.localPosition = Vector3.zero;
            RoadGO.transform.localEulerAngles = euler;
            _meshRenderer =  RoadGO.GetComponent<MeshRenderer>();
            // Only the first model's material is kept as the default, so later loads cannot
            // overwrite it with the building material.
            if(_defaultMaterial == null){
                _defaultMaterial = _meshRenderer.sharedMaterial;
            }
            // A tile still being placed keeps the building look even after its model is swapped.
            if(_roadState == RoadState.Building){
                _meshRenderer.sharedMaterial = _BuildingMaterial;
            }
        });
    }

    public bool CheckRoadCanDelete()
    {
        // Returns true for every type other than a straight line, which are the tiles where a
        // delete stretch stops.
        if(CurRoadType == RoadType.Horizontal || CurRoadType == RoadType.Vertical)
        {
            return false;
        }
        return true;
    }

    public void DeleteRoad(){
    }

    public void ClickDeleteRoad(Road road = null){
        // 是否是是十字路口
        if(CheckRoadCanDelete()){
            if(road != null)
            RoadManager.Instance.SubRoad(road.roadData.pos,this);
            return;
        }

        // 不是十字路口才能递归处理
        if(SetRoadState(RoadState.Delete)){
            return;
        }
        RoadManager.Instance.AddDeleteRoad(this);
        transform.position = new Vector3(transform.position.x,transform.position.y + 0.01f,transform.position.z);
        // A Horizontal tile continues along x and any other straight tile along z, so the stretch
        // is followed both ways along its own line.
        Vector3 dir = Vector3.zero;
        if(roadData.roadType == RoadType.Horizontal){
            dir = Vector3.right;
        }else{
            dir = Vector3.forward;
        }
        RaycastHit hit;
        LayerMask layerMaskRoad = LayerMask.GetMask("Road");
        // Rays of length 1 on the Road layer find the next tile. The hit collider belongs to that
        // tile's model child, so the Road is taken from its parent.
        if (Physics.Raycast(new Ray(transform.position, dir), out hit,1,layerMaskRoad)) {
            hit.collider.transform.parent.GetComponent<Road>().ClickDeleteRoad(this);
        }
        if (Physics.Raycast(new Ray(transform.position, -dir), out hit,1,layerMaskRoad)) {
            hit.collider.transform.parent.GetComponent<Road>().ClickDeleteRoad(this);
        }
    }
}
