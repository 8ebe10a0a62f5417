/*
 * Keeps the game's road tiles by grid position and applies road edits in batches. New tiles are
 * merged into or added to RoadsDic, saved, and the buildings next to them are told a road
 * appeared. Deleting takes two steps: Road.ClickDeleteRoad fills DeleteRoadsDic and SubRoadsDic,
 * then ConfigDeleteList applies and saves them or CancelDeleteList restores the tiles and empties
 * both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoadManager
{
    private static RoadManager instance;
    /// <summary>
    /// Created on first access and kept from then on.
    /// </summary>
    public static RoadManager Instance {
        get {
            if(instance == null){
                instance = new RoadManager();
            }
            return instance;
        }
    }

    public Dictionary<Vector3,Road> RoadsDic = new Dictionary<Vector3, Road> ();
    /// <summary>
    /// Tiles marked for removal, keyed by position so a tile reached twice is stored once.
    /// </summary>
    public Dictionary<Vector3,Road> DeleteRoadsDic = new Dictionary<Vector3, Road> ();
    /// <summary>
    /// The key is the remaining road that must drop a removed tile's position, the value, from its
    /// neighbours.
    /// </summary>
    public Dictionary<Road,Vector3> SubRoadsDic = new Dictionary<Road,Vector3> ();
    private RoadManager(){
    }

    public void AddDeleteRoad(Road road){
        if(DeleteRoadsDic.ContainsKey(road.roadData.pos))
            return;
        DeleteRoadsDic.Add(road.roadData.pos,road);
    }

    public void ConfigDeleteList(){
        // Nearby buildings are collected before the tiles are destroyed, because the search starts
        // from each tile's transform.
        List<Building> nearBuildings =  CheckNearBuilding(new List<Road>(DeleteRoadsDic.Values));
        foreach(Road road in DeleteRoadsDic.Values){
            RoadsDic.Remove(road.roadData.pos);  
            GameManager.Instance.MData.RoadDatas.Remove(road.roadData); 
            GameManager.Instance.MData.RoadDataDic.Remove(road.roadData.pos);
            GameObject.Destroy(road.gameObject);
        }
        DeleteRoadsDic.Clear();

        // Links are cut after the marked tiles have left RoadsDic, and the data is saved once,
        // after both steps.
        foreach(KeyValuePair<Road,Vector3> kv in SubRoadsDic){
            kv.Key.SubRoad(kv.Value);
        }
        SubRoadsDic.Clear();
        GameManager.Instance.SaveData();

        // Buildings are told last, once the saved state matches the remaining roads.
        for(int j = 0 ;j < nearBuildings.Count;j ++){
            nearBuildings[j].DeleteRoad();
        }
    }
    public void CancelDeleteList(){
        foreach(Road road in DeleteRoadsDic.Values){
            road.SetDefaultState();            
        }
        DeleteRoadsDic.Clear();
        SubRoadsDic.Clear();
    }

    public void AddRoads(Dictionary<Vector3,Road> addRoadsDic)
    {
        // 存储一下需要添加的道路数据，统一加，避免重复push
        List<RoadData> list = new List<RoadData>();
        List<Road> newRoads = new List<Road>();
        foreach (Road road in addRoadsDic.Values)
        {
            // 如果已经存在，把相邻道路数据加上，并且销毁没有物体
            if(RoadsDic.ContainsKey(road.roadData.pos)){
                // A tile already at this position takes over the new tile's neighbours and the
                // duplicate object is destroyed, so RoadsDic holds one road per position.
                RoadsDic[road.roadData.pos].AddRoads(road.roadData.nearRoads);
                GameObject.Destroy(road.gameObject);
            }else{
                road.SetDefaultState();
                RoadsDic.Add(road.roadData.pos,road);
                list.Add(road.roadData);
                newRoads.Add(road);
            }
        }
        // All new data is pushed in one call, and only the newly registered tiles are checked for
        // nearby buildings.
        GameManager.Instance.MData.AddRoads(list);
        List<Building> buildings = CheckNearBuilding(newRoads);
        for(int i = 0 ;i < buildings.Count;i ++){
            buildings[i].AddRoad();
        }
    }

    List<Building> CheckNearBuilding(List<Road> roads){
        List<Building> buildings = new List<Building>();
        for(int i = 0 ;i < roads.Count;i ++){
            // Searches radius 1 around each tile; a building next to several tiles is listed only
            // once.
            List<Building> nearBuildings = Util.FindNearExistBuildings(roads[i].transform,1);
            for(int j = 0 ;j < nearBuildings.Count;j ++){
                if(!buildings.Contains(nearBuildings[j])){
                    buildings.Add(nearBuildings[j]);
                }
            }
        }
        return buildings;
    }

    public void SubRoad(Vector3 pos,Road road)
    {
        // 虽然实际上是可以删除了，但是先存储起来，走统一流程
        // 删除时才可以连接其余删除的路
        SubRoadsDic.Add(road,pos);
    }
    
    public Road RandomRoad(){
        List<Road> roads = new List<Road>(RoadsDic.Values);
        Road road = null;
        // Draws random tiles until one has exactly two neighbours and is a straight line. A tile that
        // fails leaves the draw; when none fits, the last tile left is taken.
        while(road == null){
            int index = UnityEngine.Random.Range(0,roads.Count);
            if(roads[index].roadData.nearRoads.Count == 2){
                if(roads[index].roadData.roadType == RoadType.Vertical || roads[index].roadData.roadType == RoadType.Horizontal)
                    road = roads[index];
            }
            if(road == null && roads.Count > 1) roads.RemoveAt(index);
            else road = roads[index];
        }
        return road;
    }
}
