/*
 * Highlights one target during a guide step by giving this image's material a center point in
 * canvas-local coordinates and a size value that eases each frame from the farthest canvas corner
 * down to half the target's diagonal. Init(UpdateTargetPosData) picks the target: a RectTransform
 * used directly, or a world Transform over which Child is moved and sized, with Child then used as
 * the target. Raycasts pass through the target and hit the image everywhere else. While enabled,
 * each UpdateUIPos broadcast reapplies the stored data; disabling clears it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Guide : Image
{
    /// <summary>
    /// Area that lets raycasts through; while null, IsRaycastLocationValid returns false
    /// everywhere, so the image catches no raycasts at all.
    /// </summary>
    public RectTransform targetRectTransform;
    public Transform targetTran;
    /// <summary>
    /// Rect moved over a world-space target so it can be highlighted like a UI element; defaults to
    /// the first child's RectTransform.
    /// </summary>
    public RectTransform Child;

    /// <summary>
    /// Last data given to Init, replayed by UpdateUIPos; cleared in OnDisable, so broadcasts after
    /// re-enabling do nothing until Init runs again.
    /// </summary>
    private UpdateTargetPosData curUpdateTargetPosData;
    private Vector3 screenPos;
    private Vector3 defaultPos = new Vector3(9999, 1111, 0);

    /// <summary>
    /// Buffer reused for the target's corners and then the canvas corners, in Unity's order:
    /// bottom-left, top-left, top-right, bottom-right.
    /// </summary>
    private Vector3[] corners = new Vector3[4];
    private Vector4 center;
    private Material material;

    /// <summary>
    /// Size the shader eases toward: half the target's diagonal in canvas-local units.
    /// </summary>
    private float radius;
    /// <summary>
    /// Animated shader size; Update moves it toward radius.
    /// </summary>
    private float current;

    private Canvas canvas;
    /// <summary>
    /// Velocity that Mathf.SmoothDamp carries between frames.
    /// </summary>
    private float yVelocity;

    protected override void Awake()
    {
        base.Awake();
        FindChild();
        FindCanvas();
    }

    private void FindChild()
    {
        if (Child == null)
        {
            // Needs at least one child; GetChild(0) throws otherwise.
            Child = transform.GetChild(0).GetComponent<RectTransform>();
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        EventManager.AddListener(EventType.UpdateUIPos, UpdateUIPos);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        curUpdateTargetPosData = null;
        EventManager.RemoveListener(EventType.UpdateUIPos, UpdateUIPos);
    }

    private void UpdateUIPos(object obj)
    {
        if (curUpdateTargetPosData != null)
        {
            // Type 1 comes from the RectTransform constructor of UpdateTargetPosData; any other
            // value is handled as a world Transform, and its UI position is recomputed on every
            // broadcast.
            if (curUpdateTargetPosData.type == 1)
            {
                targetRectTransform = curUpdateTargetPosData.rectTransform;

                Init(targetRectTransform);
            }
            else
            {
                targetTran = curUpdateTargetPosData.tran;
                Child.position = Util.WorldPostion2UI(curUpdateTargetPosData.tran.position);
                // Square of 100 units per scale step: scale 2 gives 200x200.
                Child.sizeDelta = Vector2.one * 100 * curUpdateTargetPosData.scale;
                targetRectTransform = Child;
                Init(Child);
            }
        }
    }

    public override bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        if (targetRectTransform == null)
        {
            return false;
        }

        // The inverted hit test leaves only the target clickable beneath the overlay.
        var inTarget = RectTransformUtility.RectangleContainsScreenPoint(
            targetRectTransform,
            screenPoint,
            eventCamera
        );

        return !inTarget;
    }

    /// <summary>
    /// 定向引导
    /// </summary>
    /// <param name="data"></param>
    public void Init(UpdateTargetPosData data)
    {
        FindChild();
        FindCanvas();
        // Stored first so later UpdateUIPos broadcasts replay the same target choice.
        curUpdateTargetPosData = data;
        if (curUpdateTargetPosData.type == 1)
        {
            targetRectTransform = curUpdateTargetPosData.rectTransform;

            Init(targetRectTransform);
        }
        else
        {
            targetTran = curUpdateTargetPosData.tran;
            Child.position = Util.WorldPostion2UI(curUpdateTargetPosData.tran.position);
            Child.sizeDelta = Vector2.one * 100 * curUpdateTargetPosData.scale;
            targetRectTransform = Child;
            Init(Child);
        }
    }

    private void Init(RectTransform target)
    {
        // Activating runs OnEnable, which registers the UpdateUIPos listener.
        gameObject.SetActive(true);
        target.GetWorldCorners(corners);
        //半径
        radius = Vector2.Distance(WorldToCanvasPos(canvas, corners[0]), WorldToCanvasPos(canvas, corners[2])) / 2;
        var x = corners[0].x + (corners[3].x - corners[0].x) / 2;
        var y = corners[0].y + (corners[1].y - corners[0].y) / 2;
        var center = new Vector3(x, y, corners[0].z);

        Vector2 pos = Vector2.zero;

        // The world midpoint goes through screen space into canvas-local coordinates, the space
        // the shader's _Center uses.
        center = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, center);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform,
            center,
            canvas.worldCamera,
            out pos);

        center = new Vector4(pos.x, pos.y, 0, 0);

        material = gameObject.GetComponent<Image>().material;
        material.SetVector("_Center", center);

        (canvas.transform as RectTransform).GetWorldCorners(corners);
        // current becomes the largest distance from the center to any canvas corner, and is at
        // least its previous value, so the size starts large and Update shrinks it.
        for (int i = 0; i < corners.Length; i++)
        {
            current = Mathf.Max(Vector3.Distance(WorldToCanvasPos(canvas, corners[i]), center), current);
        }

        material.SetFloat("_Silder", current);
    }

    private void FindCanvas()
    {
        if (canvas == null)
        {
            // Needs a GameObject named UIMgr with a Canvas; otherwise Find returns null and
            // GetComponent throws.
            canvas = GameObject.Find("UIMgr").GetComponent<Canvas>();
        }
    }

    private void Update()
    {
        // Smoothing time of 0.3 s: going from 1000 toward 111.8, the size drops quickly at first
        // and slows near the end.
        var updateCurrent = Mathf.SmoothDamp(current, radius, ref yVelocity, 0.3f);

        // Stops writing to the material once the change is negligible.
        if (!Mathf.Approximately(updateCurrent, current))
        {
            current = updateCurrent;
            material.SetFloat("_Silder", current);
        }
    }

    private Vector2 WorldToCanvasPos(Canvas canvas, Vector3 world)
    {
        Vector2 pos = Vector2.zero;

        Vector2 points = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, world);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            canvas.transform as RectTransform,
            points,
            canvas.worldCamera,
            out pos);

        return pos;
    }
}
