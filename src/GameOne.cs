/*
 * Runs a lazily created singleton that keeps up to ten draggable 3D litter items in the scene and
 * refills them on a timer. Init loads the litter table and spawns the saved count. If that count
 * is below ten, Init resumes a coroutine on GameOneView: it adds one item after the time left
 * since the stored timestamp, then one every AutoRefeshTime until the count reaches ten.
 * ReduceGarbageCount lowers and saves the count and starts the timer when it first drops from ten.
 * Each item is loaded by resource ID, parented under one scene object, given a pulsing scale and
 * handed to a building.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class GameOne
{
    public const int GuideStep = 7;
    public List<PriroNex.Garbagelist> mGarbagelists = new List<PriroNex.Garbagelist>();
    #region Pro
    private static GameOne instance;

    const int GarbageCountMax = 10;
    private int garbageCount = 10;
    int AutoRefeshTime = 120;
    private const string GameOneLastTime = "GameOneLastTime";
    public static GameOne Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameOne();
            }
            return instance;
        }
    }

    Transform parent;//场景存在的创建预制体 
    #endregion
    /// <summary>
    /// 初始化垃圾数据与数量
    /// 屏幕上/重置时目前能且只有10个垃圾随机生成及垃圾预制体
    /// </summary>
    public void Init()
    {
        // Listeners are added on every call, so a second Init would run Guide twice for each
        // event.
        EventManager.AddListener(EventType.Guide, Guide);
        EventManager.AddListener(EventType.CameraYAxisTypeChange, CameraYAxisTypeChange);

        mGarbagelists = ExcelDataManager.Instance.mGarbagelistSerialize.mGarbagelists;
        // Every Init call creates a new parent object, and items created afterwards are placed
        // under it.
        parent = new GameObject("3dgarbageparent").transform;
        // This check uses garbageCount before it is loaded from PlayerPrefs, so on the first call
        // it sees GarbageCountMax. If it fails, nothing is spawned and no timer starts.
        if (!BuildingsManager.Instance.CheckCanCreateGarbage(garbageCount))
        {
            return;
        }
        garbageCount = GetGarbageCount();
        //垃圾数量小于10，生成垃圾
        if (garbageCount < GarbageCountMax)
        {
            //已经经过了多久的时间（如果是新的，从此刻开始计时 lastTime）
            string lastTimeString = PlayerPrefsManager.GetString(GameOneLastTime);
            // With no stored timestamp, the first refill happens immediately.
            if (string.IsNullOrEmpty(lastTimeString))
            {
                //没有开始计时，直接开始计时
                GameOneView.Instance.StartCoroutine(UpdateAddGarbage(0));
            }
            else
            {
                var lastTime = System.Convert.ToDateTime(lastTimeString);
                // Example: AutoRefeshTime 120 with the last add 45 s ago waits 75 s. At 300 s ago
                // the wait is clamped to 0, so one item is added at once and the loop continues
                // every 120 s.
                var interval = AutoRefeshTime - (int)(System.DateTime.Now - lastTime).TotalSeconds;
                if (interval < 0)
                {
                    interval = 0;
                }
                GameOneView.Instance.StartCoroutine(UpdateAddGarbage(interval));
            }
        }
        // This spawns the loaded count; the coroutine adds further items on top of it.
        CreateGarabage3ds();
        if (GuideManager.Instance.CheckShowGuide(GuideStep))
        {
            ShowGuide();
        }

    }

    private void CameraYAxisTypeChange(object obj)
    {
    }
    int guideIDKey = 14;

    private void ShowGuide()
    {
        // The guide item always comes from the table row under guideIDKey and is placed at a fixed
        // spot instead of being handed to a building.
        Garbage3D(ExcelDataManager.Instance.mGarbagelistSerialize.DicGarbagelists[guideIDKey], (garbage3d) =>
        {
            garbage3d.transform.position = new Vector3(34, 0.3f, -17);
            CameraController.Instance.SetTargetPos(garbage3d.transform.position, () =>
            {
                // The hand appears only after the camera arrives, but the Y-axis change is
                // requested right after the move starts.
                GuideManager.Instance.ShowHand(garbage3d.transform, 1);
            });
            CameraController.Instance.SetYAxis(YAxisType.Near);

        });


    }

    private void Guide(object obj)
    {
        // Only an int payload equal to GuideStep spawns the guide item; anything else is ignored.
        if (obj is int step)
        {
            switch (step)
            {
                case GuideStep:
                    ShowGuide();
                    break;
            }
        }
    }

    private int GetGarbageCount()
    {
        // When nothing is saved, the count defaults to GarbageCountMax, so a new player starts
        // with ten items.
        return PlayerPrefsManager.GetInt("garbageCount", GarbageCountMax);
    }

    public void ReduceGarbageCount()
    {
        // This is a pre-decrement, so the saved value is the new count.
        PlayerPrefsManager.SetInt("garbageCount", --garbageCount);
        //从10到9，开始计时
        if (garbageCount == GarbageCountMax - 1)
        {
            PlayerPrefsManager.SetString(GameOneLastTime, System.DateTime.Now.ToString());
            GameOneView.Instance.StartCoroutine(UpdateAddGarbage(AutoRefeshTime));
        }
    }

    #region G3D

    IEnumerator UpdateAddGarbage(int seconds)
    {
        yield return new WaitForSeconds(seconds);
        CreateGarbage3D();
        ++garbageCount;
        Debug.Log("UpdateAddGarbage L::" + garbageCount);
        PlayerPrefsManager.SetInt("garbageCount", garbageCount);
        // The timestamp is rewritten after every add, so a restart measures the remaining wait
        // from the latest add.
        PlayerPrefsManager.SetString(GameOneLastTime, System.DateTime.Now.ToString());
        while (garbageCount < GarbageCountMax)
        {
            yield return new WaitForSeconds(AutoRefeshTime);
            CreateGarbage3D();
            ++garbageCount;
            Debug.Log("UpdateAddGarbage L:while:" + garbageCount);
            PlayerPrefsManager.SetInt("garbageCount", garbageCount);
            PlayerPrefsManager.SetString(GameOneLastTime, System.DateTime.Now.ToString());
        }
    }

    private void CreateGarabage3ds()
    {
        for (int i = 0; i < garbageCount; i++)
        {
            CreateGarbage3D();
        }

    }

    private void CreateGarbage3D()
    {
        PriroNex.Garbagelist garbagelist = null;
        while (garbagelist == null)
        {
            // Random rows are drawn until one has a nonzero Resource3DID.
            int index = Random.Range(0, mGarbagelists.Count);
            garbagelist = mGarbagelists[index];
            if (garbagelist.Resource3DID != 0)
            {
                break;
            }
            garbagelist = null;
        }

        // The building chosen by GetCanCreateGarbage receives the item through AddGarbage3D once
        // it has loaded.
        Garbage3D(garbagelist, BuildingsManager.Instance.GetCanCreateGarbage().AddGarbage3D);
    }

    private void Garbage3D(PriroNex.Garbagelist data, System.Action<Garbage3D> action)
    {
        ResourceMgr.Instance.Load<Object>(data.Resource3DID, (o) =>
        {
            var go = Object.Instantiate(o) as GameObject;
            // parent must already have been created by Init.
            go.transform.SetParent(parent);
            go.transform.localScale = Vector3.one * 5;
            var garbage3D = go.AddComponent<Garbage3D>();
            garbage3D.Init(data);
            // The item starts at scale 5 and pulses to 4 and back, one second each way, endlessly.
            garbage3D.transform.DOScale(Vector3.one * 4, 1).SetLoops(-1, LoopType.Yoyo);
            if (action != null)
            {
                action(garbage3D);
            }
        });
    }

    #endregion

}
