/*
 * One entry in the building shop list: it shows a building's name, sprite, lock state and
 * remaining build count, pops up an info card when pressed, and when dragged asks the scene to
 * spawn that building for placement. BuildingPanel creates one per listed BuildingData and calls
 * Init with a shared Target image. Init has to run before any pointer event, because the handlers
 * read mData, bLock and count. OnBeginDrag checks lock, count and money, sets
 * BuildingsManager.CameraCannotMove, and spawns the building. OnDrag moves the current building
 * only while that flag is set, and OnEndDrag clears it. While placing, the DropPanelCanSetBuilding
 * event switches the panel's labels between name and cost and an overlap warning.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BtnFactory : MonoBehaviour, IPointerDownHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public System.Action OnClick;

    public Image ImageBG;
    public Text TextName;
    public Text TextCount;
    public GameObject countBG;
    public GameObject LockGO;
    /// <summary>
    /// Set only by Init; the pointer handlers read it without a null check.
    /// </summary>
    private PriroNex.BuildingData mData;
    public Button Button;
    /// <summary>
    /// Remaining builds allowed: BuildingNumber minus placed instances with this id. For example,
    /// BuildingNumber 3 with two placed gives 1.
    /// </summary>
    private int count;
    /// <summary>
    /// True while the player's Level is below the building's UnLockLevel; it decides the button
    /// state, the info card sprite and every drag gate.
    /// </summary>
    private bool bLock;


    #region [建筑物的拖拽拼接事件]

    /// <summary>
    /// Image shared by all buttons of the panel; Init writes its sprite and OnEndDrag disables it.
    /// </summary>
    private Image mTarget;
    #endregion


    #region [预览]
    /// <summary>
    /// Info card for factory buildings; jieshao_PuTong below is the card for all other types.
    /// </summary>
    public Image jieshao_GongChang;
    public Image jieshao_PuTong;

    public int buildid;

    //工厂
    public Text Name_Text;
    public Text Leve_Text;
    public Text JiaGe_Text;

    //普通
    public Text Name_Text2;
    public Text Leve_Text2;
    public Text JiaGe_Text2;

    /// <summary>
    /// Indexed by Presentation: 0 and 1 are the factory card unlocked and locked, 2 and 3 the other
    /// card unlocked and locked, so it needs four entries.
    /// </summary>
    public Sprite[] unlock_lock;

    #endregion

    public float Ping;
    private bool IsStart;
    private float LastTime;
    /// <summary>
    /// At drag start, every grandchild of this object is deactivated.
    /// </summary>
    public GameObject LittleBuild;

    /// <summary>
    /// Activates every direct child so the prefab starts fully visible, then hides both info cards.
    /// </summary>
    void Awake()
    {
        for (var i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
        }

        jieshao_GongChang.gameObject.SetActive(false);
        jieshao_PuTong.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        // The subscription lives only while enabled; the matching removal in OnDisable keeps
        // destroyed buttons from being called.
        EventManager.AddListener(EventType.DropPanelCanSetBuilding, CanSetBuilding);
    }

    private void OnDisable()
    {
        EventManager.RemoveListener(EventType.DropPanelCanSetBuilding, CanSetBuilding);
    }

    //点击空白
    private void Update()
    {
        // Only the first touch is read: a touch that begins off any UI element closes both info
        // cards. Mouse clicks are not handled here.
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {

                if (!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                {
                    jieshao_GongChang.gameObject.SetActive(false);
                    jieshao_PuTong.gameObject.SetActive(false);
                }
            }
        }
    }

    #region 初始化以及显示状态
    public void Init(PriroNex.BuildingData data, Image target)
    {
        mData = data;
        mTarget = target;
        TextName.text = mData.BuildingName;

        // The enabled sprite goes both to the shared drag target and to this button's background.
        ResourceMgr.Instance.LoadSprite(mData.SpriteEnableResourceID, (Sprite sprite) =>
        {
            mTarget.sprite = sprite;
        });

        ResourceMgr.Instance.LoadSprite(mData.SpriteEnableResourceID, (Sprite sprite) =>
        {
            ImageBG.sprite = sprite;
        });

        // A new SpriteState has no sprites set, so assigning it keeps only the disabled sprite and
        // clears any other state sprites on Button.
        var spriteState = new SpriteState();

        ResourceMgr.Instance.LoadSprite(mData.SpriteDisableResourceID, (Sprite sprite) =>
        {
            spriteState.disabledSprite = sprite;
            Button.spriteState = spriteState;
        });

        GarbageData userData = GameManager.Instance.MData;
        bLock = userData.Level < data.UnLockLevel;
        if (bLock)
        {
            Button.interactable = false;
            countBG.SetActive(false);
            LockGO.SetActive(true);
        }
        else
        {
            Button.interactable = true;
            LockGO.SetActive(false);
            countBG.SetActive(true);
            // Counts down once per placed entry with this id and stops as soon as it reaches zero.
            count = mData.BuildingNumber;

            for (int i = 0; i < userData.BuildingPosDatas.Count; i++)
            {
                if (mData.Id == userData.BuildingPosDatas[i].buildingId)
                {
                    count--;
                    if (count == 0)
                        break;
                }
            }

            TextCount.text = count.ToString();
        }

        // If the guide manager reports step GuideStep is due, the guide hand is pointed at this
        // button's background.
        if (GuideManager.Instance.CheckShowGuide(GuideStep))
        {
            GuideManager.Instance.ShowGuide(GuideStep);
            GuideManager.Instance.ShowHand(ImageBG.rectTransform);
        }

    }
    #endregion

    #region  是否创建建筑来显示是否为可创建建筑物
    /// <summary>
    /// The payload must be a bool; any other payload is ignored. True shows the name and cost
    /// labels, and false shows the overlap warning instead.
    /// </summary>
    private void CanSetBuilding(object obj)
    {
        if (obj is bool canSet)
        {
            if (canSet)
            {
                BuildingPanel.instance.Name_Drag.gameObject.SetActive(true);
                BuildingPanel.instance.Money_Drag.gameObject.SetActive(true);
                BuildingPanel.instance.Tixing_Drag.gameObject.SetActive(false);
            }
            else
            {
                BuildingPanel.instance.Name_Drag.gameObject.SetActive(false);
                BuildingPanel.instance.Money_Drag.gameObject.SetActive(false);
                BuildingPanel.instance.Tixing_Drag.gameObject.SetActive(true);
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Runs on every press, locked or not, so a locked building can still be inspected.
        Presentation();
        Debug.Log("按下");
    }
    #endregion
    //拖拽改变位置
    public void OnDrag(PointerEventData eventData)
    {
        // Same gates as OnBeginDrag, checked again on every drag frame. BuildingCost[0] is the
        // price compared with the player's money.
        if (bLock) return;
        if (count <= 0) return;
        if (mData.BuildingCost[0] > GameManager.Instance.MData.MMoney) return;
        //开始建筑物拖拽
        if (!BuildingsManager.Instance.CameraCannotMove) return;

        if (BuildingsManager.Instance.CurBuilding)
        {
            BuildingsManager.Instance.CurBuilding.UpdateBuildingPos();
        }

    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        Debug.Log("开始建造拖拽");
        jieshao_GongChang.gameObject.SetActive(false);
        jieshao_PuTong.gameObject.SetActive(false);
        // The camera is locked before the gates run, so it stays still even when the drag is
        // refused; OnEndDrag always releases it.
        BuildingsManager.Instance.CameraCannotMove = true;
        Debug.Log("OnBeginDrag");
        if (bLock)
        {
            EventManager.Broadcast(EventType.ShowTextContent, string.Format("此建筑物还没有解锁，请继续努力!解锁等级：{0}", mData.UnLockLevel));
            return;
        }

        if (count <= 0)
        {
            EventManager.Broadcast(EventType.ShowTextContent, "此建筑物已经达到最大建筑数量!");
            return;
        }

        if (mData.BuildingCost[0] > GameManager.Instance.MData.MMoney)
        {
            Debug.Log("金币不足：建造");
            LackingGoldPanel.instance.ShowGolddeficiency();
            return;
        }

        if (GuideManager.Instance.EqualCurStep(GuideStep))
        {
            EventManager.Broadcast(EventType.ResetTalkPanel, null);
        }

        for (int i = 0; i < LittleBuild.transform.childCount; i++)
        {
            Transform father = LittleBuild.transform.GetChild(i);
            for (int j = 0; j < father.transform.childCount; j++)
            {
                father.transform.GetChild(j).gameObject.SetActive(false);
            }
        }

        // The drag labels are filled here, and CanSetBuilding later only toggles which of them is
        // visible.
        BuildingPanel.instance.Name_Drag.text = mData.BuildingName;
        BuildingPanel.instance.Money_Drag.text = mData.BuildingCost[0].ToString();
        BuildingPanel.instance.Tixing_Drag.text = "建筑与其他建筑重叠";

        Debug.Log("不可以建造");
        // In the callback the spawned building is scaled to 0.99, handed to BuildingsManager.Init,
        // and then ModifyPos true is broadcast to enter placement.
        SceneMgr.Instance.InstantiateBuilding(
                    mData.Id, (Building building) =>
                    {
                        building.transform.localScale = Vector3.one * 0.99f;

                        BuildingsManager.Instance.Init(building);

                        EventManager.Broadcast(EventType.ModifyPos, true);

                        if (BuildingsManager.Instance.CurBuilding)
                        {
                            Debug.Log("BtnFactory:" + BuildingsManager.Instance.CurBuilding.isCollision);
                        }
                    }
                );
    }

    /// <summary>
    /// Does not add the building; that happens through DropPanel's confirm button. It only hides
    /// the shared target and frees the camera.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        Debug.Log("OnEndDrag");
        mTarget.enabled = false;
        BuildingsManager.Instance.CameraCannotMove = false;
    }

    /// <summary>
    /// Chooses the factory or the ordinary card by BuildingType, picks the sprite by lock state,
    /// places the card near the pointer, and fills in name, unlock level and cost.
    /// </summary>
    public void Presentation()
    {
        if (mData.BuildingType == (int)BuildingType.Factory)
        {
            if (!bLock)
            {
                jieshao_GongChang.gameObject.SetActive(true);
                // Screen pixels are used as a local position with a fixed offset. For example, a
                // mouse at (1200, 600) places the card at (200, 350, 180).
                jieshao_GongChang.transform.localPosition = Input.mousePosition+new Vector3(-1000,-250, 180);
                jieshao_GongChang.sprite = unlock_lock[0];
            }
            else
            {
                jieshao_GongChang.gameObject.SetActive(true);
                jieshao_GongChang.transform.localPosition = Input.mousePosition + new Vector3(-1000, -250, 180);
                jieshao_GongChang.sprite = unlock_lock[1];
            }

            Name_Text.text = mData.BuildingName;
            Leve_Text.text = mData.UnLockLevel.ToString();
            JiaGe_Text.text = mData.BuildingCost[0].ToString();

        }
        else
        {
            if (!bLock)
            {
                jieshao_PuTong.gameObject.SetActive(true);
                jieshao_PuTong.transform.localPosition = Input.mousePosition + new Vector3(-1000,  -250, 180);
                jieshao_PuTong.sprite = unlock_lock[2];
            }
            else
            {
                jieshao_PuTong.gameObject.SetActive(true);
                jieshao_PuTong.transform.localPosition = Input.mousePosition + new Vector3(-1000,  -250, 180);
                jieshao_PuTong.sprite = unlock_lock[3];
            }

            Name_Text2.text = mData.BuildingName;
            Leve_Text2.text = mData.UnLockLevel.ToString();
            JiaGe_Text2.text = mData.BuildingCost[0].ToString();
        }
    }

    #region 新手引导
    /// <summary>
    /// Guide step tied to this button: Init shows the guide for it, and OnBeginDrag resets the talk
    /// panel when the guide is on it.
    /// </summary>
    public const int GuideStep = 18;
    #endregion
}
