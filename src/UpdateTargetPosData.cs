/*
 * Target for the guide highlight and hand: type 1 holds a RectTransform, type 2 a world Transform
 * with a size scale; both carry a hand animation.
 */
using UnityEngine;

/// <summary>
/// 用于指示新手引导的目标UI位置,
/// </summary>
public class UpdateTargetPosData
{
    public int type;

    public RectTransform rectTransform;

    public Transform tran;

    /// <summary>
    /// Multiplies Guide's 100-unit highlight side; the RectTransform constructor leaves it 0.
    /// </summary>
    public int scale;
    public HandAnimType AnimType;

    public UpdateTargetPosData(RectTransform rect, HandAnimType animType = HandAnimType.Scale)
    {
        type = 1;
        
        rectTransform = rect;
        AnimType = animType;
    }

    public UpdateTargetPosData(Transform tran, HandAnimType animType = HandAnimType.Scale, int scale = 1)
    {
        type = 2;
        this.tran = tran;
        
        this.scale = scale;
        AnimType = animType;
    }
}
