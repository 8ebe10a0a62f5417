/*
 * A draggable cost token for upgrading one building. Init shows the cost for the building's
 * current level, in red when it is more than the player's money, and may start guide step 27 with
 * a hand pointer. Dropping the token on that same building with enough money finishes the guide
 * step, closes the upgrade panel and raises the building's level. Any other drop puts the token
 * back.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

public class CostMoneyItem : MonoBehaviour,IDragHandler,IEndDragHandler,IBeginDragHandler
{
    public Text TextMoney;
    public Image Image;

    public const int GuideStep = 27;

    private Building _Building;

    public void Init(Building building)
    {
        _Building = building;
        // Cost comes from the current level, so a building at level 2 shows BuildingCost[2].
        TextMoney.text = _Building.mBuildingData.BuildingCost[_Building.mBuildingPosData.level] + "";
        if (_Building.mBuildingData.BuildingCost[_Building.mBuildingPosData.level] > GameManager.Instance.MData.MMoney)
            TextMoney.color = Color.red;
        else
            TextMoney.color = Color.black;

        if (GuideManager.Instance.CheckShowGuide(GuideStep))
        {
            GuideManager.Instance.ShowGuide(GuideStep);
            GuideManager.Instance.ShowHand(Image.rectTransform);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(UIMgr.Instance.GetComponent<RectTransform>(), eventData.position, eventData.pressEventCamera, out Vector3 worldPoint))
        {
            transform.position = worldPoint;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Raycasts were turned off while dragging so that pointerEnter reports the object under
        // the token, not the token itself.
        Image.raycastTarget = true;
        transform.localPosition = Vector3.zero;

        if (eventData.pointerEnter == null)
            return;

        var building = eventData.pointerEnter.GetComponent<Building>();
        if (building == null || building != _Building)
            return;

        // Money is checked again here because it may have changed since Init.
        if (_Building.mBuildingData.BuildingCost[_Building.mBuildingPosData.level] > GameManager.Instance.MData.MMoney)
        {
            LackGold.instance.Lack_Gold.gameObject.SetActive(true);
            Debug.Log("金币不足：建筑神迹");
            return;
        }

        GuideManager.Instance.FinishCurStep(GuideStep);

        UIMgr.Instance.CloseUI(UIType.BuildingUpgradePanel);
        _Building.AddLevel();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        Image.raycastTarget = false;
    }
}
