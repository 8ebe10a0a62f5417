/*
 * Represents a road garbage pile: tapping it opens the sorting panel, and afterwards it tracks the
 * pile's sorted garbage and money until the player collects both. A click is ignored if
 * BuildingsManager disallows clicks, if the pile is already in FinishPort state, or if
 * GuideManager.CheckGuidStep(GuideStep) is true. FinishPort prices the sorted data, records it
 * through GameManager, broadcasts money and garbage pickups, and removes the floating icon.
 * DeleteMoney and DeleteGarbage clear the collected parts. Once garbage and money are both zero,
 * Finish hides the pile and marks it finished in the save data.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GarbageDump : GarbageDumpBase, IPointerClickHandler
{
    public int ID;
    public const int GuideStep = 8;
    public GameObject IconGo;
    private void Awake()
    {
        ResourceMgr.Instance.Load<Object>("ParticleSystem/PoisonGas", (o) =>
        {
            var poisonGas = Instantiate(o) as GameObject;
            poisonGas.transform.SetParent(transform);
            poisonGas.transform.localScale = Vector3.one;
            // Scale and position are set after SetParent, so they apply in the pile's local space
            // and put the effect just below the pile's origin.
            poisonGas.transform.localPosition = Vector3.zero + new Vector3(0, -0.3f, 0);
        });
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (!BuildingsManager.Instance.CanOnClick())
        {
            return;
        }
        //如果正在疏通，就不能点击
        if (GarbageStateData != null && GarbageStateData.dumpState == GarbageDumpState.FinishPort)
        {
            return;
        }

        if (GuideManager.Instance.CheckGuidStep(GuideStep))
        {
            return;
        }
        // Any click that gets past the guards completes this guide step, and does so before the
        // camera starts moving.
        GuideManager.Instance.FinishCurStep(GuideStep);

        Debug.Log("Lajidui OnPointerClick");
        // The panel opens only after the camera reaches the pile, and this pile is passed to it as
        // the panel's target.
        CameraController.Instance.SetTargetPos(transform.position, () =>
        {
            UIMgr.Instance.OpenUI(UIType.GarbageSortPanel, OpenUIMsgType.TargetGarbageDump, this);
        });

    }


    /// <summary>
    /// 从垃圾仓库取出垃圾数据，记录，扣除仓库数据
    /// </summary>
    /// <param name="data"></param>
    public void FinishPort(GarbageStateData data)
    {
        GarbageStateData = data;
        //修改状态
        GarbageStateData.dumpState = GarbageDumpState.FinishPort;
        // When Money is zero, no money pickup is broadcast. Otherwise DeleteMoney is passed as the
        // pickup's callback, so the money is only credited when that callback runs.
        if (GarbageStateData.Money != 0)
        {
            EventManager.Broadcast(EventType.AddMoney, new MoneyAndPos(GarbageStateData.Money, transform, DeleteMoney));
        }
        if (GarbageStateData.GarbageData.AllGarbage != 0)
        {
            EventManager.Broadcast(EventType.ShowAddGarbage, this);
        }
        DestroyIcon();
    }
    public override void FinishPort(GarbageDataBase data)
    {
        Cleanliness.instance.Cleanliness_Num();
        GarbageStateData stateData = new GarbageStateData();
        stateData.GarbageData = data;
        // Money is total pieces × the GameOneNumber constant × player level. For example, 6 pieces
        // with a constant of 5 at level 3 gives 6 × 5 × 3 = 90.
        stateData.Money = stateData.GarbageData.AllGarbage * Util.GetConstNumber("GameOneNumber") * GameManager.Instance.MData.Level;
        stateData.ID = ID;
        FinishPort(stateData);
        // ReduceGarbageDump receives the data after FinishPort has already set its state to
        // FinishPort.
        GameManager.Instance.ReduceGarbageDump(stateData);
    }

    public void Finish()
    {
        Hide();
        GameManager.Instance.MData.FinishGarbageDump(GarbageStateData);
    }

    public void DeleteGarbage(int type)
    {
        // The type indexes GarbageList, which has four slots in GarbageDataBase, so a type outside
        // 0–3 throws.
        GarbageStateData.GarbageData.GarbageList[type] = 0;
        // The pile finishes only when both its garbage and its money have been collected.
        // Otherwise the partial state is saved so it survives a restart.
        if (GarbageStateData.GarbageData.AllGarbage == 0 && GarbageStateData.Money == 0)
        {
            Finish();
        }
        else
        {
            GameManager.Instance.MData.SaveData();
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void CreateIcon()
    {
        if (!GuideManager.Instance.CheckGuidStep(GuideStep))
        {
            EventManager.Broadcast(EventType.CreateGarbageDumpIcon, this);
        }
        else
        {
            // While the guide check holds, the icon is deferred until a Guide event reports that
            // the current step equals GuideStep.
            EventManager.AddListener(EventType.Guide, Guide);
        }
    }

    public void SetIconGO(GameObject icon)
    {
        IconGo = icon;
    }

    public void DeleteMoney()
    {

        // The money is credited before the field is zeroed, so the amount read here is the one
        // awarded.
        GameManager.Instance.AddMoney(GarbageStateData.Money);
        GarbageStateData.Money = 0;
        if (GarbageStateData.GarbageData.AllGarbage == 0)
        {
            Finish();
        }
        else
        {
            GameManager.Instance.MData.SaveData();
        }
    }

    public void DestroyIcon()
    {
        if (IconGo == null)
        {
            return;
        }

        // The manager is told first so it can hand the freed icon slot to another active pile.
        GarbageDumpManager.Instance.DeleteIcon(this);
        Destroy(IconGo);
    }

    private void Guide(object obj)
    {
        if (GuideManager.Instance.EqualCurStep(GuideStep))
        {
            // The listener is removed before CreateIcon runs, so that if the guide check still
            // holds, CreateIcon does not leave a second subscription.
            EventManager.RemoveListener(EventType.Guide, Guide);
            CreateIcon();
        }
    }
}
