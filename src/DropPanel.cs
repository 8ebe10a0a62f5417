/*
 * Confirm and cancel overlay for a building being placed. ModifyPos shows or hides the panel and
 * mask and switches BuildingsManager's UI type. The UpdateUIPos event keeps Grid over the current
 * building. Both buttons hide the icon, broadcast UpdateBuildingPanel so the shop recounts, and
 * close through ModifyPos(false).
 */
using UnityEngine;
using UnityEngine.UI;

public class DropPanel : MonoBehaviour
{
    public GameObject MaskGO;

    public Button BtnConfig;

    public Button BtnCanel;

    public Transform Grid;


    private void Awake()
    {
        // The mask starts hidden and is only shown together with the panel by ModifyPos.
        MaskGO.SetActive(false);
        BtnConfig.onClick.AddListener(OnClickBtnConfig);
        BtnCanel.onClick.AddListener(OnClickBtnCanel);
    }
    private void OnEnable()
    {
        EventManager.AddListener(EventType.UpdateUIPos, UpdateUIPos);
    }

    private void OnDisable()
    {
        EventManager.RemoveListener(EventType.UpdateUIPos, UpdateUIPos);
    }

    private void UpdateUIPos(object obj)
    {
        if (BuildingsManager.Instance.CurBuilding != null)
        {
            // The world position goes through the main camera to a screen point, and SetPos then
            // maps it onto the UI canvas.
            Vector3 screenPos = Camera.main.WorldToScreenPoint(BuildingsManager.Instance.CurBuilding.transform.position);
            SetPos(screenPos);
        }
    }

    public void ModifyPos(bool show)
    {
        this.gameObject.SetActive(show);
        MaskGO.SetActive(show);

        if (show)
        {
            //如果进入修改最终位置，设置建筑物类型，让每个
            //BuildingsManager.Instance.CurBuilding的碰撞状态发送改变
            BuildingsManager.Instance.SetBuildingUIType(BuildingUIType.ModifyPos);
        }
        else
        {
            BuildingsManager.Instance.ResetBuildingUIType();
        }

    }

    public void SetPos(Vector3 pos)
    {
        Vector3 worldPos;
        // Projects the screen point onto the plane of UIMgr's RectTransform as seen by the UI
        // camera, so Grid follows the building in world space.
        RectTransformUtility.ScreenPointToWorldPointInRectangle(UIMgr.Instance.GetComponent<RectTransform>(), pos, UIMgr.Instance.UICamera, out worldPos);
        Grid.position = worldPos;
    }

    public void CanSetBuilding(bool canSet)
    {
        // Confirm is clickable only while placement is allowed.
        BtnConfig.interactable = canSet;
    }

    public void OnClickBtnConfig()
    {
        AudioManager.Instance.PlayAudio(12);
        EventManager.Broadcast(EventType.HideIcon, false);
        // The refresh broadcast comes after AddBuilding, so the shop rebuilds after the add.
        BuildingsManager.Instance.AddBuilding();
        EventManager.Broadcast(EventType.UpdateBuildingPanel, null);
        ModifyPos(false);
    }

    public void OnClickBtnCanel()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        EventManager.Broadcast(EventType.HideIcon, false);
        // Needs a current building; it is cancelled before Reset runs on BuildingsManager.
        BuildingsManager.Instance.CurBuilding.CancelBuilding();

        BuildingsManager.Instance.Reset();
        EventManager.Broadcast(EventType.UpdateBuildingPanel, null);
        ModifyPos(false);
    }

    /// <summary>
    /// Unlike ModifyPos(false), this hides only the panel and leaves the mask and the building UI
    /// type unchanged.
    /// </summary>
    public void CloseUI()
    {
        this.gameObject.SetActive(false);
    }
}
