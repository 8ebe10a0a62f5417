/*
 * Drives a pivot transform, Target, from touch input and tweens, and animates the FreeLook's
 * vertical axis between preset heights. LateUpdate runs MobileInput each frame unless
 * BuildingsManager has locked the camera. With one touch, MobileInput pans Target on x and z
 * within Min..Max. With two touches, TwoFingerRotate turns Target's yaw. Every move broadcasts
 * UpdateUIPos so world-anchored UI can follow. The static Instance is set in Awake, so other code
 * can reach the controller once it has woken.
 */
using DG.Tweening;
using Cinemachine;
using System;
using UnityEngine;
using UnityEngine.Rendering.Universal;

[System.Serializable]
public struct MouseSettings
{
    public int mouseButtonID;
    public float pointerSensitivity;
    public float wheelSensitivity;
    public MouseSettings(int mouseButtonID, float pointerSensitivity, float wheelSensitivity)
    {
        this.mouseButtonID = mouseButtonID;
        this.pointerSensitivity = pointerSensitivity;
        this.wheelSensitivity = wheelSensitivity;
    }
}
/// <summary>
/// Plain pair of bounds; nothing here checks that min is at most max.
/// </summary>
[System.Serializable]
public struct Range
{
    public float min, max;
    public Range(float min, float max)
    {
        this.min = min;
        this.max = max;
    }
}
[System.Serializable]
public struct PlaneArea
{
    public Transform center;
    public float width, length;

    public PlaneArea(Transform center, float width, float length)
    {
        this.center = center;
        this.width = width;
        this.length = length;
    }
}
[System.Serializable]
public struct AlignTarget
{
    public Transform center;
    public Vector2 angles;
    public float distance;
    public Range angleRange, distanceRange;

    public AlignTarget(Transform center, Vector2 angles, float distance, Range angleRange, Range distanceRange)
    {
        this.center = center;
        this.angles = angles;
        this.distance = distance;
        this.angleRange = angleRange;
        this.distanceRange = distanceRange;
    }
}
public class CameraController : MonoBehaviour
{
    public Transform Target;
    /// <summary>
    /// Max and Min are the pan bounds, used for both x and z, so Target stays inside the square
    /// Min..Max on each axis (0..100 by default).
    /// </summary>
    public int Max = 100;
    public int Min;
    public static CameraController Instance;
    public CinemachineFreeLook CinemachineFreeLook;
    Vector2 nTouchPos1;
    Vector2 nTouchPos2;
    Vector2 oTouchPos1;
    Vector2 oTouchPos2;
//测试滑动像素阈值
    private int SwipeThreshold = 5;

    /// <summary>
    /// The current move-to-position tween; SetTargetPos and StopTargetPos act on this.
    /// </summary>
    private Tween _tween;
    /// <summary>
    /// Also stacks the UI camera onto the main camera, so UIMgr.Instance must already exist when
    /// this Awake runs.
    /// </summary>
    void Awake()
    {
        Instance = this;
        Target.gameObject.SetActive(false);

        UniversalAdditionalCameraData cameraData = Camera.main.GetUniversalAdditionalCameraData();
        cameraData.cameraStack.Add(UIMgr.Instance.UICamera);
    }

    /// <summary>
    /// Moves Target to pos over 0.5 s, showing the mask for the move and closing it when done. If
    /// pos is under 2 units away, no tween is made and complete runs at once; for example, a target
    /// 1.5 units off finishes in the same call.
    /// </summary>
    public void SetTargetPos(Vector3 pos,Action complete = null)
    {
        if(_tween!=null)
        {
            // Kill(false) does not fire the old onComplete, so an earlier caller's callback is
            // dropped when a new move starts.
            _tween.Kill(false);
        }
        if(Vector3.Distance(pos,Target.position)<2)
        {
            UIMgr.Instance.CloseMask();
            complete?.Invoke();
            return;
        }
        _tween = Target.transform.DOMove(pos, 0.5f);
        _tween.OnStart(()=>{ UIMgr.Instance.ShowMask(); });

        _tween.onComplete = () => 
        {
            UIMgr.Instance.CloseMask();
            complete?.Invoke();
        };
        _tween.onUpdate = () => { EventManager.Broadcast(EventType.UpdateUIPos); };
    }

    /// <summary>
    /// Runs the pending onComplete by hand before killing the tween, so the mask closes and the
    /// caller's callback still runs. Target stays wherever the tween had reached. A move already
    /// finished or stopped is left alone, so its callback never runs twice.
    /// </summary>
    public void StopTargetPos()
    {
        if(_tween!=null && _tween.IsPlaying())
        {
             _tween.onComplete?.Invoke();
             _tween.Kill(false);
        }
    }

    void LateUpdate()
    {
        // While either flag is set, no panning or rotation from input happens.
        if (BuildingsManager.Instance.CameraCannotMove || BuildingsManager.Instance.isGuide) return;
        MobileInput();




    }

    /// <summary>
    /// Desktop variant of the controls: a left-button drag pans by the mouse axis deltas, with
    /// deltas under 0.1 zeroed, and the Vertical axis rotates.
    /// </summary>
    protected void MouseInput()
    {
        if (Input.GetMouseButtonDown(0))
        {
            isDrag = true;
        }
        if (Input.GetMouseButtonUp(0))
        {
            isDrag = false;
        }
        if (isDrag && Input.GetMouseButton(0))
        {
            float mouse_dx = Input.GetAxis("Mouse X");
            float mouse_dy = Input.GetAxis("Mouse Y");
            if (Mathf.Abs(mouse_dx) < 0.1f)
                mouse_dx = 0;
            if (Mathf.Abs(mouse_dy) < 0.1f)
                mouse_dy = 0;
            Vector3 dx = new Vector3(mouse_dx, 0, mouse_dy);
            // TransformPoint minus position turns the local offset into a world direction that
            // includes Target's yaw, so a drag moves along the current view rather than fixed
            // world axes.
            dx = Target.transform.TransformPoint(dx) - Target.transform.position;
            // Subtracting the delta moves the pivot opposite to the drag, so the ground appears to
            // follow the pointer.
            float x = Target.transform.localPosition.x - dx.x;
            float z = Target.transform.localPosition.z - dx.z;
            x = Mathf.Clamp(x, Min, Max);
            z = Mathf.Clamp(z, Min, Max);
            Target.position = new Vector3(x, Target.localPosition.y, z);
            EventManager.Broadcast(EventType.UpdateUIPos);

        }
        var axis = Input.GetAxis("Vertical");
        if (Math.Abs(axis) > 0.1f)
        {
            // Turns at 90 degrees per second; at 60 fps that is 1.5 degrees per frame, negative
            // when the axis is positive.
            RotateCamera(axis > 0 ? -90 * Time.deltaTime : 90 * Time.deltaTime);
            EventManager.Broadcast(EventType.UpdateUIPos);
        }

    }
    Tween setYaxisTween;
    public YAxisType CurYAxisType;
    /// <summary>
    /// If the requested type is already current, nothing is re-tweened. A tween still playing gets
    /// action added after its onComplete; otherwise action runs at once. A new type is recorded and
    /// broadcast, then mapped to a FreeLook Y value: 0.08 for Near, 0.5 for Middle, 0.7 for Far.
    /// </summary>
    public void SetYAxis(YAxisType axisType, Action action = null)
    {
        if(CurYAxisType == axisType)
        {
            if(setYaxisTween!=null && setYaxisTween.IsPlaying())
            {
                TweenCallback earlier = setYaxisTween.onComplete;
                setYaxisTween.onComplete = ()=> 
                {
                    earlier?.Invoke();
                    action?.Invoke();
                };
            }else
              action?.Invoke();
            return;
        }
        CurYAxisType = axisType;
        EventManager.Broadcast(EventType.CameraYAxisTypeChange,CurYAxisType);
        switch (axisType)
        {
            default:
                break;
            case YAxisType.Near:
                SetYAxis(0.08f, action);
                break;
            case YAxisType.Middle:
                SetYAxis(0.5f, action);
                break;
            case YAxisType.Far:
                SetYAxis(0.7f, action);
                break;
        }
    }
    /// <summary>
    /// Tweens the FreeLook's vertical axis value to value over 0.5 s. Each update broadcasts the
    /// current value for UI scaling, plus a position refresh.
    /// </summary>
    public void SetYAxis(float value, Action action = null)
    {
        setYaxisTween = DOTween.To(() => CinemachineFreeLook.m_YAxis.Value, x => CinemachineFreeLook.m_YAxis.Value = x, value, 0.5f);
        setYaxisTween.onUpdate = () =>
        {
            EventManager.Broadcast(EventType.UpdateUIScale, CinemachineFreeLook.m_YAxis.Value);
            EventManager.Broadcast(EventType.UpdateUIPos);
        };
        if (action != null)
        {
            setYaxisTween.onComplete = () =>
            {
                action();
            };
        }

    }

    /// <summary>
    /// Adds value to Target's yaw only; positive values turn clockwise when seen from above, as in
    /// Unity's left-handed axes.
    /// </summary>
    void RotateCamera(float value)
    {
        Target.eulerAngles += new Vector3(0, value, 0);
        EventManager.Broadcast(EventType.UpdateUIPos);
    }

    bool isDrag = false;
    bool isTwoDrag = false;
    /// <summary>
    /// The single-touch pan only happens on a Moved phase with a frame delta over SwipeThreshold. It
    /// is scaled by 0.3, so it is slower than the mouse pan.
    /// </summary>
    private void MobileInput()
    {
        if (Input.touchCount == 1)
        {

            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                isDrag = true;
            }
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                isDrag = false;
            }
            oTouchPos1 = Input.GetTouch(0).position;
            Debug.LogError("deltaPosition:legth:" + (Input.GetTouch(0).deltaPosition.magnitude));
            if (isDrag)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {

                    if (Input.GetTouch(0).deltaPosition.magnitude > SwipeThreshold)
                    {

                        Debug.Log("开始移动");

                        float mouse_dx = Input.GetAxis("Mouse X");
                        float mouse_dy = Input.GetAxis("Mouse Y");
                        Vector3 dx = new Vector3(mouse_dx, 0, mouse_dy);
                        dx = Target.transform.TransformPoint(dx) - Target.transform.position;
                        float x = Target.transform.localPosition.x - dx.x * 0.3f;
                        float z = Target.transform.localPosition.z - dx.z * 0.3f;
                        x = Mathf.Clamp(x, Min, Max);
                        z = Mathf.Clamp(z, Min, Max);
                        // Keeps the height from Target's world position; only x and z are clamped
                        // and changed.
                        Target.transform.localPosition = new Vector3(x, Target.position.y, z);
                        EventManager.Broadcast(EventType.UpdateUIPos);
                    }
                }
            }

        }

        // Runs every frame, but it acts only when exactly two touches are down.
        TwoFingerRotate();
    }

    /// <summary>
    /// True when the two new points are at least as far apart as the two old ones. For example, a
    /// new distance of 200 against an old 150 gives true.
    /// </summary>
    private bool IsEnLarge(Vector2 nPos1, Vector2 nPos2, Vector2 oPos1, Vector2 oPos2)
    {//nPos1 new Pos1 最新的点，记录的最新的的触摸点 oPos old Pos1 最终记录的点
        var newDistance = Vector2.Distance(nPos1, nPos2);
        var oldDistance = Vector2.Distance(oPos1, oPos2);
        if (newDistance < oldDistance)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Two-finger rotation: one finger is held still (stationary, or moved under SwipeThreshold) and
    /// the other moves more than SwipeThreshold. The two blocks cover finger 1 moving and finger 0
    /// moving. The first needs finger 0's delta small and the second needs it above the threshold,
    /// so at most one of them rotates per frame.
    /// </summary>
    private void TwoFingerRotate()
    {
        if (Input.touchCount == 2)
        {

            if (Input.GetTouch(1).phase == TouchPhase.Began)
            {
                nTouchPos2 = Input.GetTouch(1).position;
                isTwoDrag = true;
            }
            if (Input.GetTouch(1).phase == TouchPhase.Ended)
            {
                isTwoDrag = false;
            }
            //旋转
            if (isTwoDrag)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Stationary || Input.GetTouch(0).deltaPosition.magnitude < SwipeThreshold)
                {

                    if (Input.GetTouch(1).deltaPosition.magnitude > SwipeThreshold)
                    {
                        Debug.Log("镜头旋转");
                        // Only the vertical part of the moving finger's delta matters, so a purely
                        // sideways swipe does not rotate.
                        if (Mathf.Abs(Input.GetTouch(1).deltaPosition.y) > 0.1f)
                        {
                            // The held finger is passed first and the moving finger second;
                            // GetBAdd relies on this order.
                            bool isadd = GetBAdd(Input.GetTouch(0).position, Input.GetTouch(1).position, Input.GetTouch(1).deltaPosition);
                            RotateCamera(isadd ? -90 * Time.deltaTime : 90 * Time.deltaTime);
                            EventManager.Broadcast(EventType.UpdateUIPos);

                        }
                    }
                }
            }
            if (isTwoDrag)
            {
                if (Input.GetTouch(0).deltaPosition.magnitude > SwipeThreshold)
                {
                    if (Input.GetTouch(1).phase == TouchPhase.Stationary || Input.GetTouch(1).deltaPosition.magnitude < SwipeThreshold)
                    {

                        Debug.Log("镜头旋转");
                        if (Mathf.Abs(Input.GetTouch(0).deltaPosition.y) > 0.1f)
                        {
                            bool isadd = GetBAdd(Input.GetTouch(1).position, Input.GetTouch(0).position, Input.GetTouch(0).deltaPosition);
                            RotateCamera(isadd ? -90 * Time.deltaTime : 90 * Time.deltaTime);
                            EventManager.Broadcast(EventType.UpdateUIPos);
                        }
                    }
                }
            }

            nTouchPos1 = (Input.GetTouch(0).position);
            nTouchPos2 = Input.GetTouch(1).position;
        }
    }

    /// <summary>
    /// Decides the turn direction from where the moving finger is relative to the held one. The
    /// moving finger is pos2 and the held finger is pos1. With the held finger on the left, swiping
    /// up gives false (+90°/s) and swiping down gives true (-90°/s). With it on the right, or at
    /// the same x, the result flips. The swipe acts like turning a wheel around the held finger.
    /// </summary>
    bool GetBAdd(Vector2 pos1, Vector2 pos2, Vector2 deltaPosition)
    {
        bool isAdd = false;
        if (pos1.x < pos2.x)//正在操作的手指在左侧
        {
            if (deltaPosition.y > 0)
            {
                isAdd = false;
            }
            else
            {
                isAdd = true;
            }
        }
        else if (deltaPosition.y > 0)
        {
            isAdd = true;
        }
        else
        {
            isAdd = false;
        }
        return isAdd;
    }
}
