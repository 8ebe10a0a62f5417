/*
 * Implements a fixed garbage mountain that opens the same sorting panel as a pile but is limited
 * by a daily sort count instead of a per-pile state. On the CreateGarbageMountainGarbage broadcast
 * it requests its icon and replays each saved mountain entry as a ShowAddGarbage event. Its
 * FinishPort records sorted garbage without computing money, and Finish removes the current entry
 * from the save.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 垃圾山，点击和垃圾仓库相差无异，道具不同
/// 点击类型不同
/// </summary>
public class GarbageMountain : GarbageDumpBase, IPointerClickHandler, IFinishPort
{
    bool isInit;
    GarbageMountain data;
    private void Awake()
    {

    }

    private void OnEnable()
    {
        EventManager.AddListener(EventType.CreateGarbageMountainGarbage, CreateGarbageMountainGarbage);
    }

    private void OnDisable()
    {
        EventManager.RemoveListener(EventType.CreateGarbageMountainGarbage, CreateGarbageMountainGarbage);
    }

    private void CreateGarbageMountainGarbage(object obj)
    {
        if (isInit)
        {
            return;
        }
        isInit = true;
        EventManager.Broadcast(EventType.CreateGarbageDumpIcon, this);
        var list = GameManager.Instance.MData.GarbagesMountain;
        for (int i = 0; i < list.Count; i++)
        {
            // GarbageStateData is overwritten before each broadcast, so listeners must read it
            // during the call. After the loop it holds the last entry.
            GarbageStateData = list[i];
            EventManager.Broadcast(EventType.ShowAddGarbage, this);
        }

    }
    /// <summary>
    /// 品字道具的已解决垃圾
    /// </summary>
    /// <param name="data"></param>
    public void FinishPort(GarbageDataBase data)
    {
        // Unlike the pile version, no Money is computed and no icon is removed.
        Cleanliness.instance.Cleanliness_Num();
        GarbageStateData = new GarbageStateData();
        GarbageStateData.GarbageData = data;
        GameManager.Instance.AddGarbageByMountain(GarbageStateData);
        EventManager.Broadcast(EventType.ShowAddGarbage, this);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!BuildingsManager.Instance.CanOnClick())
        {
            return;
        }
        if (GuideManager.Instance.CheckGuidStep(GarbageDump.GuideStep))
        {
            return;
        }

        // AddCount runs when the panel is opened, so each successful click uses one of the day's
        // sorts even if nothing is sorted afterwards.
        if (!GarbageMountainManager.Instance.IsCanSort())
        {
            return;
        }
        GarbageMountainManager.Instance.AddCount();


        Debug.Log("Lajidui OnPointerClick");
        CameraController.Instance.SetTargetPos(transform.position, () =>
        {
            // OpenUIMsgType.None is used here, whereas a pile opens the panel with
            // TargetGarbageDump.
            UIMgr.Instance.OpenUI(UIType.GarbageSortPanel, OpenUIMsgType.None, this);
        });
    }

    public virtual void Finish()
    {
        GameManager.Instance.MData.RemoveGarbageByMountain(GarbageStateData);
    }
}
