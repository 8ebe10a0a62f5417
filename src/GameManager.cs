/*
 * Runs a persistent MonoBehaviour singleton that loads the saved GarbageData at startup and routes
 * money, garbage, building and experience changes through it. Awake sets Instance first, then
 * loads the config tables, the save data and the ads manager, and marks the object to survive
 * scene loads. Most methods forward to MData; some broadcast UI refresh events and several only
 * save. CheckLastLogIn compares a stored day string with today.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 游戏管理,单例
/// 控制游戏状态的开始结束
/// 游戏存档，数据变更都同步数据后存档
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    public GarbageData MData;

    public bool IsGuide = false;
    private void Awake()
    {
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "umeng");

        // Instance is assigned before the other managers initialize, so code they run during Init
        // can already reach GameManager.Instance.
        Instance = this;
        ExcelDataManager.Instance.Init();
        MData = PlayerPrefsManager.GetGarbageData();
        AdsManager.Instance.Init();//广告
        DontDestroyOnLoad(this);
        CheckLastLogIn();
    }


    public T AddManager<T>() where T : MonoBehaviour
    {
        return gameObject.AddComponent<T>();
    }

    public void AddGarbageData(GarbageDataBase data)
    {
        MData.AddGarbageData(data);
        // The new total is sent as a string payload, while ConsumGarbage broadcasts the same event
        // with no payload.
        EventManager.Broadcast(EventType.UpdateGarbageText, MData.AllGarbage.ToString());
    }
    /// <summary>
    /// 获得金钱
    /// </summary>
    /// <param name="money"></param>
    public void AddMoney(int money)
    {
        MData.AddMoney(money);
    }

    public void AddBuilding(BuildingPosData data)
    {
        MData.AddBuilding(data);
        EventManager.Broadcast(EventType.UpdateBuilding);
    }

    /// <summary>
    /// 垃圾仓库产生垃圾运送至垃圾车中
    /// </summary>
    /// <param name="data"></param>
    public void ReduceGarbageDump(GarbageStateData data)
    {
        MData.ReduceGarbageDump(data);
    }

    /// <summary>
    /// 垃圾山的垃圾运送后
    /// </summary>
    /// <param name="data"></param>
    public void AddGarbageByMountain(GarbageStateData data)
    {
        MData.AddGarbageByMountain(data);
    }
    /// <summary>
    /// 固定垃圾数量之一
    /// </summary>
    /// <param name="type"></param>
    public bool CheckGarbageEnough(int type, int num)
    {
        // An out-of-range type throws.
        return MData.GarbageList[type] >= num;


    }
    public void ConsumGarbage(int type, int num)
    {
        // The subtraction is unconditional, so the count can go below zero unless
        // CheckGarbageEnough passed first.
        MData.GarbageList[type] -= num;
        MData.SaveData();
        EventManager.Broadcast(EventType.UpdateGarbageText);
    }

    public void AddExp(int exp)
    {
        MData.AddExp(exp);
    }

    public void UpdateBuildingGenerate()
    {
        MData.SaveData();
    }
    /// <summary>
    /// 不存储只保存
    /// </summary>
    public void SaveData()
    {
        MData.SaveData();
    }
    /// <summary>
    /// 视觉前台已经修改好了　只需要存入数据库就可以，不需要通知到前台修改
    /// </summary>
    public void ModifyBuildingPos()
    {
        MData.SaveData();
    }

    /// <summary>
    /// 检测上一次登录的具体时间是否已经经过一天
    /// </summary>
    public int CheckLastLogIn()
    {
        Debug.Log("上次登录日期：" + PlayerPrefs.GetString("LastLogIn"));
        string lastLogIn = PlayerPrefs.GetString("LastLogIn", "");
        // Returns -1 when no previous login is stored.
        if (lastLogIn.CompareTo("") == 0)
        {
            return -1;
        }
        // The string is parsed as four year digits, two month digits, then the day.
        int Year = int.Parse(lastLogIn.Remove(4));
        int Month = int.Parse(lastLogIn.Remove(0, 4).Remove(2));
        int Day = int.Parse(lastLogIn.Remove(0, 6));
        System.DateTime lastDay = new System.DateTime(Year, Month, Day);
        System.DateTime curTime = System.DateTime.Now;
        // Days counts whole days from midnight of the stored day to now. For example, 30 hours
        // gives 1 and returns 1, while 50 hours gives 2 and returns -1. A future stored day gives
        // a negative value and also returns -1.
        int daysPassed = (curTime - lastDay).Days;
        if (daysPassed == 1)
        {
            return 1;
        }
        else if (daysPassed == 0)
        {
            return 0;
        }
        return -1;
    }
}
