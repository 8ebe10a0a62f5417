/*
 * Picks the garbage items for a sorting round from the garbage table. The constructor groups every
 * table entry by GarbageType. RadmonChooseGarbageData draws 12 distinct items by weighted type
 * while the player's GarbageDumpState holds 80 entries or fewer, and four distinct items from
 * every type after that. Both results are shuffled before they are returned.
 */
using PriroNex;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GarbageSortManager 
{
    private static GarbageSortManager instance;
    public static GarbageSortManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GarbageSortManager();
            }
            return instance;
        }
    }

    public SortMode CurMode = SortMode.Difficult;

    public int GarbageMax = 12;
    public Dictionary<int, List<Garbagelist>> Dic_Type_GarbageList = new Dictionary<int, List<Garbagelist>>();

    private Dictionary<int, Garbagelist> Dic_ID_Garbage = new Dictionary<int, PriroNex.Garbagelist>();

    private List<Garbagelist> Garbagelists = new List<Garbagelist>();

    private GarbageSortManager()
    {
        Dic_ID_Garbage = ExcelDataManager.Instance.mGarbagelistSerialize.DicGarbagelists;
        Garbagelists = ExcelDataManager.Instance.mGarbagelistSerialize.mGarbagelists;
        foreach (Garbagelist data in Dic_ID_Garbage.Values)
        {
            if (!Dic_Type_GarbageList.ContainsKey(data.GarbageType))
            {
                Dic_Type_GarbageList.Add(data.GarbageType, new List<Garbagelist>());
            }
            Dic_Type_GarbageList[data.GarbageType].Add(data);
        }
    }

    public List<Garbagelist> RadmonChooseGarbageData()
    {
        // For example, 80 entries still gives the 12-item draw, while 81 switches to four per
        // type.
        if (GameManager.Instance.MData.GarbageDumpState.Count <= 80)
        {
            return RadmonGarbageDataLevel1();
        }
        return RadmonGarbageDataLevel2();
    }

    private List<Garbagelist> RadmonGarbageDataLevel2()
    {
        List<Garbagelist> garbages = new List<Garbagelist>();

        foreach (List<Garbagelist> mlist in Dic_Type_GarbageList.Values)
        {
            int k = 0;
            // Keeps drawing until four distinct items of this type are taken, so each type's list
            // needs at least four entries.
            while (k < 4)
            {
                int index = UnityEngine.Random.Range(0, mlist.Count);
                if (!garbages.Contains(mlist[index]))
                {
                    garbages.Add(mlist[index]);
                    k++;
                }
            }
        }
        garbages = RandomSortList<Garbagelist>(garbages);
        return garbages;
    }
    public List<T> RandomSortList<T>(List<T> ListT)
    {
        // Each item is inserted at a uniformly random slot among the Count + 1 open ones, which
        // gives a uniform shuffle. For example, with A then B, B lands before or after A with even
        // odds.
        System.Random random = new System.Random();
        List<T> newList = new List<T>();
        foreach (T item in ListT)
            newList.Insert(random.Next(newList.Count + 1), item);
        return newList;
    }
    
    private List<Garbagelist> RadmonGarbageDataLevel1()
    {
        List<Garbagelist> garbages = new List<Garbagelist>();

        for (int i = 0; i < GarbageMax;)
        {
            List<Garbagelist> mList;
            int rand = UnityEngine.Random.Range(0, 100);
            // A roll of 0-99 picks the type: 0-21 gives type 2 (22%); 22-47 gives type 0, 48-73
            // gives type 1 and 74-99 gives type 3 (26% each). All four keys must exist.
            if (rand < 22)
            {
                mList = Dic_Type_GarbageList[2];
            }
            else if (rand >= 22 && rand < 48)
            {
                mList = Dic_Type_GarbageList[0];
            }
            else if (rand >= 48 && rand < 74)
            {
                mList = Dic_Type_GarbageList[1];
            }
            else
            {
                mList = Dic_Type_GarbageList[3];
            }
            bool added = false;
            // Redraws within the chosen type until it finds an item not yet taken, so the 12 items
            // are distinct. i advances only on a success.
            while (!added)
            {
                rand = UnityEngine.Random.Range(0, mList.Count);
                if (!garbages.Contains(mList[rand]))
                {
                    garbages.Add(mList[rand]);
                    added = true;
                    i++;
                }
            }
        }

        garbages = RandomSortList<Garbagelist>(garbages);
        return garbages;
    }
}
