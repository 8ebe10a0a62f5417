/*
 * While this panel is enabled, it locks the camera, puts buildings into upgrade mode and
 * broadcasts HideIcon true. Disabling undoes all three. Opening with UpgradeBuildingCostMoney and
 * a Building sets up and shows the draggable cost item.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingUpgradePanel : BaseView
{
    public CostMoneyItem MCostMoneyItem;
    public Button BtnClose;
    private void Awake()
    {
        // Keeps the cost item hidden until ShowUI receives a building.
        MCostMoneyItem.gameObject.SetActive(false);
        // CloseUI deactivates the object, which runs OnDisable and restores the camera and icons.
        BtnClose.onClick.AddListener(CloseUI);
    }

    private void OnEnable()
    {
        BuildingsManager.Instance.CameraCannotMove = true;
        BuildingsManager.Instance.SetBuildingUIType(BuildingUIType.Upgrade);
        EventManager.Broadcast(EventType.HideIcon, true);
    }

    private void OnDisable()
    {
        BuildingsManager.Instance.CameraCannotMove = false;
        BuildingsManager.Instance.ResetBuildingUIType();
        EventManager.Broadcast(EventType.HideIcon, false);
    }

    public override void ShowUI(OpenUIMsgType msg, object param, System.Action enterAction)
    {
        base.ShowUI(msg, param, enterAction);
        if (msg ==OpenUIMsgType.UpgradeBuildingCostMoney)
        {
            if (param is Building building)
            {
                MCostMoneyItem.Init(building);
                MCostMoneyItem.gameObject.SetActive(true);
            }
        }
    }
}
