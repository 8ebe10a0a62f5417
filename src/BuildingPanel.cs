/*
 * Shop panel that lists the buildings of one type as BtnFactory buttons. The opener passes an int
 * type; the panel fetches that type's BuildingData list, sorts it, destroys the old buttons and
 * clones PrefabBtn for each entry flagged isShow2D. It rebuilds the same type whenever
 * UpdateBuildingPanel is broadcast, which DropPanel does after confirm or cancel. It also holds
 * the drag labels that BtnFactory fills in, reached through the static instance set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BuildingPanel : BaseView
{
    public Button BtnClose;
    public Transform BtnParent;

    /// <summary>
    /// Template button, hidden in Awake; each clone is activated explicitly before Init.
    /// </summary>
    public GameObject PrefabBtn;

    private void Awake()
    {
        // Static access point used by BtnFactory; it is assigned on Awake, so it points at the
        // last panel that woke.
        instance = this;
        BtnClose.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
            OnClickBtnClos();
        });

        PrefabBtn.SetActive(false);
    }

    private void OnEnable()
    {
        EventManager.AddListener(EventType.UpdateBuildingPanel, UpdateUI);
    }

    private void OnDisable()
    {
        EventManager.RemoveListener(EventType.UpdateBuildingPanel, UpdateUI);
    }

    private void OnClickBtnClos()
    {
        CloseUI();
        // Closing also hides the lacking-gold popup that a refused drag may have opened.
        LackingGoldPanel.instance.Lacking_Gold.SetActive(false);
    }

    public Image Target;
    /// <summary>
    /// Remembered so that UpdateUI can rebuild the same type's list.
    /// </summary>
    private int curType;

    public override void ShowUI(OpenUIMsgType msg, object param, System.Action enterAction)
    {
        base.ShowUI(msg, param, enterAction);
        // With a non-int param, only the base view is shown and the list is not rebuilt.
        if (param is int type)
        {
            ShowUI(type);
        }
    }

    private void ShowUI(int type)
    {
        curType = type;
        ShowUI(ExcelDataManager.Instance.mBuildingDataSerialize.GetListByType(type));

        // Drag labels stay hidden until a drag fills them and CanSetBuilding picks which ones to
        // show.
        Name_Drag.gameObject.SetActive(false);
        Money_Drag.gameObject.SetActive(false);
        Tixing_Drag.gameObject.SetActive(false);
    }

    //使用list中的建筑信息生成新的panel界面
    private List<GameObject> listGO = new List<GameObject>();
    private void ShowUI(List<PriroNex.BuildingData> list)
    {
        ResetUI();

        gameObject.SetActive(true);

        // List.Sort is not stable, so the second sort decides the order by itself. Its comparer
        // falls back to unlock level in each tie group, giving unlocked-and-buildable first, then
        // unlocked-but-full, then locked, each by unlock level.
        list.Sort(sortByUnLockLevel);
        list.Sort(sortByLeftBuidingCount);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].isShow2D)
            {
                var go = Instantiate(PrefabBtn, BtnParent);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.SetActive(true);
                go.GetComponent<BtnFactory>().Init(list[i], Target);
                listGO.Add(go);
            }
        }
    }

    #region [信息的刷新]
    /// <summary>
    /// The payload is ignored; it rebuilds for the type in curType.
    /// </summary>
    private void UpdateUI(object obj)
    {
        ShowUI(curType);
    }


    #endregion

    #region [界面内容的排序]
    /// <summary>
    /// Locked sorts after unlocked. Among unlocked entries, those that can still be built come
    /// first. Ties of either kind are ordered by sortByUnLockLevel.
    /// </summary>
    private int sortByLeftBuidingCount(PriroNex.BuildingData a, PriroNex.BuildingData b)
    {
        bool aLock = GameManager.Instance.MData.Level < a.UnLockLevel;
        bool bLock = GameManager.Instance.MData.Level < b.UnLockLevel;

        if (aLock)
        {
            if (bLock)
            {
                return sortByUnLockLevel(a, b);
            }
            else
            {
                return 1;
            }
        }
        else
        {
            if (bLock)
            {
                return -1;
            }
            else
            {
                bool aCanCreate = CanCreateBuilding(a);
                bool bCanCreate = CanCreateBuilding(b);
                if (aCanCreate)
                {
                    if (bCanCreate)
                    {
                        return sortByUnLockLevel(a, b);
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    if (bCanCreate)
                    {
                        return 1;
                    }
                    else
                    {
                        return sortByUnLockLevel(a, b);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Walks the saved placements and returns false once the placed count for this id reaches
    /// BuildingNumber. For example, with BuildingNumber 2, the second matching placement makes it
    /// false.
    /// </summary>
    public static bool CanCreateBuilding(PriroNex.BuildingData data)
    {
        bool canCreate = true;
        int count = data.BuildingNumber;

        GarbageData userData = GameManager.Instance.MData;

        for (int i = 0; i < userData.BuildingPosDatas.Count; i++)
        {
            if (data.Id == userData.BuildingPosDatas[i].buildingId)
            {
                count--;
                if (count == 0)
                {
                    canCreate = false;
                    break;
                }
            }
        }

        return canCreate;
    }
    /// <summary>
    /// Ascending unlock level; equal levels compare as 0.
    /// </summary>
    private int sortByUnLockLevel(PriroNex.BuildingData a, PriroNex.BuildingData b)
    {
        if (a.UnLockLevel < b.UnLockLevel)
        {
            return -1;
        }
        else if (a.UnLockLevel == b.UnLockLevel)
        {
            return 0;
        }

        return 1;
    }
    #endregion

    /// <summary>
    /// Destroy takes effect at the end of the frame, but the list is cleared at once, so the next
    /// build starts from an empty list.
    /// </summary>
    private void ResetUI()
    {
        if (listGO == null || listGO.Count == 0) return;

        for (int i = 0; i < listGO.Count; i++)
        {
            Destroy(listGO[i]);
        }
        listGO.Clear();
    }

    /// <summary>
    /// Written by BtnFactory during a drag: the building name, the cost, and the overlap warning
    /// text.
    /// </summary>
    public Text Name_Drag;
    public Text Money_Drag;
    public Text Tixing_Drag;

    public GameObject LittleBuild;

    public override void CloseUI()
    {
        base.CloseUI();
        // After the base close, CloseBuildingPanel is broadcast with no payload.
        EventManager.Broadcast(EventType.CloseBuildingPanel, null);
    }

    public static BuildingPanel instance;
}
