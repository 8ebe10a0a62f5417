/*
 * Plays an endless hand animation at a guide target: a yoyo pulse in scale, or a repeated slide of
 * MovePos units in one of eight directions. Init first calls Reset, then places the hand on the
 * target's RectTransform position or on the UI position of its world Transform, and picks the
 * tween from the data's AnimType.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Scale pulses in place; the other values name the slide direction, and diagonals move MovePos on
/// both axes.
/// </summary>
public enum HandAnimType
{
    Scale,
    Up,
    RightUp,
    Right,
    RightDown,
    Down,
    LeftDown,
    Left,
    LeftUp
}

public class HandAnim: MonoBehaviour
{
    public float ScaleNum = 1.2f;
    /// <summary>
    /// Length of one half of the pulse; Yoyo plays forward, then back.
    /// </summary>
    public float Duration = 0.5f;
    public float MoveDuration = 1.5f;
    /// <summary>
    /// Slide distance, in local units, on each axis that moves.
    /// </summary>
    public float MovePos = 50;

    private Tween _tween;
    private UpdateTargetPosData _data;
    
    public void Init(UpdateTargetPosData data)
    {
        _data = data;
        Vector3 movePos = Vector3.zero;
        // Kills the previous tween and restores scale before placing the hand, so the old
        // animation stops driving this transform.
        Reset();
        //上面下面左面右面浮动
        if (data.type == 1)
        {
            transform.position = data.rectTransform.position;
        }
        else
        {
            transform.position = Util.WorldPostion2UI(data.tran.position);
        }

        switch (_data.AnimType)
        {
            case HandAnimType.Scale:
                 _tween = transform.DOScale(Vector3.one * ScaleNum, Duration).SetLoops(-1, LoopType.Yoyo);
                break;

            case HandAnimType.Up:
                // End point is the placed local position plus the offset; Restart snaps back at
                // each loop. For example, Up with MovePos 50 slides from y to y+50 in 1.5 s, then
                // jumps back.
                movePos = new Vector3(0, MovePos, 0) + transform.localPosition;
                _tween = transform.DOLocalMove(movePos, MoveDuration)
                    .SetLoops(-1, LoopType.Restart);
                break;
            case HandAnimType.RightUp:
                movePos = new Vector3(MovePos, MovePos, 0) + transform.localPosition;
                _tween = transform.DOLocalMove(movePos, MoveDuration)
                    .SetLoops(-1, LoopType.Restart);
                break;
            case HandAnimType.Right:
                movePos = new Vector3(MovePos, 0, 0) + transform.localPosition;
                _tween = transform.DOLocalMove(movePos, MoveDuration)
                    .SetLoops(-1, LoopType.Restart);
                break;
            case HandAnimType.RightDown:
                movePos = new Vector3(MovePos, -MovePos, 0) + transform.localPosition;
                _tween = transform.DOLocalMove(movePos, MoveDuration)
                    .SetLoops(-1, LoopType.Restart);
                break;
            case HandAnimType.Down:
                movePos = new Vector3(0, -MovePos, 0) + transform.localPosition;
                _tween = transform.DOLocalMove(movePos, MoveDuration)
                    .SetLoops(-1, LoopType.Restart);
                break;
            case HandAnimType.LeftDown:
                movePos = new Vector3(-MovePos, -MovePos, 0) + transform.localPosition;
                _tween = transform.DOLocalMove(movePos, MoveDuration)
                    .SetLoops(-1, LoopType.Restart);
                break;
            case HandAnimType.Left:
                movePos = new Vector3(-MovePos, 0, 0) + transform.localPosition;
                _tween = transform.DOLocalMove(movePos, MoveDuration)
                    .SetLoops(-1, LoopType.Restart);
                break;
            case HandAnimType.LeftUp:
                movePos = new Vector3(-MovePos, MovePos, 0) + transform.localPosition;
                _tween = transform.DOLocalMove(movePos, MoveDuration)
                    .SetLoops(-1, LoopType.Restart);
                break;
            // Values outside the enum get the same pulse as Scale.
            default:
                _tween = transform.DOScale(Vector3.one * ScaleNum, Duration).SetLoops(-1, LoopType.Yoyo);
                break;
        }
    }

    public void Reset()
    {
        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;
        // Loops of -1 never end on their own, so a playing tween has to be killed here.
        if (_tween != null && _tween.IsPlaying())
        {
            _tween.Kill();
        }
    }
}
