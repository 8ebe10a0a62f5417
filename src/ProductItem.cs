/*
 * A product entry in a build list that can be long-pressed for details or dragged onto a seat or
 * building to start production. Init fills the name, sprite and callback, and locks the entry when
 * the product's unlock level is above the player's level. Pressing starts a timer that Update
 * checks; after Ping seconds, JieShao shows a details panel. Releasing or starting a drag hides it
 * again. Dragging moves the entry with the pointer. On release it snaps back, and a drop on an
 * empty GeneraSeat or a Building checks the garbage stock before calling the generate callback
 * with the product id and the target. Guide step 23 is shown on Init.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using PriroNex;
using Random = UnityEngine.Random;

public class ProductItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public Text TextName;
    public Image mImage;
    public GameObject LockGO;

    private ProductData mProduct;
    private System.Action<int, GeneraSeat, Building> GenrateAction;

    private bool isLock;




    public Text Name;
    public Text Time_Text;
    public Text ShuLiang_Zong_Text;
    public Text ShuLiang_You_Text;
    public Text Lock_Leve_Text;
    public Text Lock_Name_Text;
    public int  lajitong_Nember;
    public Image[] LaJiTong;
    private void Awake()
    {
        // Awake replaces any inspector assignment with the first child Text and this object's own
        // Image.
        TextName = GetComponentInChildren<Text>();
        mImage = GetComponent<Image>();
    }

    public GameObject ProductPresentation;
    public GameObject Lock_ProductPresentation;

    public float Ping;
    private bool IsStart;
    private float LastTime;
    public const int GuideStep = 23;

    private void Update()
    {
        if (IsStart)
        {
            // With Ping 0.5 and a press at 10.0, details open on the first frame after 10.5.
            // Clearing IsStart makes this fire once per press.
            if (Time.time - LastTime > Ping)
            {
                IsStart = false;
                JieShao();
            }
        }
    }

    public void Init(ProductData data, System.Action<int, GeneraSeat, Building> genrateAction)
    {
        mProduct = data;
        TextName.text = mProduct.ProductName;
        TextName.gameObject.SetActive(false);
        ResourceMgr.Instance.LoadSprite(data.SpriteEnableResourceID, sprite =>
        {
            mImage.sprite = sprite;
        });
        GenrateAction = genrateAction;
        // With unlock level 5, the entry is locked at player level 4 and open at level 5.
        isLock = data.UnLockLevel > GameManager.Instance.MData.Level;
        LockGO.SetActive(isLock);
        if (GuideManager.Instance.CheckShowGuide(GuideStep))
        {
            GuideManager.Instance.ShowGuide(GuideStep);
            GuideManager.Instance.ShowHand(transform.GetComponent<RectTransform>());
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        LongPress(true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        for (int i = 0; i < LaJiTong.Length; i++)
        {
            LaJiTong[i].gameObject.SetActive(false);
        }
        // Releasing before Ping elapses cancels the pending long press, so no details appear.
        if (IsStart)
        {
            LongPress(false);
        }
        ProductPresentation.SetActive(false);
        Lock_ProductPresentation.SetActive(false);
    }
    public  void LongPress(bool bStart)
    {
        IsStart = bStart;
        LastTime = Time.time;
    }
    public void OnDrag(PointerEventData eventData)
    {
        // Locked entries never move; OnBeginDrag has already shown the unlock level.
        if (isLock)
        {
            return;
        }

        Vector3 worldPoint;
        // The position is updated only when the pointer maps onto the UI root plane through the
        // press camera.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(UIMgr.Instance.GetComponent<RectTransform>(), eventData.position, eventData.pressEventCamera, out worldPoint))
        {
            transform.position = worldPoint;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        for (int i = 0; i < LaJiTong.Length; i++)
        {
            LaJiTong[i].gameObject.SetActive(false);
        }
        if (IsStart)
        {
            LongPress(false);
        }
        ProductPresentation.SetActive(false);
        Lock_ProductPresentation.SetActive(false);
        if (isLock)
        {
            // A locked entry shows its unlock level and returns before any drag setup, so the name
            // label and raycasts stay unchanged.
            EventManager.Broadcast(EventType.ShowTextContent, string.Format("解锁等级：{0}", mProduct.UnLockLevel));
            return;
        }
        if (GuideManager.Instance.EqualCurStep(GuideStep))
        {
            EventManager.Broadcast(EventType.ResetTalkPanel, null);
        }
        // With raycasts off, the object under the pointer at release is reported in pointerEnter
        // instead of this entry itself.
        mImage.raycastTarget = false;
        TextName.gameObject.SetActive(true);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (isLock)
        {
            return;
        }
        mImage.raycastTarget = true;
        // The entry always returns to its slot, whether or not the drop succeeds.
        transform.localPosition = Vector3.zero;
        TextName.gameObject.SetActive(false);
        if (eventData.pointerEnter == null)
        {
            return;
        }

        GeneraSeat seat = eventData.pointerEnter.GetComponent<GeneraSeat>();
        // Only an empty seat accepts the product. It is passed as the seat with a null building.
        if (seat != null && seat.CheckSeatEmpty())
        {
            //判断垃圾原料够不够
            if (!GameManager.Instance.CheckGarbageEnough(mProduct.GarbageCanId, mProduct.ProductCost))
            {
                EventManager.Broadcast(EventType.ShowTextContent, "没有垃圾原料了，去垃圾分类获得原料吧！");
                Debug.Log(mProduct.GarbageCanId);
                // The shortage panel is told which garbage type is missing before it is shown.
                LackingGarbage.instance.LackingG(mProduct.GarbageCanId);
                LackingGarbage.instance.show();
                return;
            }
            GenrateAction?.Invoke(mProduct.Id, seat, null);

        }

        // Unity's bool conversion treats a missing or destroyed Building as false. This path
        // passes the building with a null seat.
        Building building = eventData.pointerEnter.GetComponent<Building>();
        if (building)
        {
            //判断垃圾原料够不够
            if (!GameManager.Instance.CheckGarbageEnough(mProduct.GarbageCanId, mProduct.ProductCost))
            {
                EventManager.Broadcast(EventType.ShowTextContent, "没有垃圾原料了，去垃圾分类获得原料吧！");
                Debug.Log(mProduct.GarbageCanId);
                LackingGarbage.instance.LackingG(mProduct.GarbageCanId);
                LackingGarbage.instance.show();
                return;
            }
            GenrateAction?.Invoke(mProduct.Id, null, building);
        }
    }
    public void JieShao()
    {
        if (!isLock) {
            ProductPresentation.SetActive(true);
            Name.text = mProduct.ProductName;
            Time_Text.text = mProduct.TimeRequired.ToString();
            ShuLiang_Zong_Text.text = mProduct.ProductCost.ToString();
            lajitong_Nember = mProduct.GarbageCanId;
            Debug.Log(lajitong_Nember);
            // GarbageCanId indexes LaJiTong, so only that type's icon is shown. Pointer up or drag
            // start hides all the icons again.
            LaJiTong[lajitong_Nember].gameObject.SetActive(true);

            // The player's stock of the product's garbage type is copied for ids 0 to 3. Any other
            // id leaves the text as it was.
            if (lajitong_Nember==0) {
                ShuLiang_You_Text.text = GameManager.Instance.MData.GarbageList[0].ToString();
            }
            else if (lajitong_Nember == 1) {
                ShuLiang_You_Text.text = GameManager.Instance.MData.GarbageList[1].ToString();
            }
            else if (lajitong_Nember == 2)
            {
                ShuLiang_You_Text.text = GameManager.Instance.MData.GarbageList[2].ToString();
            }
            else if (lajitong_Nember == 3)
            {
                ShuLiang_You_Text.text = GameManager.Instance.MData.GarbageList[3].ToString();
            }
        }

        else if (isLock)
        {
            // Locked entries show only the name and the required level, not cost or time.
            Lock_ProductPresentation.SetActive(true);
            Lock_Name_Text.text =mProduct.ProductName;
            Lock_Leve_Text.text = mProduct.UnLockLevel.ToString();
        }
    }
}
