/*
 * A collectable product bubble shown above a building that finished producing. Init registers the
 * bubble with the building, pops it in from zero scale, looks up the product's data and sprite,
 * and may open guide step 24. It then stays over the building through UpdateUIPos broadcasts. A
 * click advances the guide and broadcasts AddProductItem. DoAnimation flies the bubble to a point;
 * on completion it notifies the building, pays out money, unregisters from the building and
 * destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BtnAddProductItem: MonoBehaviour
{

    [SerializeField] private Building _building;
    [SerializeField] private GenerateProduceData _generateProduceData;
    [SerializeField] private PriroNex.ProductData _productData;

    public Button Button;
    public Image Image;
    public GameObject Rotate_Image;

    public const int GuideStep = 24;
    private Vector3 randomPos;
    private void Awake()
    {
        
        Button.onClick.AddListener(OnClick);
        randomPos = new Vector3(Random.Range(-20, 20), Random.Range(-20, 20), 0);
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
        if (_building != null)
        {
            Vector3 screenCoord = Camera.main.WorldToScreenPoint(_building.transform.position);
            RectTransformUtility.ScreenPointToWorldPointInRectangle(UIMgr.Instance.GetComponent<RectTransform>(), screenCoord, UIMgr.Instance.UICamera, out Vector3 worldCoord);
            transform.position = worldCoord;
            // After projecting into the UI root, the bubble is shifted 50 units right and up in
            // local space so it sits beside the building rather than on it.
            transform.localPosition += new Vector3(50, 50, 0);
        }
    }

    private void OnClick()
    {
        // Clicks before Init has assigned a building are ignored.
        if (_building == null)
        {
            return;
        }
        else
        {
            GuideManager.Instance.FinishCurStep(GuideStep);
            GuideManager.Instance.ShowNextGuide(GuideStep);
            EventManager.Broadcast(EventType.AddProductItem, this);
            Rotate_Image.SetActive(false);
            Debug.Log("消失");
        }
    }


    public void DoAnimation(Vector3 v3)
    {
        List<Vector3> list = new List<Vector3>();
        list.Add(transform.position);
        list.Add(UIMgr.Instance.transform.position);
        list.Add(v3);
        transform.DOPath(Util.DoMoveBezierPath(list, 10).ToArray(), 1f);

        BombParticle.CreateBombParticle(transform, Color.yellow);
        transform.DOScale(Vector3.zero, 1).onComplete = () =>
        {
            // The completion order is: building notified, money added, bubble unregistered, then
            // destroyed.
            _building.OnClickAddProductItem(_generateProduceData);
            BombParticle.CreateBombParticle(transform, Color.yellow);
            // Payout is the product value plus the building level times a configured constant,
            // e.g. value 20, level 3, constant 5 gives 35.
            GameManager.Instance.AddMoney(_productData.ProductValue + _building.mBuildingPosData.level * Util.GetConstNumber("BUIDINGLEVELNumber"));
            // Pairs with AddProductItem in Init, so the building's list drops this bubble before
            // it is destroyed.
            _building.DeleteProductItem(this);
            Destroy(gameObject);
        };
    }

    public void Init(Building building, GenerateProduceData data)
    {
        _building = building;
        _building.AddProductItem(this);
        _generateProduceData = data;
        // The bubble starts invisible at zero scale and grows to full size over 0.3 seconds.
        transform.localScale = Vector3.zero;

        transform.DOScale( Vector3.one, 0.3f);

        _productData = ExcelDataManager.Instance.mProductDataSerialize.GetProductDataData(_generateProduceData.ProduceID);
        UpdateUIPos(null);
        ResourceMgr.Instance.LoadSprite(_productData.SpriteEnableResourceID, sprite =>
        {
            Image.sprite = sprite;
        });
          
        // When the guide step is due, the current UI is closed, the hand points at this bubble and
        // the camera pans to the building.
        if (GuideManager.Instance.CheckShowGuide(GuideStep))
        {

            UIMgr.Instance.CloseCurUI();
            GuideManager.Instance.ShowGuide(GuideStep);
            GuideManager.Instance.ShowHand(GetComponent<RectTransform>());
            CameraController.Instance.SetTargetPos(_building.transform.position, null);

        }
    }
}
