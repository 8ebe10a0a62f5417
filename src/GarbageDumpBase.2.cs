/*
 * Defines the shared base for tappable garbage sources: each holds a GarbageStateData and takes
 * sorted results through an overridable FinishPort. MoneyAndPos bundles an amount, its source
 * transform and a collect callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class GarbageDumpBase : MonoBehaviour
{
    public GarbageStateData GarbageStateData;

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
