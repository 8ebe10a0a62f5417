/*
 * Spawns screen overlays for world objects, namely product buttons, garbage group buttons, money
 * pop-ups, and building and dump icons. Each is made by cloning an inactive template under its own
 * parent. The public methods take object and pattern-match it, so an argument of the wrong type
 * does nothing. Two events adjust the layer: UpdateUIScale shrinks the whole panel, and a camera
 * Y-axis change hides or shows the icon parents.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 移动界面精灵管理
/// </summary>
public class MoveingSpriteManagerPanel : MonoBehaviour
{
    /// <summary>
    /// Holds the live group buttons. Each entry is dropped through the callback given to its Init.
    /// </summary>
    private List<BtnAddGarbageGroup> listBtnGarbageGroups = new List<BtnAddGarbageGroup>();

    private List<BtnAddProductItem> _btnAddProductItems = new List<BtnAddProductItem>();

    public GameObject PrefabBtnGarbageGroup;

    public GameObject PrefabBtnAddProductItem;

    public GameObject PrefabBuildingIcon;

    public GameObject PrefabGarbageDumpIcon;

    public GameObject PrefabBtnAddMoneyItem;

    public GameObject PrefabTIPS; //垃圾堆被破坏的时候得到的提示

    public Transform ParentGarbageDumpIcon;

    public Transform ParentBuildingIcon;

    public Transform BtnGarbageParent;

    public Transform ParentBtnAddProductItem;

    public Transform ParentMoney; // 金钱的父物体

    public Transform ParentTIPS; // 垃圾堆被破坏的时候得到的提示


    /// <summary>
    /// Instantiate copies the active state, so clones of these hidden templates start inactive.
    /// Every spawn method therefore activates its clone explicitly.
    /// </summary>
    private void Awake()
    {
        PrefabBtnGarbageGroup.SetActive(false);
        PrefabBtnAddProductItem.SetActive(false);

        PrefabBuildingIcon.SetActive(false);

        PrefabGarbageDumpIcon.SetActive(false);
        PrefabBtnAddMoneyItem.SetActive(false);
    }

    protected void OnEnable()
    {
        EventManager.AddListener(EventType.UpdateUIScale, UpdateUIScale);
        EventManager.AddListener(EventType.CameraYAxisTypeChange, CameraYAxisTypeChange);
    }

    protected void OnDisable()
    {
        EventManager.RemoveListener(EventType.UpdateUIScale, UpdateUIScale);
        EventManager.RemoveListener(EventType.CameraYAxisTypeChange, CameraYAxisTypeChange);
    }

    private void CameraYAxisTypeChange(object obj)
    {
        // An argument that is not a YAxisType is ignored. An enum value outside Near, Middle and
        // Far throws.
        if (obj is YAxisType type)
        {
            switch (type)
            {
                case YAxisType.Near:
                    ParentGarbageDumpIcon.gameObject.SetActive(false);
                    ParentBuildingIcon.gameObject.SetActive(false);
                    break;
                case YAxisType.Middle:
                case YAxisType.Far:
                    ParentGarbageDumpIcon.gameObject.SetActive(true);
                    ParentBuildingIcon.gameObject.SetActive(true);
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }
    }

    void UpdateUIScale(object obj)
    {
        if (obj is float value)
        {
            // A value of 0 keeps scale 1, 1 gives 0.5 and 2 gives 0.
            transform.localScale = Vector3.one * (1 - value * 0.5f);
        }
    }

    public void ShowGenerateItem(object obj)
    {
        // Init takes the building (Value) first and the produce data (Key) second.
        if (obj is KeyValuePair<GenerateProduceData, Building> data)
        {
            GameObject go = Instantiate(PrefabBtnAddProductItem, ParentBtnAddProductItem);
            BtnAddProductItem btn = go.GetComponent<BtnAddProductItem>();
            go.SetActive(true);
            btn.Init(data.Value, data.Key);
        }
    }

    public void ShowAddGarbage(object obj)
    {
        if (obj is GarbageDumpBase garbageDump)
        {
            if (garbageDump == null)
            {
                return;
            }

            // The group button is also tracked in listBtnGarbageGroups.
            listBtnGarbageGroups.Add(CreateBtnAddGarbageGroup(garbageDump));

            if (garbageDump.GarbageStateData.Money != 0)
            {
                AddMoney(garbageDump);
            }
        }
    }

    public void AddBuildingIcon(object obj)
    {
        if (obj is Building building)
        {
            GameObject go = Instantiate(PrefabBuildingIcon, ParentBuildingIcon);
            go.GetComponent<BuildingIcon>().Init(building);
            go.SetActive(true);
        }
    }

    /// <summary>
    /// Ignores any argument that is not a MoneyAndPos.
    /// </summary>
    public void AddMoney(object obj)
    {
        if (obj is MoneyAndPos moneyAndPos)
        {
            GameObject go = Instantiate(PrefabBtnAddMoneyItem, ParentMoney);
            go.GetComponent<BtnAddMoneyItem>().Init(moneyAndPos);
            go.SetActive(true);
        }
    }

    private BtnAddGarbageGroup CreateBtnAddGarbageGroup(GarbageDumpBase dump)
    {
        GameObject go = Instantiate(PrefabBtnGarbageGroup, BtnGarbageParent);
        go.SetActive(true);
        BtnAddGarbageGroup btnGroup = go.GetComponent<BtnAddGarbageGroup>();
        // ClearBtnAddGarbageGroup is handed to the group, and when invoked it removes that group
        // from listBtnGarbageGroups.
        btnGroup.Init(dump, ClearBtnAddGarbageGroup);
        return btnGroup;
    }

    private void ClearBtnAddGarbageGroup(BtnAddGarbageGroup data)
    {
        listBtnGarbageGroups.Remove(data);
    }

    #region 主界面生成垃圾堆

    public void CreateGarbageDumpIcon(object o)
    {
        if (o is GarbageDump dump)
        {
            GameObject go = Instantiate(PrefabGarbageDumpIcon, ParentGarbageDumpIcon);
            go.GetComponent<GarbageDumpIcon>().Init(dump);
            go.SetActive(true);
        }

        // The two checks are separate ifs rather than else-if, so an object matching both types
        // would get two icons.
        if (o is GarbageMountain dumpBig)
        {
            GameObject go = Instantiate(PrefabGarbageDumpIcon, ParentGarbageDumpIcon);
            go.GetComponent<GarbageDumpIcon>().Init(dumpBig);
            go.SetActive(true);
        }
    }

    #endregion
}
