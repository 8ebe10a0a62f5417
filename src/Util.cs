/*
 * Static helpers used across the game. They map world points onto the UI canvas, load prefabs
 * through ResourceMgr and pass the new instance to a callback, cache the Unity Android activity,
 * and pick garbage-can sprite names. Short raycast probes check the four world axes around a
 * transform for Road-layer objects or Building components, and CheckSlope casts eight downward
 * rays around a BoxCollider to test whether the ground is tilted. The parsing helpers turn
 * '|'-separated table strings into int or Vector3 lists, with ';' between vector parts, and the
 * only shared state is the two lazily cached Android handles.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Util
{
    /// <summary>
    /// Filled by GetActivity on its first call and reused after that; it stays null until then.
    /// </summary>
    private static AndroidJavaObject activity;
    private static AndroidJavaClass activityClass;

    /// <summary>
    /// Projects the point to the screen with Camera.main, then back onto the plane of UIMgr's
    /// RectTransform as seen by UIMgr.UICamera, so a UI element placed at the result covers the
    /// world object.
    /// </summary>
    public static Vector3 WorldPostion2UI(Vector3 pos)
    {
        var uiPos = pos;
        Vector3 screenPos = Camera.main.WorldToScreenPoint(pos);
        RectTransformUtility.ScreenPointToWorldPointInRectangle(UIMgr.Instance.GetComponent<RectTransform>(), screenPos, UIMgr.Instance.UICamera, out uiPos);
        return uiPos;
    }


    /// <summary>
    /// Loads the BuildingBox prefab, creates one copy in the load callback and hands it on; a null
    /// action still creates the copy.
    /// </summary>
    public static void CreateBox(System.Action<GameObject> action)
    {
        ResourceMgr.Instance.Load<Object>("Prefabs/BuildingBox", (o) =>
        {
            GameObject go = Object.Instantiate(o) as GameObject;
            action?.Invoke(go);
        });
    }


    /// <summary>
    /// Reads UnityPlayer.currentActivity only on the first call and returns the cached object
    /// afterwards; this works only where the Android Java bridge exists.
    /// </summary>
    static public AndroidJavaObject GetActivity()
    {
        if (activity == null)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
        return activity;
    }

    /// <summary>
    /// 获取 Activity Class
    /// </summary>
    /// <returns></returns>
    static public AndroidJavaClass GetActivityClass()
    {
        if (activityClass == null)
        {
            activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        }
        return activityClass;
    }

    /// <summary>
    /// Same load, instantiate and callback pattern as CreateBox, used here for the BuildingTriggers
    /// prefab.
    /// </summary>
    public static void CreateBuildingTriggers(System.Action<GameObject> action)
    {
        ResourceMgr.Instance.Load<Object>("Prefabs/BuildingTriggers", (o) =>
        {
            GameObject go = Object.Instantiate(o) as GameObject;
            action?.Invoke(go);
        });
    }

    /// <summary>
    /// Returns the Number field of the ExcelDataManager constant-table row found for key.
    /// </summary>
    public static int GetConstNumber(string key)
    {
        return ExcelDataManager.Instance.mConstNumberSerialize.GetConstNumberData(key).Number;
    }

    public static void TweenScaleAnimation(Transform transform)
    {
        // Scales from the current scale up to 1.3 times unit scale in 0.3 s, and the second Yoyo
        // loop plays it back, so after 0.6 s the transform is at its starting scale again.
        transform.DOScale(Vector3.one * 1.3f, 0.3f).SetLoops(2, LoopType.Yoyo);
    }

    /// <summary>
    /// Any value not listed yields an empty string.
    /// </summary>
    public static string GarbagecanSpritePath(GarbageType type)
    {
        string spritePath = "";
        switch (type)
        {
            case GarbageType.ChuYu:
                spritePath = "LaJiTong-03";
                break;
            case GarbageType.KeHui:
                spritePath = "LaJiTong-02";
                break;
            case GarbageType.QiTa:
                spritePath = "LaJiTong-04";
                break;
            case GarbageType.YouHai:
                spritePath = "LaJiTong-01";
                break;
            case GarbageType.Money:
                spritePath = "GoldIcon";
                break;
        }

        return spritePath;
    }


    /// <summary>
    /// Extension that attaches at most one AddBtnAnim per button; later calls return early, so Init
    /// runs only once.
    /// </summary>
    public static void AddBtnAnim(this Button btn, string playerPrefabKey = null)
    {
        if (btn.GetComponent<AddBtnAnim>())
        {
            return;
        }
        btn.gameObject.AddComponent<AddBtnAnim>().Init(btn, playerPrefabKey);
    }


    /// <summary>
    /// Samples a quadratic Bezier through exactly three points (start, handle, end) and returns
    /// reslution + 1 points with both ends included, or null for any other count. With reslution 2,
    /// t is 0, 0.5 and 1, which gives P0, then 0.25·P0 + 0.5·P1 + 0.25·P2, then P2.
    /// </summary>
    public static List<UnityEngine.Vector3> DoMoveBezierPath(List<UnityEngine.Vector3> poslist, int reslution = 10)
    {
        List<Vector3> cache = new List<Vector3>();
        if (poslist.Count != 3)
        {
            return null;
        }
        for (int i = 0; i <= reslution; i++)
        {
            float t = i / (float)reslution;
            Vector3 pos = (1 - t) * (1 - t) * poslist[0] + 2 * (1 - t) * t * poslist[1] + t * t * poslist[2];
            cache.Add(pos);
        }
        return cache;
    }

    #region 垃圾车路线

    // 得到垃圾桶图片路径
    public static string GetSpritePathByGarbageCanId(int GarbageCanId)
    {
        string spritePath = "";
        // The id is cast straight to GarbageType, so it must match the enum values; Money and
        // unknown ids give an empty string here.
        switch ((GarbageType)GarbageCanId)
        {
            case GarbageType.ChuYu:
                spritePath = "LaJiTong-03";
                break;
            case GarbageType.KeHui:
                spritePath = "LaJiTong-02";
                break;
            case GarbageType.QiTa:
                spritePath = "LaJiTong-04";
                break;
            case GarbageType.YouHai:
                spritePath = "LaJiTong-01";
                break;
        }

        return spritePath;
    }

    /// <summary>
    /// Probes the world axes, not the transform's facing, in the order forward, right, back, left,
    /// and stops at the first Road hit.
    /// </summary>
    public static bool CheckNearExistRoad(Transform transform, float distance = 1)
    {
        if (FindRoad(transform, Vector3.forward * distance) != null)
        {
            return true;
        }
        if (FindRoad(transform, Vector3.right * distance) != null)
        {
            return true;
        }
        if (FindRoad(transform, -Vector3.forward * distance) != null)
        {
            return true;
        }
        if (FindRoad(transform, -Vector3.right * distance) != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The ray length is the direction's magnitude, so the vector's length sets the search range;
    /// only the Road layer is tested, and the nearest hit object or null comes back.
    /// </summary>
    public static GameObject FindRoad(Transform transform, Vector3 direction)
    {
        Ray forwardRay = new Ray(transform.position, direction);
        Debug.DrawRay(transform.position, direction, Color.red);
        RaycastHit raycastHit;
        int layerMask = LayerMask.GetMask("Road");
        if (Physics.Raycast(forwardRay, out raycastHit, direction.magnitude, layerMask))
        {
            return raycastHit.collider.gameObject;
        }
        return null;
    }
    /// <summary>
    /// Only the nearest Laystall-layer hit is checked, so if that collider has no Building the
    /// result is null even when a Building lies farther along the ray.
    /// </summary>
    public static Building FindBuilding(Transform transform, Vector3 direction)
    {
        Ray forwardRay = new Ray(transform.position, direction);
        Debug.DrawRay(transform.position, direction, Color.red);
        RaycastHit raycastHit;
        int layerMask = LayerMask.GetMask("Laystall");
        if (Physics.Raycast(forwardRay, out raycastHit, direction.magnitude, layerMask))
        {
            Building building = raycastHit.collider.GetComponent<Building>();
            if (building)
            {
                return building;
            }
        }
        return null;
    }
    /// <summary>
    /// A building hit from two sides is added twice; the list is empty, never null, when nothing is
    /// found.
    /// </summary>
    public static List<Building> FindNearExistBuildings(Transform transform, float distance = 1)
    {
        List<Building> buildings = new List<Building>();
        Building forward = FindBuilding(transform, Vector3.forward * distance);
        if (forward != null)
        {
            buildings.Add(forward);
        }

        Building right = FindBuilding(transform, Vector3.right * distance);
        if (right != null)
        {
            buildings.Add(right);
        }

        Building back = FindBuilding(transform, -Vector3.forward * distance);
        if (back != null)
        {
            buildings.Add(back);
        }

        Building left = FindBuilding(transform, -Vector3.right * distance);
        if (left != null)
        {
            buildings.Add(left);
        }

        return buildings;
    }
    #endregion
    #region Vector3
    /// <summary>
    /// Mathf.RoundToInt sends halves to the even integer, so (2.5, 3.5, -0.5) becomes (2, 4, 0).
    /// </summary>
    public static Vector3 ToIntV3(this Vector3 v3)
    {
        return new Vector3(Mathf.RoundToInt(v3.x), Mathf.RoundToInt(v3.y), Mathf.RoundToInt(v3.z));
    }

    /// <summary>
    /// Reports whether any raycaster of the current EventSystem hits something at this screen
    /// position; an EventSystem must exist.
    /// </summary>
    public static bool IsPointerOverGameObject(Vector2 mousePosition)
    {
        PointerEventData eventData = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);
        eventData.position = mousePosition;
        List<RaycastResult> list = new List<RaycastResult>();
        UnityEngine.EventSystems.EventSystem.current.RaycastAll(eventData, list);
        if (list.Count > 0)
        {
            return true;
        }
        return false;
    }
    #endregion

    //把字符串转换为List<int>
    public static List<int> SplitStr2IntList(string str)
    {
        // "3|5|12" gives [3, 5, 12]; null or empty input gives an empty list, and a non-integer
        // piece makes int.Parse throw.
        List<int> cache = new List<int>();
        if(string.IsNullOrEmpty(str))
        {
            return cache;
        }
        string[] strs = str.Split('|');
        foreach (var item in strs)
        {
            cache.Add(int.Parse(item));
        }
        return cache;
    }

    /// <summary>
    /// 把字符串转换为Vector3
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static Vector3 Str2V3(string str)
    {
        // "1;0;2.5" gives (1, 0, 2.5); any part count other than three logs the string and returns
        // Vector3.zero.
        string[] parts = str.Split(';');

        Vector3 v3 = Vector3.zero;
        if (parts.Length == 3)
        {
            v3 = new Vector3(float.Parse(parts[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture));
        }
        else
        {
            Debug.Log("格式错误请检查：" + str);
        }
        return v3;
    }

    public static List<Vector3> Str2List_V3(string str)
    {
        List<Vector3> cache = new List<Vector3>();
        // An empty string returns an empty list; otherwise each '|' piece goes through Str2V3, so
        // "0;0;0|1;0;1" gives two points.
        if(str=="")
        {
            return cache;
        }
        string[] strs = str.Split('|');
        for (int i = 0; i < strs.Length; i++)
        {
            cache.Add(Str2V3(strs[i]));
        }
        return cache;    
    }


    /// <summary>
    /// Returns true when the ground around the collider is tilted. Eight rays start at the
    /// collider's top height, one unit outside its bounds: from the four corners and from four side
    /// midpoints lined up with the transform's x or z. Each ray is cast straight down up to 100
    /// units on all layers.
    /// </summary>
    public static bool CheckSlope(Transform transform, BoxCollider BoxCollider)
    {
        Ray rayFR = new Ray();//右前按钮发射出的射线
        Ray rayFL = new Ray();//左前按钮发射出的射线
        Ray rayBR = new Ray();//右后按钮发射出的射线
        Ray rayBL = new Ray();//左后按钮发射出的射线
        Ray rayFra = new Ray();//右侧按钮发射出的射线
        Ray rayFla = new Ray();//左侧按钮发射出的射线
        Ray rayBca = new Ray();//后侧按钮发射出的射线
        Ray rayBla = new Ray();//前侧按钮发射出的射线
        RaycastHit hitRF;//明确碰撞处法线向量
        RaycastHit hitRC;
        RaycastHit hitRa;
        RaycastHit hitLF;
        RaycastHit hitLC;
        RaycastHit hitLa;
        RaycastHit hitFC;
        RaycastHit hitBC;
        float angle1 = 0f;//按钮平面法向量与碰撞处法线向量夹角
        float angle2 = 0f;
        float angle3 = 0f;
        float angle4 = 0f;
        float angle5 = 0f;
        float angle6 = 0f;
        float angle7 = 0f;
        float angle8 = 0f;
        float rad = 57.295776f;//用于弧度到角度的转换
        float DownAngleLimit = 1f; ; //用户限制下斜角度

        bool isSloped = false;

        var bounds = BoxCollider.bounds;   //配合射线检测的减一，防止发射线从边缘穿过
        Vector3 v3FR, v3FL, v3RR, v3RL, v3RC, v3LC, v3FC, v3BC;
        // Because each start point lies outside the bounds, no ray can hit this collider itself.
        v3FR.x = bounds.min.x - 1; v3FR.y = bounds.max.y; v3FR.z = bounds.min.z - 1;
        v3FL.x = bounds.max.x + 1; v3FL.y = bounds.max.y; v3FL.z = bounds.min.z - 1;
        v3RR.x = bounds.min.x - 1; v3RR.y = bounds.max.y; v3RR.z = bounds.max.z + 1;
        v3RL.x = bounds.max.x + 1; v3RL.y = bounds.max.y; v3RL.z = bounds.max.z + 1;
        v3RC.x = transform.position.x; v3RC.y = bounds.max.y; v3RC.z = bounds.min.z - 1;
        v3LC.x = transform.position.x; v3LC.y = bounds.max.y; v3LC.z = bounds.max.z + 1;
        v3FC.x = bounds.min.x - 1; v3FC.y = bounds.max.y; v3FC.z = transform.position.z;
        v3BC.x = bounds.max.x + 1; v3BC.y = bounds.max.y; v3BC.z = transform.position.z;


        rayFR.origin = v3FR;
        rayFR.direction = Vector3.down;
        rayFL.origin = v3FL;
        rayFL.direction = Vector3.down;
        rayBR.origin = v3RR;
        rayBR.direction = Vector3.down;
        rayBL.origin = v3RL;
        rayBL.direction = Vector3.down;
        rayFra.origin = v3RC;
        rayFra.direction = Vector3.down;
        rayFla.origin = v3LC;
        rayFla.direction = Vector3.down;
        rayBca.origin = v3FC;
        rayBca.direction = Vector3.down;
        rayBla.origin = v3BC;
        rayBla.direction = Vector3.down;

        // A ray that hits nothing leaves its angle at 0, so missing ground counts as flat. A flat
        // normal (0,1,0) gives dot 1, acos 0, so 0°, while a 5° ramp gives about 5 and passes the
        // 1° limit.
        if (Physics.Raycast(rayFR, out hitRF, 100))
        {
            angle1 = Mathf.Acos(Vector3.Dot(hitRF.normal, Vector3.up)) * rad;
        }
        if (Physics.Raycast(rayFL, out hitLF, 100))
        {
            angle2 = Mathf.Acos(Vector3.Dot(hitLF.normal, Vector3.up)) * rad;
        }
        if (Physics.Raycast(rayBR, out hitRC, 100))
        {
            angle3 = Mathf.Acos(Vector3.Dot(hitRC.normal, Vector3.up)) * rad;
        }
        if (Physics.Raycast(rayBL, out hitLC, 100))
        {
            angle4 = Mathf.Acos(Vector3.Dot(hitLC.normal, Vector3.up)) * rad;
        }
        if (Physics.Raycast(rayFra, out hitRa, 100))
        {
            angle5 = Mathf.Acos(Vector3.Dot(hitRa.normal, Vector3.up)) * rad;
        }
        if (Physics.Raycast(rayFla, out hitLa, 100))
        {
            angle6 = Mathf.Acos(Vector3.Dot(hitLa.normal, Vector3.up)) * rad;
        }
        if (Physics.Raycast(rayBca, out hitFC, 100))
        {
            angle7 = Mathf.Acos(Vector3.Dot(hitFC.normal, Vector3.up)) * rad;
        }
        if (Physics.Raycast(rayBla, out hitBC, 100))
        {
            angle8 = Mathf.Acos(Vector3.Dot(hitBC.normal, Vector3.up)) * rad;
        }
        // A single probe steeper than DownAngleLimit is enough to mark the spot as sloped.
        if (angle1 > DownAngleLimit ||
            angle2 > DownAngleLimit ||
            angle3 > DownAngleLimit ||
            angle4 > DownAngleLimit ||
            angle5 > DownAngleLimit ||
            angle6 > DownAngleLimit ||
            angle7 > DownAngleLimit ||
            angle8 > DownAngleLimit)
        {
            isSloped = true;//下斜角度改变就返回一个true
        }
        else
        {
            isSloped = false;//下斜角度不变就返回一个false
        }


        return isSloped;
    }

}
