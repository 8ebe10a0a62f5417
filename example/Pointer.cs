// The host's finger: taps, long presses and drags, delivered as Unity's EventSystem and Input would.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Pointer
{
    static bool IsUI(GameObject go) => go != null && go.GetComponentInParent<Canvas>() != null;

    // UI objects stand in screen space; 3D objects go through the main camera.
    internal static Vector2 ScreenPos(GameObject go)
    {
        if (IsUI(go)) return go.transform.position;
        var cam = Camera.main;
        return cam != null ? (Vector2)cam.WorldToScreenPoint(go.transform.position) : Vector2.zero;
    }

    // What the EventSystem's raycast finds at the object, null if nothing: another sized control stacked later at the same
    // place among its siblings (the views hold no layout, so only such stacks are weighed); else the object, if it or a
    // child can be hit (UI: an enabled Graphic with raycastTarget on that takes the point, as a hole or the guide decide;
    // 3D: an enabled collider, for the physics raycast); else the nearest parent that can be, as a tap lands on what
    // lies behind. The view's edges are not weighed.
    static GameObject Raycast(GameObject go)
    {
        if (!go.activeInHierarchy) return null;
        bool ui = IsUI(go);
        var at = ScreenPos(go);
        if (ui) Input.HostSetMousePosition(at);
        bool CanHit(Component c) => ui ? c is Graphic g && g.raycastTarget && g.isActiveAndEnabled && !(g is Image img && !img.IsRaycastLocationValid(at, null)) : c is Collider k && k.enabled;
        if (ui && go.transform.parent != null)
            for (int i = go.transform.parent.childCount - 1; i > go.transform.GetSiblingIndex(); i--)
            {
                var over = go.transform.parent.GetChild(i);
                if (over.gameObject.activeInHierarchy && over.name != go.name && over.localPosition == go.transform.localPosition && over.GetComponent<Selectable>() != null
                    && ((RectTransform)over).sizeDelta != Vector2.zero && Array.Exists(over.GetComponents<Component>(), CanHit)) return over.gameObject;
            }
        if (Array.Exists(go.GetComponentsInChildren<Component>(), CanHit)) return go;
        for (var t = go.transform.parent; t != null; t = t.parent)
            if (Array.Exists(t.GetComponents<Component>(), CanHit)) return t.gameObject;
        return null;
    }

    static PointerEventData Event(GameObject go, Vector2 pos)
    {
        var ev = new PointerEventData(EventSystem.current) { position = pos, pressPosition = pos, clickCount = 1 };
        Hit(ev, go);
        return ev;
    }

    static void Hit(PointerEventData ev, GameObject go)
    {
        var hit = new RaycastResult { gameObject = go };
        if (go != null) hit.worldPosition = go.transform.position;
        ev.pointerCurrentRaycast = hit;
        ev.pointerEnter = go;
    }

    static void Down(GameObject go, PointerEventData ev)
    {
        EventSystem.HostPointerOverUI = IsUI(go);
        Input.HostTouch(0, ev.position, true);
        ev.pointerPressRaycast = ev.pointerCurrentRaycast;
        var handler = ExecuteEvents.GetEventHandler<IPointerDownHandler>(go);
        if (handler != null) ExecuteEvents.Execute(handler, ev, ExecuteEvents.pointerDownHandler);
        ev.pointerPress = handler ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
        ev.rawPointerPress = go;
    }

    static void Up(GameObject go, PointerEventData ev, bool click)
    {
        Input.HostTouch(0, ev.position, false);
        if (ev.pointerPress != null) ExecuteEvents.Execute(ev.pointerPress, ev, ExecuteEvents.pointerUpHandler);
        var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
        if (click && clickHandler != null) ExecuteEvents.Execute(clickHandler, ev, ExecuteEvents.pointerClickHandler);
        Program.Frames(1);
        EventSystem.HostPointerOverUI = false;
    }

    public static void Click(GameObject go) => Press(go, 0);

    public static void Press(GameObject go, float seconds)
    {
        var hit = Raycast(go);
        var ev = Event(hit, ScreenPos(go));
        Down(hit, ev);
        Program.Frames(1);
        if (seconds > 0) Program.Wait(seconds);
        Up(hit, ev, true);
    }

    // TARGET is an object's path or world "x,z" on the ground; the finger rests 0.1 s at the drop before it lifts.
    public static void Drag(GameObject go, string target) => Drag(Raycast(go), ScreenPos(go), target, 0.1f);

    // A finger pressed at world "x,z" on whatever lies there, moved to TARGET, resting 0.2 s at the drop before it lifts.
    public static void DragFrom(string from, string target)
    {
        var xz = from.Split(',');
        Vector2 start = Camera.main.WorldToScreenPoint(new Vector3(float.Parse(xz[0], CultureInfo.InvariantCulture), 0, float.Parse(xz[1], CultureInfo.InvariantCulture)));
        if (!Physics.Raycast(Camera.main.ScreenPointToRay(start), out var hit, 1000f)) throw new Exception("nothing at " + from);
        Drag(hit.collider.gameObject, start, target, 0.2f);
    }

    static void Drag(GameObject go, Vector2 start, string target, float rest)
    {
        var ev = Event(go, start);
        Down(go, ev);
        Program.Frames(1);
        ev.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go) ?? ExecuteEvents.GetEventHandler<IBeginDragHandler>(go);
        ev.dragging = true;
        if (ev.pointerDrag != null) ExecuteEvents.Execute(ev.pointerDrag, ev, ExecuteEvents.beginDragHandler);
        // The target is found after the drag began: a drag may be what shows it.
        GameObject targetGo = null;
        Vector2 end;
        if (target.Contains(',') && !target.Contains('/'))
        {
            var xz = target.Split(',');
            var world = new Vector3(float.Parse(xz[0], CultureInfo.InvariantCulture), 0, float.Parse(xz[1], CultureInfo.InvariantCulture));
            end = Camera.main.WorldToScreenPoint(world);
            if (Physics.Raycast(Camera.main.ScreenPointToRay(end), out var hit, 1000f)) targetGo = hit.collider.gameObject;
        }
        else
        {
            targetGo = Program.Find(target);
            end = ScreenPos(targetGo);
        }
        const int steps = 10;
        for (int i = 1; i <= steps; i++)
        {
            var pos = Vector2.Lerp(start, end, i / (float)steps);
            ev.delta = pos - ev.position;
            ev.position = pos;
            if (i == steps) Hit(ev, targetGo);
            else Hit(ev, null);
            if (i > steps / 2) EventSystem.HostPointerOverUI = targetGo != null && IsUI(targetGo);
            Input.HostTouch(0, pos, true);
            if (ev.pointerDrag != null) ExecuteEvents.Execute(ev.pointerDrag, ev, ExecuteEvents.dragHandler);
            Program.Frames(1);
        }
        // A resting finger still sends drag events each frame.
        for (int i = 0; i < Math.Round(rest / EngineLoop.FixedStep); i++)
        {
            ev.delta = Vector2.zero;
            if (ev.pointerDrag != null) ExecuteEvents.Execute(ev.pointerDrag, ev, ExecuteEvents.dragHandler);
            Program.Wait(EngineLoop.FixedStep);
        }
        if (targetGo != null)
        {
            var dropHandler = ExecuteEvents.GetEventHandler<IDropHandler>(targetGo);
            if (dropHandler != null) ExecuteEvents.Execute(dropHandler, ev, ExecuteEvents.dropHandler);
        }
        if (ev.pointerDrag != null) ExecuteEvents.Execute(ev.pointerDrag, ev, ExecuteEvents.endDragHandler);
        ev.dragging = false;
        Up(targetGo ?? go, ev, false);
    }
}
