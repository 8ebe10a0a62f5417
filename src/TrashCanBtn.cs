/*
 * Hint bounce for a trash can: a 10-unit upward yoyo of 0.2 seconds looped four times, not
 * restarted while playing; StopAnim kills it and restores the position saved in Awake.
 */
using DG.Tweening;
using UnityEngine;

public class TrashCanBtn : MonoBehaviour
{
    public GarbageType type;
    public float strength = 10;
    private Tween _tween;
    private Vector3 defaultPos;
    private void Awake()
    {
        defaultPos = transform.localPosition;
    }

    public void DoAnimation()
    {
        if (_tween != null && _tween.IsPlaying())
        {
            return;
        }
        _tween = transform.DOLocalMove(transform.localPosition + new Vector3(0, 10, 0), 0.2f);
        _tween.SetLoops(4, LoopType.Yoyo);
    }

    public void StopAnim()
    {
        if (_tween != null)
        {
            _tween.Kill(false);
        }
        transform.localPosition = defaultPos;
    }
}
