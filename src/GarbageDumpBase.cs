/*
 * Base component for garbage dumps: it holds the dump's GarbageStateData, hidden from the
 * Inspector, and a FinishPort that subclasses override; here that method does nothing.
 * MoneyAndPos bundles an amount, its source transform and a collect callback.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GarbageDumpBase : MonoBehaviour, IFinishPort
{
    [HideInInspector] public GarbageStateData GarbageStateData;

    public virtual void FinishPort(GarbageDataBase data)
    {

    }
}

public class MoneyAndPos
{
    public int money;
    public Transform transform;
    public System.Action OnClick;

    public MoneyAndPos(int money, Transform tran, System.Action onClick)
    {
        this.money = money;
        this.transform = tran;
        this.OnClick = onClick;
    }
}
