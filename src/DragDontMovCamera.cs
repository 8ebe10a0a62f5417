/*
 * Raises BuildingsManager.CameraCannotMove from drag start to drag end on this element, the same
 * flag BtnFactory sets while dragging.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragDontMovCamera : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{

    public void OnBeginDrag(PointerEventData eventData)
    {
        BuildingsManager.Instance.CameraCannotMove = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        BuildingsManager.Instance.CameraCannotMove = false;
    }
}
