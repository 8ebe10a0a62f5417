/*
 * Thin layer over Unity's PlayerPrefs that also defines how the game is saved. GarbageData is
 * stored as one JSON string under the GarbageData key, and a first run builds a new save from
 * default building and road assets. The string constants are keys used elsewhere, such as
 * CurrentGuideStep in GuideManager and the GuideBuilding prefix that BuildingPosData joins with a
 * building id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerPrefsManager
{
    /// <summary>
    /// 当前引导步骤
    /// </summary>
    public const string CurrentGuideStep = "CurrentGuideStep";
    /// <summary>
    /// 在线时长
    /// </summary>
    public const string OnlineTime = "OnlineTime";
    /// <summary>
    /// 玩家ID
    /// </summary>
    public const string UserIdDataResponeKey = "UserIDDataRespone";

    /// <summary>
    /// 游戏数据
    /// </summary>
    public const string GarbageDataKey = "GarbageData";
    /// <summary>
    /// 按钮展示动画
    /// </summary>
    public const string AddBtnAnim = "AddBtnAnim";

    public const string BuildingVideo = "GuideBuilding";
    /// <summary>
    /// 当日在线时长
    /// </summary>

    public static float GetOnlineTime()
    {
        // The key starts with today's date, so each day keeps its own total starting at 0. The '/'
        // in the format is replaced by the current culture's date separator.
        return GetFloat(System.DateTime.Now.ToString("yyyy/MM/dd") + OnlineTime, 0);
    }

    public static void SetOnlineTime(float f)
    {
        SetFloat(System.DateTime.Now.ToString("yyyy/MM/dd") + OnlineTime, f);
    }


    /// <summary>
    /// 获取游戏数据
    /// </summary>
    /// <returns></returns>
    public static GarbageData GetGarbageData()
    {
        string dataStr = GetString(GarbageDataKey, "");
        // A null result is treated as having no save, and a new game is built.
        GarbageData data = JsonUtility.FromJson<GarbageData>(dataStr);
        if (data == null)
        {
            data = new GarbageData();
            for (int i = 0; i < data.GarbageList.Length; i++)
            {
                // Every garbage slot starts with 3.
                data.GarbageList[i] = 3;
            }
            // The defaults load asynchronously and fill this same object later, so the returned
            // object may not have them yet. The save is written only after both lists arrive,
            // buildings first, then roads.
            ResourceMgr.Instance.Load("DefaultBuildingPosDataList", (TextAsset asset) => 
            {
                Debug.Log("DefaultBuildingPosDataList:" + asset.text);
                DefaultBuildingPosDataList list = JsonUtility.FromJson<DefaultBuildingPosDataList>(asset.text);
                data.BuildingPosDatas.AddRange(list.list);
                ResourceMgr.Instance.Load("DefaultRoadDataList", (TextAsset roadAsset) =>
                {
                    Debug.Log("DefaultRoadDataList:" + roadAsset.text);
                    DefaultRoadDataList roadList = JsonUtility.FromJson<DefaultRoadDataList>(roadAsset.text);
                    data.AddRoads(roadList.list);
                });
            });
        }    
        return data;
    }

    /// <summary>
    /// 存储游戏数据
    /// </summary>
    /// <param name="data"></param>
    public static void SetGarbageData(GarbageData data)
    {
        // Writes every serializable field; RoadDataDic, a dictionary, is not included.
        string json = JsonUtility.ToJson(data);
        SetString(GarbageDataKey, json);
    }

    #region PlayerPrefs
    public static int GetInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static string GetString(string key, string defaultValue = "")
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static float GetFloat(string key, float defaultValue = 0f)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    /// <summary>
    /// In the setters the second argument is the value stored.
    /// </summary>
    public static void SetInt(string key, int value = 0)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static void SetString(string key, string value = "")
    {
        PlayerPrefs.SetString(key, value);
    }

    public static void SetFloat(string key, float value = 0f)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public static  void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    #endregion
}
