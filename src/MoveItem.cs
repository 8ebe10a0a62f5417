/*
 * Shows a collected item's icon and count, then flies it toward a target with a particle burst at
 * each end of the flight.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;


public class MoveItem :  MonoBehaviour, IDoMove
{
    [SerializeField]
    Image ItemImage;
    [SerializeField]
    Text NumText;
    [SerializeField]
    Text NameText;

    public System.Action EndAction;
    public void InitByGarbageType(GarbageType key)
    {
        InitByGarbageType(key, 0);
    }

    public void InitByGarbageType(GarbageType key, int num)
    {
        // The sprite arrives through a callback, so the image may update after this method
        // returns.
        ResourceMgr.Instance.LoadSprite(Util.GarbagecanSpritePath(key), sprite => { ItemImage.sprite = sprite; });
        NameText.text = "";
        if (num == 0)
        {
            // A count of zero, which the one-argument overload passes, leaves the count text
            // empty.
            NumText.text ="";
        }
        else
        {
            NumText.text = num.ToString();
        }
    }

    public void DoMove(Vector3 target)
    {
        List<Vector3> moveList = new List<Vector3>()
        {
            transform.position,UIMgr.Instance.transform.position, target
        };


        BombParticle.CreateBombParticle(transform,Color.yellow);
        // The path and the shrink both last 1 second, so the item reaches the target just as its
        // scale hits zero. The UI manager's position serves as the middle control point.
        transform
            .DOPath(Util.DoMoveBezierPath(moveList, 10).ToArray(), 1, PathType.Linear,
                PathMode.Full3D, 10);
       
        transform.DOScale(Vector3.zero, 1).onComplete = () =>
        {
            BombParticle.CreateBombParticle(transform,Color.blue);
            EndAction?.Invoke();
        };
    }
}
