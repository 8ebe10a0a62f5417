/*
 * Handles the garbage-sorting drag for the current Garbage3D. Its drag methods show a floating
 * GarbageImaMove in non-reset mode that follows the mouse, reveal the bins and lock the camera. On
 * drop, the bin is read from the UI object under the pointer. A matching bin rewards two units of
 * that type through a spawned BtnAddGarbage, and a wrong bin shows the item's description. In both
 * cases the Garbage3D is reduced.
 */
using PriroNex;
using UnityEngine;
using UnityEngine.UI;

// 垃圾分拣小游戏
public class GameOneView : BaseView
{
    /// <summary>
    /// Set in Awake to the most recently awakened view.
    /// </summary>
    public static GameOneView Instance;
    [SerializeField]
    private GarbageImaMove mGarbageImaMove;
    [SerializeField]
    private GameObject prefabAddGarbage;
    [SerializeField]
    private GameObject parentGarbageCans;
    [HideInInspector]
    public Garbage3D mGarbage3D;
    private void Awake()
    {
        Instance = this;
        mGarbageImaMove.gameObject.SetActive(false);
        parentGarbageCans.SetActive(false);
        prefabAddGarbage.SetActive(false);
    }

    public void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (GuideManager.Instance.EqualCurStep(GameOne.GuideStep))
        {
            EventManager.Broadcast(EventType.ResetTalkPanel, null);
        }
        mGarbageImaMove.gameObject.SetActive(true);
        // With reset false, the image keeps its name visible and is moved by SetPosition from the
        // mouse, instead of returning to a start point.
        mGarbageImaMove.Init(mGarbage3D.mGarbagelist, false);
        mGarbageImaMove.SetPosition();
        parentGarbageCans.gameObject.SetActive(true);
        BuildingsManager.Instance.CameraCannotMove = true;
    }

    public void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        mGarbageImaMove.gameObject.SetActive(false);
        // When the pointer is over no object at all, OnDragEnd only hides the bins and frees the camera.
        if (eventData.pointerEnter == null)
        {
            OnDragEnd(null);
            return;
        }
        TrashCanBtn mTrashCan = eventData.pointerEnter.GetComponent<TrashCanBtn>();
        OnDragEnd(mTrashCan);
    }


    public void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        mGarbageImaMove.SetPosition();
    }

    private void OnDragEnd(TrashCanBtn trashCanBtn)
    {
        if (trashCanBtn != null)
        {
            // The item's GarbageType number is compared with the bin's type cast to int, so both
            // must use the same numbering.
            if (mGarbage3D.mGarbagelist.GarbageType == (int)trashCanBtn.type)
            {
                AudioManager.Instance.PlayAudio(10);
                GameObject go = GameObject.Instantiate(prefabAddGarbage);
                go.SetActive(true);
                go.transform.SetParent(this.transform);
                go.transform.localScale = Vector3.one;

                go.transform.position = trashCanBtn.transform.position;
                GarbageDataBase dataBase = new GarbageDataBase();
                dataBase.GarbageList[(int)trashCanBtn.type] = 2;
                go.GetComponent<BtnAddGarbage>().Init(dataBase, trashCanBtn.type);
                // The spawned button is clicked at once, so the reward of 2 is granted straight
                // away at the bin's position.
                go.GetComponent<BtnAddGarbage>().DoOnClick();
            }
            else
            {
                AudioManager.Instance.PlayAudio(9);
                EventManager.Broadcast(EventType.ShowTextContent, mGarbage3D.mGarbagelist.Description);
            }
            // Runs for right and wrong drops alike. A drop on something that is not a bin consumes
            // nothing.
            mGarbage3D.Reduce();
            if (GuideManager.Instance.EqualCurStep(GameOne.GuideStep))
            {
                GuideManager.Instance.FinishCurStepAndShowGuide();
            }
        }

        mGarbageImaMove.gameObject.SetActive(false);
        parentGarbageCans.gameObject.SetActive(false);
        BuildingsManager.Instance.CameraCannotMove = false;
    }
}
