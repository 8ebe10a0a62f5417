/*
 * Forwards drag events on each 3D litter item to GameOneView and stores the item's table row; at
 * drag start it registers itself as the dragged item. Reduce lowers the global litter count and
 * removes the item from its building when one holds it, then always destroys the object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Garbage3D : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    [HideInInspector]
    public PriroNex.Garbagelist mGarbagelist = null;
    public void Init(PriroNex.Garbagelist data)
    {
        mGarbagelist = data;

    }
    #region operation
    public void OnBeginDrag(PointerEventData eventData)
    {
        // The view must know which item is being dragged before its own OnBeginDrag runs.
        GameOneView.Instance.mGarbage3D = this;
        GameOneView.Instance.OnBeginDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        GameOneView.Instance.OnEndDrag(eventData);

    }

    public void OnDrag(PointerEventData eventData)
    {
        GameOneView.Instance.OnDrag(eventData);
    }

    #endregion

    public void AddBuilding(Building building)
    {
        mBuilding = building;
    }

    private Building mBuilding;
    public void Reduce()
    {
        if (mBuilding != null)
        {
            GameOne.Instance.ReduceGarbageCount();
            mBuilding.ReduceGarbage3D(this);
        }
        Destroy(gameObject);
    }
}
