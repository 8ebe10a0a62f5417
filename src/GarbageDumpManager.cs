/*
 * Runs a lazily created singleton that spawns the scene's garbage piles, restores their saved
 * state and positions, limits how many carry an icon, and brings finished piles back over time.
 * InitDumps must run first: it creates piles with IDs from 0, applies saved FinishPort or Finish
 * states, restores positions, picks the first icons, then calls ShowDump. ShowDumpIE runs on
 * SceneMgr. Every interval it picks a random saved entry in Finish state, reactivates that pile on
 * a random road and drops the entry, counting reveals per day in PlayerPrefs. IconList caps
 * visible icons at two and refills a slot when one is freed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GarbageDumpManager
{

    private static GarbageDumpManager instance;
    public static GarbageDumpManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GarbageDumpManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// 一天垃圾仓库个数
    /// </summary>
    private const string GarbageDumpSortCountStr = "GarbageDumpSortCountStr";
    private List<GarbageDump> IconList = new List<GarbageDump>();
    private int showGarbageDumpIconMaxCount = 2;
    private int curCount = 0;
    private int interval = 30;//产生垃圾间隔
    private int countMax = 10;//一天最大个数
    private Coroutine showDumpCoroutine;
    /// <summary>
    /// 编辑器生成的场景中垃圾仓库
    /// </summary>
    public List<GarbageDump> DumpList = new List<GarbageDump>();

    private GarbageData mData;
    //key - mGarbageDump.ID
    private Dictionary<int, GarbageDump> DumpsDic = new Dictionary<int, GarbageDump>();

    private GarbageDumpManager()
    {
        // The key is the current short date plus a suffix, so a new calendar day reads a separate
        // count. The date format follows the current culture.
        curCount = PlayerPrefsManager.GetInt(DateTime.Now.ToShortDateString() + GarbageDumpSortCountStr);
        // The interval is read in seconds, because it is later passed to WaitForSeconds.
        interval = Util.GetConstNumber("CreateGarbageDumpInterval");
        countMax = Util.GetConstNumber("CreateGarbageDumpNumberEveryDay");
        mData = GameManager.Instance.MData;
        Debug.Log(curCount);
        Debug.Log(DateTime.Now);
        // This subscription is made once, when the singleton is built, and is never removed here.
        EventManager.AddListener(EventType.FinishGarbageDump, FinishGarbageDump);
    }

    private void FinishGarbageDump(object obj)
    {
        ShowDump();//完成疏通以后，继续生成垃圾仓库
    }

    public void ShowDump()
    {
        // The null check keeps at most one loop running. The coroutine resets the field when it
        // exits, after its first pause, so a later FinishGarbageDump event can start it again.
        if (showDumpCoroutine == null)
        {
            showDumpCoroutine = SceneMgr.Instance.StartCoroutine(ShowDumpIE());
        }
    }

    IEnumerator ShowDumpIE()
    {
        bool isEditor = false;
        // A frame's pause first, so ShowDump has stored this coroutine before the reset below.
        yield return null;
        // && binds tighter than ||. The loop continues while the saved state list has at least
        // DumpList.Count − 1 entries and today's count is below countMax. For example, with 10
        // piles it needs 9 or more entries.
        while (GameManager.Instance.MData.GarbageDumpState.Count >= DumpList.Count - 1 && curCount < countMax || isEditor)
        {
            yield return new WaitForSeconds(interval);
            GarbageStateData stateData = null;
            //从未疏通的垃圾仓库中随机一个
            while (stateData == null)
            {
                int index = UnityEngine.Random.Range(0, GameManager.Instance.MData.GarbageDumpState.Count);
                stateData = GameManager.Instance.MData.GarbageDumpState[index];
                if (stateData.dumpState != GarbageDumpState.Finish)
                {
                    stateData = null;
                    yield return null;
                }
            }
            curCount++;
            // The count is saved right away so the daily limit holds across restarts on the same
            // day.
            PlayerPrefsManager.SetInt(DateTime.Now.ToShortDateString() + GarbageDumpSortCountStr, curCount);
            ShowGarbageDump(stateData.ID);
            // Dropping the entry removes the pile's finished record from the save; ShowGarbageDump
            // has already stored its new position.
            mData.GarbageDumpState.Remove(stateData);
            mData.SaveData();
            Debug.Log("genrate garabgedump");
        }
        Debug.Log("reset showDumpCoroutine = null");
        showDumpCoroutine = null;
    }
    private void ShowGarbageDump(int id)
    {

        GarbageDump garbageDump = DumpList.Find(x => x.ID == id);
        if (garbageDump == null)
        {
            Debug.LogError("dump id error:" + id);
            return;
        }

        garbageDump.gameObject.SetActive(true);
        // The pile is placed 0.6 units above the centre of a randomly chosen road.
        garbageDump.transform.position = RoadManager.Instance.RandomRoad().transform.position + new Vector3(0, 0.6f, 0);

        // If two icons are already shown, AddIcon drops this request and the pile appears without
        // an icon.
        AddIcon(garbageDump);

        GarbageDumpPosData data = new GarbageDumpPosData();
        data.ID = garbageDump.ID;
        data.pos = garbageDump.transform.position;
        mData.AddGarbageDumpPosData(data);
    }

    /// <summary>
    /// 同步场景垃圾仓库与PlayerPrefsManager中存储的垃圾仓库
    /// </summary>
    public void InitDumps(Action completeAction)
    {
        // Piles get IDs equal to their loop index. Saved IDs therefore match the same piles only
        // while InitGarbageDumpNumber stays the same between sessions.
        int initCount = Util.GetConstNumber("InitGarbageDumpNumber");

        for (int i = 0; i < initCount; i++)
        {
            int index = UnityEngine.Random.Range(0, SceneMgr.Instance.DumpPrefabList.Count);
            GameObject go = GameObject.Instantiate(SceneMgr.Instance.DumpPrefabList[index]);
            GarbageDump garbageDump = go.GetComponent<GarbageDump>();
            garbageDump.ID = i;
            go.transform.position = RoadManager.Instance.RandomRoad().transform.position + new Vector3(0, 0.6f, 0);
            DumpList.Add(garbageDump);
        }

        // DumpsDic is filled only when saved states exist, and InitDumpsPosition looks piles up in
        // it. Saved positions are therefore applied only in that case.
        if (mData.GarbageDumpState != null && mData.GarbageDumpState.Count != 0)
        {
            DumpsDic.Clear();
            for (int i = 0; i < DumpList.Count; i++)
            {
                DumpsDic.Add(DumpList[i].ID, DumpList[i]);
            }

            for (int i = 0; i < GameManager.Instance.MData.GarbageDumpState.Count; i++)
            {
                var data = GameManager.Instance.MData.GarbageDumpState[i];
                if (DumpsDic.ContainsKey(data.ID))
                {
                    // Any other state leaves the pile active with no state data.
                    switch (data.dumpState)
                    {
                        case GarbageDumpState.FinishPort:
                            DumpsDic[data.ID].FinishPort(data);
                            break;
                        case GarbageDumpState.Finish:
                            DumpsDic[data.ID].Hide();
                            break;
                    }
                }
            }
        }

        InitDumpsPosition();
        InitDumpIcons();
        // This runs once the piles exist; it lets the mountain request its icon and replay its
        // saved garbage.
        EventManager.Broadcast(EventType.CreateGarbageMountainGarbage);
        ShowDump();
        // The flag is set before the completion callback runs, so the callback already sees
        // initialization as done.
        SceneMgr.Instance.IsInitDump = true;
        if (completeAction != null)
        {
            completeAction();
        }
    }

    private void InitDumpsPosition()
    {
        if (mData.GarbageDumpPosDatas == null || mData.GarbageDumpPosDatas.Count == 0)
        {
            return;
        }
        for (int i = 0; i < mData.GarbageDumpPosDatas.Count; i++)
        {
            var data = mData.GarbageDumpPosDatas[i];
            if (DumpsDic.ContainsKey(data.ID))
            {
                DumpsDic[data.ID].transform.position = data.pos;
            }
        }
    }

    public void CreateNewDumpIcon()
    {
        for (int i = 0; i < DumpList.Count; i++)
        {
            // Piles waiting for collection are skipped. The first active pile without an icon gets
            // one, and only one per call.
            if (DumpList[i].GarbageStateData != null && DumpList[i].GarbageStateData.dumpState == GarbageDumpState.FinishPort)
            {
                continue;
            }
            else if (DumpList[i].gameObject.activeSelf && DumpList[i].IconGo == null)
            {
                AddIcon(DumpList[i]);
                return;
            }
        }
    }

    public void AddIcon(GarbageDump dump)
    {
        // A request beyond the cap is dropped, not queued; a later DeleteIcon refills the freed
        // slot through CreateNewDumpIcon.
        if (IconList.Count >= showGarbageDumpIconMaxCount)
        {
            return;
        }
        IconList.Add(dump);
        // CreateIcon may delay the visible icon until the guide step, but the pile already
        // occupies a slot in IconList.
        dump.CreateIcon();
    }

    public void DeleteIcon(GarbageDump dump)
    {
        // Only piles that hold a tracked slot trigger a replacement icon.
        if (IconList.Contains(dump))
        {
            IconList.Remove(dump);
            CreateNewDumpIcon();
        }
    }

    /// <summary>
    /// 初始化时，显示2个Icon
    /// </summary>
    private void InitDumpIcons()
    {
        // Unlike CreateNewDumpIcon, this loop does not check IconGo, and it stops as soon as two
        // icons are assigned.
        for (int i = 0; i < DumpList.Count; i++)
        {
            if (DumpList[i].GarbageStateData != null && DumpList[i].GarbageStateData.dumpState == GarbageDumpState.FinishPort)
            {
                continue;
            }
            else if (DumpList[i].gameObject.activeSelf)
            {
                AddIcon(DumpList[i]);
                if (IconList.Count >= showGarbageDumpIconMaxCount)
                {
                    break;
                }
            }
        }
    }
}
