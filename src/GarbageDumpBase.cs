/*
 * Base component for garbage dumps: it holds the dump's GarbageStateData, hidden from the
 * Inspector, and a FinishPort that subclasses override; here that method does nothing.
 */
using DG.Tweening;
using RandomNum_Sys;
using UnityEngine;
using UnityEngine.UI;

public class GarbageDumpBase : MonoBehaviour, IFinishPort
{
    [HideInInspector] public GarbageStateData GarbageStateData;

    public virtual void FinishPort(GarbageDataBase data)
    {

    }
}
