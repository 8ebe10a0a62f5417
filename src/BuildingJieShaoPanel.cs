/*
 * Shows a building's introduction: Start caches the building table from ExcelDataManager, and
 * JieShaoBuild looks up iid in it and writes that building's name, unlock level and first cost
 * into the three texts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PriroNex;
using Cinemachine;

public class BuildingJieShaoPanel : MonoBehaviour
{
    public Text Name_Text;//建筑名字
    public Text Leve_Text;//解锁等级
    public Text JiaGe_Text;//价格
    public int iid;
    BuildingData bData;//建筑的实例对象


    public Dictionary<int, PriroNex.BuildingData> Builddata;//字典类
    public static BuildingJieShaoPanel instance;
    private void Awake()
    {
        instance = this;

    }

    void Start()
    {
        Builddata = ExcelDataManager.Instance.mBuildingDataSerialize.DicBuildingDatas;
        Debug.Log(iid);
    }
    void Update()
    {

    }

    //解锁等级，建筑介绍面板的信息
    public void JieShaoBuild()
    {
        // Start must have run first and iid must be a key in the table, or this lookup throws.
        bData = Builddata[iid];
        Name_Text.text = bData.BuildingName;
        Leve_Text.text = bData.UnLockLevel.ToString();
        JiaGe_Text.text = bData.BuildingCost[0].ToString();
    }
}
