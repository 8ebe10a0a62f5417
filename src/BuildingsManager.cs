/*
 * Lazily created shared state for building placement, plus the camera-lock flags that
 * CameraController reads. Init(building) cancels any building already in progress and makes the
 * new one current. ShowCurrentBuilding snaps it to the integer grid, decides whether it may be
 * placed there, and broadcasts that result and a screen position for the drop panel. AddBuilding
 * then configures the building and clears CurBuilding. The building list is also used to pick
 * random sites for garbage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BuildingsManager
{
    private static BuildingsManager _instance;
    public static BuildingsManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BuildingsManager();
            }
            return _instance;
        }
    }

    public Building CurBuilding;
    public List<Building> Buildings = new List<Building>();

    public BuildingPanel Buildingmenu;//无道具建筑

    /// <summary>
    /// Computed when the single instance is first created.
    /// </summary>
    public LayerMask RayLayer = LayerMask.GetMask("Ground");

    private bool cameraCannotMove = false;
    public bool CameraCannotMove
    {
        get { return cameraCannotMove; }
        set { this.cameraCannotMove = value; }
    }

    BuildingsManager()
    {

    }

    public bool isGuide;

    public bool ModifyBuilding
    {
        get { return curBuildingUiType == BuildingUIType.ModifyPos; }
    }
    public BuildingUIType CurBuildingUiType
    {
        get { return curBuildingUiType; }
    }

    private BuildingUIType curBuildingUiType;
    public void SetBuildingUIType(BuildingUIType buildingUiType)
    {
        curBuildingUiType = buildingUiType;
    }
    public void ResetBuildingUIType()
    {
        curBuildingUiType = BuildingUIType.none;
    }
    public bool CanDragBuilding()
    {
        if (curBuildingUiType == BuildingUIType.ModifyPos)
            return true;
        else return false;
    }
    /// <summary>
    /// Clicks are refused during Generation, Upgrade and CreateRoad; every other mode, including
    /// none, allows them.
    /// </summary>
    public bool CanOnClick()
    {
        if (curBuildingUiType == BuildingUIType.Generation ||
             curBuildingUiType == BuildingUIType.Upgrade ||
            curBuildingUiType == BuildingUIType.CreateRoad)
        {
            return false;
        }
        else return true;
    }
    public Material TransparentMaterial;
    /// <summary>
    /// Needs CurBuilding to be set, since it is configured before Reset clears it.
    /// </summary>
    public void AddBuilding()
    {
        CurBuilding.ConfigBuilding();
        Reset();
    }
    public void Reset()
    {
        CurBuilding = null;
    }

    public BuildingTriggers BuildingBox;
    /// <summary>
    /// BuildingBox and TransparentMaterial are assigned inside the callbacks, so they are set only
    /// once those callbacks have run.
    /// </summary>
    public void Init()
    {
        Util.CreateBuildingTriggers(go =>
        {
            go.transform.localScale = Vector3.one;
            go.SetActive(false);
            BuildingBox = go.GetComponent<BuildingTriggers>();
        });
        ResourceMgr.Instance.Load<Material>("Assets/Art/Materials/TransparentColor", material =>
        {
            TransparentMaterial = material;
        });
    }


    public void Init(Building building)
    {
        if (CurBuilding != null)
        {
            CurBuilding.CancelBuilding();
        }
        Debug.Log("建造");
        CurBuilding = building;
        CurBuilding.ShowBox();
        ShowCurrentBuilding(CurBuilding.transform.position);
    }


    /// <summary>
    /// Snaps x and z to whole numbers and forces y to 0. Math.Round rounds halves to even, so (3.6,
    /// 1.2, -2.5) becomes (4, 0, -2).
    /// </summary>
    public void ShowCurrentBuilding(Vector3 pos)
    {
        if (CurBuilding)
        {
            pos = new Vector3((int)Math.Round(pos.x), 0, (int)Math.Round(pos.z));

            CurBuilding.transform.position = pos;

            bool available = false;

            // The slope check runs only when there is no collision; either one makes the spot
            // unavailable.
            available =!CurBuilding.isCollision;
            if (available)
            {
                available = !Util.CheckSlope(CurBuilding.transform, CurBuilding.mBoxCollider);
            }


            // During guide step 18, a spot is valid only at the building area's exact x and within
            // 3 units of its z. With the area at (10, 0, 5), (10, 0, 7) passes and (11, 0, 5)
            // fails.
            if (available && GuideManager.Instance.EqualCurStep(BtnFactory.GuideStep))
            {
                if (pos.x == SceneMgr.Instance.BuildingArea.transform.position.x &&
                    pos.z >= SceneMgr.Instance.BuildingArea.transform.position.z - 3 &&
                    pos.z <= SceneMgr.Instance.BuildingArea.transform.position.z + 3)
                {
                    available = true;
                }
                else
                {
                    available = false;
                }
            }
            EventManager.Broadcast(EventType.DropPanelCanSetBuilding, available);
            // Converted to screen pixels so the drop panel can sit over the building.
            Vector3 screenPos = UnityEngine.Camera.main.WorldToScreenPoint(pos);

            EventManager.Broadcast(EventType.DropPanelSetPos, screenPos);
        }

    }

    /// <summary>
    /// 获取可生成垃圾的建筑
    /// </summary>
    /// <returns></returns>
    public Building GetCanCreateGarbage()
    {
        Building building = null;
        while (building == null)
        {
            // The integer Range excludes its top, so the index is always a valid list index. The
            // loop exits only after drawing a building whose CanAddGarbage3D is true.
            int index = UnityEngine.Random.Range(0, Buildings.Count());
            building = Buildings[index];
            if (!building.CanAddGarbage3D())
            {
                building = null;
            }
        }
        return building;
    }

    /// <summary>
    /// The counter ends equal to Buildings.Count, so this returns true exactly when there are at
    /// least count buildings; for example, 3 buildings and count 4 give false.
    /// </summary>
    public bool CheckCanCreateGarbage(int count)
    {
        int number = 0;

        for (int i = 0; i < Buildings.Count(); i++)
        {
            number++;
        }

        if (number < count)
        {
            return false;
        }
        return true;
    }

}
