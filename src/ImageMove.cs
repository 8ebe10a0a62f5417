/*
 * Lets the player drag a UI element with the pointer while keeping its world position inside a
 * fixed rectangle. Begin, drag and end all run the same placement routine. The offset chosen at
 * drag start decides whether the grab point stays under the pointer or the pivot jumps onto it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
//图片拖动的组件
public class ImageMove : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [Header("是否精准拖拽")]
    public bool m_isPrecision = false;
    /// <summary>
    /// 触点和图片中心点之间的偏移量
    /// </summary>
    private Vector3 m_offset;
    private RectTransform m_rt;
    
    /// <summary>
    /// 图片拖动的范围
    /// </summary>
    public int minPosX;
    public int maxPosX;
    public int minPosY;
    public int maxPosY;
    void Start ()
    {
        m_rt = gameObject.GetComponent<RectTransform>();
    }
    /// <summary>
    /// 开始拖动
    /// </summary>
    /// <param name="eventData"></param>
    public void OnBeginDrag(PointerEventData eventData)
    {        
        // Precision mode remembers where inside the element it was grabbed, so the element does
        // not jump on the first move.
        if (m_isPrecision)
        {           
            //将屏幕坐标转为世界坐标
            RectTransformUtility.ScreenPointToWorldPointInRectangle(m_rt, eventData.position, eventData.pressEventCamera, out var globalMousePos);
            //计算偏移量
            m_offset = transform.position - globalMousePos;
        }
        else
        {
            m_offset = Vector3.zero;
        }       
        SetDraggedPosition(eventData);
    }
    /// <summary>
    /// 拖动过程中调用
    /// </summary>
    /// <param name="eventData"></param>
    public void OnDrag(PointerEventData eventData)
    {
        SetDraggedPosition(eventData);
    }
    /// <summary>
    /// 拖动结束
    /// </summary>
    /// <param name="eventData"></param>
    public void OnEndDrag(PointerEventData eventData)
    {
        SetDraggedPosition(eventData);
    }

    private void SetDraggedPosition(PointerEventData eventData)
    {
        // If the pointer cannot be projected onto the element's plane, the position stays
        // unchanged. The bounds are world coordinates; with minPosX 0 and maxPosX 500, a target x
        // of 620 becomes 500.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_rt, eventData.position, eventData.pressEventCamera, out var globalMousePos))
        {
            Vector3 newPos = globalMousePos + m_offset;
            newPos.x = Mathf.Clamp(newPos.x, minPosX, maxPosX);
            newPos.y = Mathf.Clamp(newPos.y, minPosY, maxPosY);
            m_rt.position = newPos;
        }
        
    }
}
