/*
 * Makes a UI garbage image draggable and reports where it was dropped. In reset mode it remembers
 * its start position and snaps back when dropped on anything other than a TrashCanBtn. In the
 * other mode its name stays visible and a caller can move it to the mouse with SetPosition. On a
 * valid drop it hides itself and passes its data and the bin to OnDragEnd. In non-reset mode that
 * bin can be null.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GarbageImaMove : MonoBehaviour,
    IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private RectTransform rect;

    [HideInInspector]
    public Vector3 startPos;
    bool bReset = true;

    public Action<PriroNex.Garbagelist> OnDragAction;//拖拽中的事件
    public Action<PriroNex.Garbagelist, TrashCanBtn> OnDragEnd;//拖拽结束的事件

    public Text TextName;
    public Image ImageBG;

    PriroNex.Garbagelist mData;
    private void Awake()
    {
        TextName.gameObject.SetActive(false);
        rect = GetComponent<RectTransform>();
    }
    void Start()
    {
        
    }

    public void Init(PriroNex.Garbagelist data, Action<PriroNex.Garbagelist> onDrag, Action<PriroNex.Garbagelist, TrashCanBtn> onDragEnd)
    {
        Init(data);
        AddListener(onDrag, onDragEnd);
        // When the guide check for step 9 passes, the guide shows with a hand pointing at this
        // image.
        if (GuideManager.Instance.CheckShowGuide(GarbageSortPanel.GuideStep))
        {
            GuideManager.Instance.ShowGuide(GarbageSortPanel.GuideStep);
            GuideManager.Instance.ShowHand(transform.GetComponent<RectTransform>());
        }

    }

    public void Init(PriroNex.Garbagelist data , bool reset=true)
    {
        mData = data;
        TextName.text = mData.GarbageName;
        bReset = reset;
        if (bReset)
        {
            // startPos is captured only in reset mode. It is the point restored after a missed
            // drop and on a focus change.
            startPos = rect.localPosition;
        }
        else
        {
            TextName.gameObject.SetActive(true);
        }
        ResourceMgr.Instance.LoadSprite(mData.ResourceID, (sprite) =>
        {
            {
                ImageBG.sprite = sprite;
            }
        });
    }
    public void AddListener(Action<PriroNex.Garbagelist> onDrag, Action<PriroNex.Garbagelist, TrashCanBtn> onDragEnd)
    {
        OnDragAction = onDrag;
        OnDragEnd = onDragEnd;
    }

    //垃圾bg位置设置到鼠标位置中心
    public void SetPosition()
    {
        Vector3 globalMousePos;
        // Maps the screen point to a world point on the image's plane using the UI camera. If the
        // point cannot be mapped, the position stays unchanged.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(rect, Input.mousePosition, UIMgr.Instance.UICamera, out globalMousePos))
        {
            rect.position = globalMousePos;
        }
    }
    /// <summary>
    /// Runs on both focus gain and focus loss. In reset mode it clears the drag look and moves the
    /// image back to startPos; the other mode has no startPos and keeps its name.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus)
    {
        if (!bReset)
        {
            return;
        }
        TextName.gameObject.SetActive(false);
        transform.GetComponent<Image>().raycastTarget = true;
        transform.localPosition = startPos;
    }

    //拖拽时需要的设置
    private void SetPosition(PointerEventData eventData)
    {
        Vector3 globalMousePos;
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(rect, eventData.position, eventData.pressEventCamera, out globalMousePos))
        {
            rect.position = globalMousePos;
        }
    }
    //开始
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Moves the parent to the end of its siblings so the dragged image draws above the others.
        transform.parent.SetAsLastSibling();

        TextName.gameObject.SetActive(true);
        // Without this, the image itself would be pointerEnter at drop time and a bin under it
        // would never be found.
        transform.GetComponent<Image>().raycastTarget = false;
        SetPosition(eventData);
        if (GuideManager.Instance.EqualCurStep(GarbageSortPanel.GuideStep))
        {
            EventManager.Broadcast(EventType.ResetTalkPanel,null);
        }
    }

    //拖拽中
    public void OnDrag(PointerEventData eventData)
    {
        SetPosition(eventData);
        OnDragAction?.Invoke(mData);
    }

    //拖拽结束
    public void OnEndDrag(PointerEventData eventData)
    {
        SetPosition(eventData);
        TextName.gameObject.SetActive(false);
        transform.GetComponent<Image>().raycastTarget = true;
        // If dropped over no UI object, a reset image returns to startPos; the other stays where it was released.
        if (eventData.pointerEnter == null)
        {
            if (bReset)
            {
                transform.localPosition = startPos;
            }
            return;
        }
        TrashCanBtn mTrashCan = eventData.pointerEnter.GetComponent<TrashCanBtn>();
        //如果没有碰到垃圾桶并且reset定义为true时，使其返回原位
        if (mTrashCan == null && bReset)
        {
            transform.localPosition = startPos;
            return;
        }
        gameObject.SetActive(false);
        OnDragEnd?.Invoke(mData, mTrashCan);
        
    }
}
