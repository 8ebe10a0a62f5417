/*
 * An Image that blocks raycasts everywhere except inside its child "Hole", letting clicks in that
 * area through to what lies beneath.
 */
using UnityEngine;
using UnityEngine.UI;

public class holeImage : Image
{
    public RectTransform hole;
    protected override void Awake()
    {
        base.Awake();
        hole = transform.Find("Hole").GetComponent<RectTransform>();
    }
    public override bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        if (hole == null)
        {
            // Re-found when the field is null; a missing "Hole" child throws here.
            hole = transform.Find("Hole").GetComponent<RectTransform>();
        }
        if (RectTransformUtility.RectangleContainsScreenPoint(hole, screenPoint, eventCamera))

            return false;

        return true;
    }
}
