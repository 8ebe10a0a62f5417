/*
 * Keeps a lazily created singleton that counts garbage-mountain sorts per calendar day in
 * PlayerPrefs and decides from that count whether another sort is allowed.
 */
using UnityEngine;

public class GarbageMountainManager
{
    private static GarbageMountainManager instance;
    /// <summary>
    /// 一天品字道具最大使用次数
    /// </summary>
    private const string MountainSortCountStr = "MountainSortCountStr";
    private int curCount = 0;
    public int MaxStep1 = 5;
    public int MaxStep2 = 10;


    public static GarbageMountainManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GarbageMountainManager();
            }
            return instance;
        }
    }

    private GarbageMountainManager()
    {
        // The count is read from a date-prefixed key, so each new day starts its own tally.
        curCount = PlayerPrefsManager.GetInt(System.DateTime.Now.ToShortDateString() + MountainSortCountStr);
    }

    public void AddCount()
    {
        curCount++;
        PlayerPrefsManager.SetInt(System.DateTime.Now.ToShortDateString() + MountainSortCountStr, curCount);
    }

    public bool IsCanSort()
    {
        // Read again under today's key, so a new day starts its own tally while the game runs.
        curCount = PlayerPrefsManager.GetInt(System.DateTime.Now.ToShortDateString() + MountainSortCountStr);
        // Example: with 30 saved states and curCount 7, the first branch fails because 7 ≥ 5. The
        // second branch passes because 7 < 10, so the result is true.
        if (GameManager.Instance.MData.GarbageDumpState.Count < 40 && curCount < MaxStep1)
        {
            return true;
        }
        else if (curCount < MaxStep2)
        {
            return true;
        }
        return false;
    }
}
