/*
 * Stores serializable garbage counts in four type slots; AllGarbage is recomputed as their sum on
 * every read.
 */
using UnityEngine;

/// <summary>
/// 基本数据  属性拆分储存（所有的都能用到的属性）
/// </summary>
//<!>不同的垃圾仓库存储垃圾不同所以默认为0
[System.Serializable]
public class GarbageDataBase
{
    [HideInInspector]
    public int[] GarbageList = new int[4];
    public int AllGarbage
    {
        get
        {
            int allgarbage = 0;
            // Example: slots {2,0,3,1} give 2+0+3+1 = 6.
            for (int i = 0; i < GarbageList.Length; i++)
            {
                allgarbage += GarbageList[i];
            }
            return allgarbage;
        }
    }
}
