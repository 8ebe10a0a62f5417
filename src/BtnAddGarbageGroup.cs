/*
 * A popup that follows a garbage dump or garbage mountain on screen and spawns one BtnAddGarbage
 * for each garbage type with a nonzero amount. Each UpdateUIPos broadcast moves it back over its
 * target. When a child button finishes its animation, OnClickBtnGarbage drops it from the list and
 * clears that type either through the dump or directly in the mountain's state data. The popup
 * then hides the rotating image at one remaining button and destroys itself at none. Guide step 10
 * is shown on Init and advanced by the first dump collection.
 */
using System.Collections.Generic;
using UnityEngine;

public class BtnAddGarbageGroup : MonoBehaviour
{
    public Transform target;
    
    public GarbageDataBase mGarbageData;

    public GameObject PrefabBtnGarbage;
    public GameObject Rotate_Image;

    public const int GuideStep = 10;
    
    private GarbageDumpBase curGarbageDumpBase;
    private DumpType curDumpType;
    private GarbageStateData curGarbageStateData;
    public List<BtnAddGarbage> list= new List<BtnAddGarbage>();
    private void Awake()
    {

        Rotate_Image.SetActive(true);
        PrefabBtnGarbage.SetActive(false);
    }

    private void OnEnable()
    {

        EventManager.AddListener(EventType.UpdateUIPos, UpdateUIPos);
    }

    private void OnDisable()
    {

        EventManager.RemoveListener(EventType.UpdateUIPos, UpdateUIPos);
    }

    /// <summary>
    /// The world position is projected to the screen through the main camera, then into the UI root
    /// rectangle through the UI camera. With no target, the position is left unchanged.
    /// </summary>
    private void UpdateUIPos(object obj)
    {
        if (target != null)
        {
            Vector3 screenCoord = Camera.main.WorldToScreenPoint(target.position);
            RectTransformUtility.ScreenPointToWorldPointInRectangle(UIMgr.Instance.GetComponent<RectTransform>(), screenCoord, UIMgr.Instance.UICamera, out Vector3 worldCoord);
            transform.position = worldCoord;
        }
    }

    public void Init(GarbageDumpBase dump,System.Action<BtnAddGarbageGroup> click)
    {
        curGarbageDumpBase = dump;
        target = dump.transform;

        // The `as` cast yields null for anything that is not a GarbageDump, so every other
        // GarbageDumpBase is handled as a mountain.
        if (dump as GarbageDump != null)
        {
            curDumpType = DumpType.Dump;
        }
        else
        {
            curDumpType = DumpType.Mountain;
        }

        curGarbageStateData = curGarbageDumpBase.GarbageStateData;

        // A first placement comes from Util. It is recomputed by UpdateUIPos once the buttons
        // exist.
        transform.position = Util.WorldPostion2UI(target.position);
        mGarbageData = dump.GarbageStateData.GarbageData;
        CreateBtnAddGarbage();

        UpdateUIPos(null);
        // When the guide step is due, the camera pans to the dump first. The guide and the hand
        // pointing at this popup appear only in the pan's completion callback.
        if (GuideManager.Instance.CheckShowGuide(GuideStep))
        {
            CameraController.Instance.SetTargetPos(dump.transform.position, () =>
            { 
                GuideManager.Instance.ShowGuide(GuideStep);
                GuideManager.Instance.ShowHand(transform.GetComponent<RectTransform>());
            });
        }
    }

    private void Guide(object obj)
    {
    }

    void CreateBtnAddGarbage()
    {
        list = new List<BtnAddGarbage>();

        // Index i is cast to GarbageType and zero entries are skipped, so {3,0,5,0} creates
        // buttons for type indices 0 and 2.
        for (int i = 0; i < mGarbageData.GarbageList.Length; i++)
        {
            if (mGarbageData.GarbageList[i] != 0)
            {
                list.Add(CreateBtnAddGarbage(mGarbageData, (GarbageType)i));
            }
        }
    }

    BtnAddGarbage CreateBtnAddGarbage(GarbageDataBase data, GarbageType type)
    {
        GameObject go = Instantiate(PrefabBtnGarbage, transform);
        // Integer Random.Range excludes its upper bound, so each offset lies in -20..19. This
        // scatters overlapping buttons.
        go.transform.localPosition = new Vector3(Random.Range(-20, 20), Random.Range(-20, 20), 0);
        go.SetActive(true);
        BtnAddGarbage btn = go.GetComponent<BtnAddGarbage>();
        // Every button shares the same data object and reports back to OnClickBtnGarbage.
        btn.Init(data,type, OnClickBtnGarbage);
        return btn;
    }

    void OnClickBtnGarbage(BtnAddGarbage btn)
    {
        // The button is removed before the count checks below, so the counts reflect the buttons
        // still waiting.
        list.Remove(btn);
        if (curDumpType == DumpType.Dump)
        {

            // The guide step advances only when collecting from a dump, not from a mountain.
            if (GuideManager.Instance.FinishCurStep(GuideStep))
            {
                GuideManager.Instance.ShowNextGuide(GuideStep);
            }
            var dump = curGarbageDumpBase as GarbageDump;
            dump.DeleteGarbage((int) btn.curGarbageType);
        }
        else
        {
            // For a mountain, the type's slot in the shared state data is zeroed and the game data
            // refreshed. The mountain record is removed once its total reaches zero.
            curGarbageStateData.GarbageData.GarbageList[(int) btn.curGarbageType] = 0;
            GameManager.Instance.MData.UpdateGarbageByMountain();
            if (curGarbageStateData.GarbageData.AllGarbage == 0)
            {
                GameManager.Instance.MData.RemoveGarbageByMountain(curGarbageStateData);
            }
        }

        // With one button left, the rotating image is hidden. With none left, the whole popup is
        // destroyed.
        if (list.Count==1)
        {
            Rotate_Image.SetActive(false);
        }
        if (list.Count == 0)
        {
            Destroy(gameObject);
        }
    }
}
