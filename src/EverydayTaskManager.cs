/*
 * Holds daily task progress: the count of reward ads watched today and one cached TaskStateData
 * per task id. Both are stored in PlayerPrefs under keys that begin with today's date, so a new
 * day reads the defaults. OnRewarded handles a finished reward ad: it raises the count, promotes
 * ad-count tasks whose Condition is met to Receive, then broadcasts the new count and whether no
 * task is left in GOTO. Rows and the panel share the cached state objects, and GetCurMoney sizes
 * the money reward.
 */
using PriroNex;
using System;
using System.Collections.Generic;
using UnityEngine;

public class EverydayTaskManager
{
    public const string EverydayStr = "EverydayStr";
    private static EverydayTaskManager instance;
    public int LookCount=0;
    public static EverydayTaskManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new EverydayTaskManager();
            }
            return instance;
        }
    }
    Dictionary<int, TaskStateData> TaskStateDataDic = new Dictionary<int, TaskStateData>();
    // The day LookCount and the cached states were read for.
    private string curDay = DateTime.Now.ToString("yyyy/MM/dd");
    public EverydayTaskDataSerialize mEverydayTaskDataSerialize;
    private EverydayTaskManager()
    {
        mEverydayTaskDataSerialize = ExcelDataManager.Instance.mEverydayTaskDataSerialize;
        // Read when the singleton is first built, and again by CheckNewDay once the date changes.
        // The key is today's date plus EverydayStr plus LookCount.
        LookCount = PlayerPrefsManager.GetInt(DateTime.Now.ToString("yyyy/MM/dd") + EverydayStr + "LookCount", 0);
    }

    // After midnight the count and the cached states are yesterday's: read today's instead.
    private void CheckNewDay()
    {
        if (curDay != DateTime.Now.ToString("yyyy/MM/dd"))
        {
            curDay = DateTime.Now.ToString("yyyy/MM/dd");
            LookCount = PlayerPrefsManager.GetInt(curDay + EverydayStr + "LookCount", 0);
            TaskStateDataDic.Clear();
        }
    }

    public void OnRewarded(object obj)
    {
        // Only rewards for AddTask1RewardID count toward daily tasks; other ad ids are ignored.
        if((obj is string str)&& (str== AdsManager.AddTask1RewardID))
        {
            CheckNewDay();
            LookCount ++;
            PlayerPrefsManager.SetInt(DateTime.Now.ToString("yyyy/MM/dd") + EverydayStr + "LookCount", LookCount);
            // States are updated before the broadcasts, so listeners read the new states.
            UpdateAllTaskState();
            EventManager.Broadcast(EventType.ADsLookCount, LookCount);
            EventManager.Broadcast(EventType.CheckFinishAllTask, CheckFinishAllTask());
        }
    }

    private void UpdateAllTaskState()
    {
        for (int i = 0; i < mEverydayTaskDataSerialize.mEverydayTaskDatas.Count; i++)
        {
            TaskStateData data = GetTaskData(mEverydayTaskDataSerialize.mEverydayTaskDatas[i].Id);
            if (data.mState != TaskState.Complete && data.mState != TaskState.Receive)
            {
                if (mEverydayTaskDataSerialize.mEverydayTaskDatas[i].TaskType == 0)
                {
                    // Example: with Condition 3, the third counted ad makes LookCount 3, so the
                    // task moves to Receive and is saved. Tasks already in Receive or Complete are
                    // never changed here.
                    if (LookCount >= mEverydayTaskDataSerialize.mEverydayTaskDatas[i].Condition)
                    {
                        data.mState = TaskState.Receive;
                        SaveTaskData(data);
                    }
                }
            }
        }
    }

    public TaskStateData GetTaskData(int id)
    {
        // The first request for an id loads the stored state, using 0 when nothing is stored
        // today, and caches it. Later callers all get the same object, so one caller's change is
        // seen by all, and SaveTaskData only writes it out. A new day starts a new cache.
        CheckNewDay();
        if (!TaskStateDataDic.ContainsKey(id))
        {
            int savedState = PlayerPrefsManager.GetInt(DateTime.Now.ToString("yyyy/MM/dd")+ EverydayStr+ id.ToString(), 0);
            TaskStateData data = new TaskStateData();
            data.id = id;
            data.mState = (TaskState)savedState;
            TaskStateDataDic.Add(id, data);
        }
        return TaskStateDataDic[id];
    }

    public bool CheckLoadAds()
    {
        var needAds = GetTaskData(1).mState == TaskState.GOTO;
        Debug.Log("CheckLoadAds:" + needAds);
        return needAds;
    }
    public void SaveTaskData(TaskStateData data)
    {
        PlayerPrefsManager.SetInt(DateTime.Now.ToString("yyyy/MM/dd") + EverydayStr + data.id.ToString(), (int)data.mState);
    }


    public bool CheckFinishAllTask()
    {
        bool allFinished = true;
        for (int i = 0; i < mEverydayTaskDataSerialize.mEverydayTaskDatas.Count; i++)
        {
            // A task in Receive counts as finished here even though its reward is not yet claimed.
            if(GetTaskData(mEverydayTaskDataSerialize.mEverydayTaskDatas[i].Id).mState== TaskState.GOTO)
            {
                allFinished = false;
            }
        }
        return allFinished;
    }
    public void OpenUI()
    {
        // The panel opens only while task id 1 is still in GOTO.
        if (GetTaskData(1).mState == TaskState.GOTO)
        {
            UIMgr.Instance.OpenUI(UIType.EverydayTask);
        }
    }

    public int GetCurMoney()
    {
        int curMax = 0;
        for (int i = 0; i < ExcelDataManager.Instance.mProductlistSerialize.mProductlists.Count; i++)
        {
            var product = ExcelDataManager.Instance.mProductlistSerialize.mProductlists[i];
            if (GameManager.Instance.MData.Level >= product.UnLockLevel)
            {
                if (curMax < product.ProductValue)
                {
                    curMax = product.ProductValue;
                }
            }
        }
        // Takes the highest ProductValue among products unlocked at the player's level and scales
        // it by Level + 10. For example, Level 5 with a best value of 20 gives 20 * 15 = 300. If
        // no product is unlocked, the result is 0.
        curMax = curMax * (GameManager.Instance.MData.Level+10);
        Debug.Log("get money:" + curMax);
        return curMax;
    }
}
