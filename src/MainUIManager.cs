/*
 * A lazily created singleton that holds the tutorial step numbers the main screen checks, and
 * decides from the building table whether a building of a given type can now be built.
 */
using System.Collections.Generic;
using DG.Tweening;
using PriroNex;
using UnityEngine;

public class MainUIManager
{
    private static MainUIManager instance;

    public static MainUIManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new MainUIManager();
            }

            return instance;
        }
    }

    public const int GuideStep_warehouse = 11;
    public const int GuideStep_Market = 12;
    public const int GuideStep_Building = 17;
    public const int GuideStep_Clean = 29;
    public const int GuideStep_EveryTask = 30;

    /// <summary>
    /// Returns true at the first row of the given type whose UnLockLevel is at or below the player
    /// level and that BuildingPanel.CanCreateBuilding accepts. It returns false if there is none,
    /// including for an empty table. At level 3, a row with UnLockLevel 5 is skipped.
    /// </summary>
    public bool CheckCanNewBuilding(int type)
    {
        List<BuildingData> buildingDataList = ExcelDataManager.Instance.mBuildingDataSerialize.mBuildingDatas;
        for (int i = 0; i < buildingDataList.Count; i++)
        {
            BuildingData item = buildingDataList[i];
            if (item.BuildingType == type && item.UnLockLevel <= GameManager.Instance.MData.Level)
            {
                if (BuildingPanel.CanCreateBuilding(item))
                {
                    return true;
                }
            }
        }

        return false;
    }
}
