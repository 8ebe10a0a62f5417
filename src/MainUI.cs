/*
 * Drives the main HUD. It caches the player data on show, refreshes the money, level and warehouse
 * texts from it, and shows or hides each button by whether the guide still reports its step. In
 * Awake it hides the tutorial-gated buttons, wires clicks to open other screens, and subscribes
 * handlers to EventManager broadcasts, which OnDestroy removes. Flying icons are pointed at the
 * money text or the warehouse button as their targets. Camera zoom changes slide the bottom-left
 * panel out or in, and looping DOTween bounces draw attention to the task, factory and public
 * building buttons.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Assertions;
using UnityEngine.UI;

/// <summary>
/// 主界面UI
/// </summary>
public class MainUI : BaseView
{
    public Image ImageMoney;
    public Text TextMoney;
    public Text TextLevel;
    public Button BtnPublicBuilding;
    public Button BtnMarket;
    public Button BtnFactory;
    public Button BtnWarehouse;
    public Button BtnLevel;
    public Button BtnSetUp;
    public Button BtnRoad;
    public Button BtnClean;
    public Button BtnTask;
    /// <summary>
    /// Current cycle of the task button bounce; it stays null until BtnTaskAnim first runs, and
    /// KillBtnTaskAnim treats null as nothing to stop.
    /// </summary>
    private Tween taskBtnTween;
    public DropPanel DropPanel;
    public MoveingSpriteManagerPanel MoveingSpriteManagerPanel;
    /// <summary>
    /// Null means the factory button is not bouncing; UpdateBuildingBtn relies on this to start the
    /// chain only once, and clears it after a kill.
    /// </summary>
    private Tween factoryBtnTween;
    private Tween PublicBuildingBtnTween;
    /// <summary>
    /// Bottom-left panel, slid to local x 200 by CloseLeftDown and back to 0 by ShowLeftDown.
    /// </summary>
    [SerializeField] private RectTransform LeftDownTran;
    [SerializeField] private Button BtnView;

    /// <summary>
    /// Player data cached on the first ShowUI. UpdateLevelText reads it without a null check, so
    /// level updates need ShowUI to have run first; the money and garbage texts show 0 until then.
    /// </summary>
    private GarbageData mData;
    // The two handlers Awake adds as lambdas, kept so OnDestroy can remove them.
    private Action<object> onCreateBuilding, onCheckFinishAllTask;

    private void Awake()
    {
        // These controls start hidden; UpdateUI and the Guide handler reveal them according to the
        // tutorial step.
        ImageMoney.gameObject.SetActive(false);
        BtnFactory.gameObject.SetActive(false);
        BtnPublicBuilding.gameObject.SetActive(false);
        DropPanel.gameObject.SetActive(false);
        BtnWarehouse.gameObject.SetActive(false);
        BtnRoad.gameObject.SetActive(false);

        BtnLevel.onClick.AddListener(OnClickBtnLevel);
        BtnSetUp.onClick.AddListener(OnClickSetUp);
        BtnFactory.onClick.AddListener(OnClickBtnFactory);
        BtnWarehouse.onClick.AddListener(OnClickBtnWarehouse);
        BtnPublicBuilding.onClick.AddListener(OnClickBtnPublicBuilding);
        BtnMarket.onClick.AddListener(OnClickBtnMarket);
        BtnRoad.onClick.AddListener(OnClickBtnRoad);
        BtnView.onClick.AddListener(OnClickBtnView);
        BtnTask.onClick.AddListener(OnClickBtnTask);
        // The task bounce starts only while some daily task is unfinished; a CheckFinishAllTask
        // broadcast carrying true stops it later.
        if (!EverydayTaskManager.Instance.CheckFinishAllTask())
        {
            BtnTaskAnim();
        }

        EventManager.AddListener(EventType.Guide, Guide);
        EventManager.AddListener(EventType.OnClickBaoXiang, OnClickBaoXiang);
        EventManager.AddListener(EventType.ModifyPos, ModifyPos);
        EventManager.AddListener(EventType.DropPanelSetPos, DropPanelSetPos);
        EventManager.AddListener(EventType.DropPanelCanSetBuilding, DropPanelCanSetBuilding);
        EventManager.AddListener(EventType.ShowAddGarbage, ShowAddGarbage);
        EventManager.AddListener(EventType.AddGarbage, AddGarbage);
        EventManager.AddListener(EventType.UpdateGarbageText, UpdateGarbageText);
        EventManager.AddListener(EventType.UpdateMoney, UpdateMoney);
        EventManager.AddListener(EventType.UpdateBackPackMax, UpdateBackPackMax);
        EventManager.AddListener(EventType.UpgradeLevel, UpgradeLevel);
        EventManager.AddListener(EventType.ShowGenerateItem, ShowGenerateItem);
        EventManager.AddListener(EventType.AddProductItem, AddProductItem);
        EventManager.AddListener(EventType.AddMoneyItem, AddMoneyItem);
        EventManager.AddListener(EventType.AddBuildingIcon, AddBuildingIcon);
        EventManager.AddListener(EventType.CreateGarbageDumpIcon, CreateGarbageDumpIcon);
        EventManager.AddListener(EventType.CameraYAxisTypeChange, CameraYAxisTypeChange);
        EventManager.AddListener(EventType.CloseBuildingPanel, CloseBuildingPanel);
        EventManager.AddListener(EventType.AddMoney, AddMoney);
        EventManager.AddListener(EventType.MoveToMoney, MoveToMoney);
        EventManager.AddListener(EventType.MoveToWareHouse, MoveToWareHouse);
        // A new building may change what can still be built, so the factory and public building
        // bounces are re-evaluated.
        EventManager.AddListener(EventType.CreateBuilding, onCreateBuilding = (b) =>
        {
            UpdateBuildingBtn();
        });
        EventManager.AddListener(EventType.CheckFinishAllTask, onCheckFinishAllTask = (p) =>
        {
            if (p is bool b)
            {
                if (b)
                {
                    KillBtnTaskAnim();
                }
            }
        });
        if (!GuideManager.Instance.CheckGuidStep(MainUIManager.GuideStep_Clean))
        {
            if (GameManager.Instance.CheckLastLogIn() == 1)
            {
                Debug.Log("今天第一次登陆");
            }
            else if(GameManager.Instance.CheckLastLogIn() >= 2)
            {
                
            }
        }
       

    }

    private void OnDestroy()
    {
        EventManager.RemoveListener(EventType.Guide, Guide);
        EventManager.RemoveListener(EventType.OnClickBaoXiang, OnClickBaoXiang);
        EventManager.RemoveListener(EventType.ModifyPos, ModifyPos);
        EventManager.RemoveListener(EventType.DropPanelSetPos, DropPanelSetPos);
        EventManager.RemoveListener(EventType.DropPanelCanSetBuilding, DropPanelCanSetBuilding);
        EventManager.RemoveListener(EventType.ShowAddGarbage, ShowAddGarbage);
        EventManager.RemoveListener(EventType.AddGarbage, AddGarbage);
        EventManager.RemoveListener(EventType.AddProductItem, AddProductItem);
        EventManager.RemoveListener(EventType.UpdateGarbageText, UpdateGarbageText);
        EventManager.RemoveListener(EventType.UpdateMoney, UpdateMoney);
        EventManager.RemoveListener(EventType.UpgradeLevel, UpgradeLevel);
        EventManager.RemoveListener(EventType.ShowGenerateItem, ShowGenerateItem);
        EventManager.RemoveListener(EventType.AddBuildingIcon, AddBuildingIcon);
        EventManager.RemoveListener(EventType.CreateGarbageDumpIcon, CreateGarbageDumpIcon);
        EventManager.RemoveListener(EventType.UpdateBackPackMax, UpdateBackPackMax);
        EventManager.RemoveListener(EventType.CameraYAxisTypeChange, CameraYAxisTypeChange);
        EventManager.RemoveListener(EventType.CloseBuildingPanel, CloseBuildingPanel);
        EventManager.RemoveListener(EventType.AddMoney, AddMoney);
        EventManager.RemoveListener(EventType.AddMoneyItem, AddMoneyItem);
        EventManager.RemoveListener(EventType.MoveToMoney, MoveToMoney);
        EventManager.RemoveListener(EventType.MoveToWareHouse, MoveToWareHouse);
        EventManager.RemoveListener(EventType.CreateBuilding, onCreateBuilding);
        EventManager.RemoveListener(EventType.CheckFinishAllTask, onCheckFinishAllTask);
    }

    /// <summary>
    /// Objects implementing IDoMove are sent flying to the warehouse button; payloads of any other
    /// type are ignored.
    /// </summary>
    private void MoveToWareHouse(object obj)
    {
        if (obj is IDoMove move)
        {
            move.DoMove(BtnWarehouse.transform.position);
        }
    }

    private void MoveToMoney(object obj)
    {
        if (obj is IDoMove move)
        {
            move.DoMove(TextMoney.transform.position);
        }
    }

    /// <summary>
    /// Bounces the task button. After a 1 s delay it moves 10 units up in 0.2 s, and 4 Yoyo loops
    /// take it up, down, up and down, ending at the start after 0.8 s. onComplete then calls this
    /// method again, so each cycle of about 1.8 s gets a fresh tween and the field always holds the
    /// current one. Killing that tween ends the chain, because onComplete no longer fires.
    /// </summary>
    private void BtnTaskAnim()
    {
        Vector3 pos = BtnTask.transform.localPosition;
        taskBtnTween = BtnTask.transform.DOLocalMove(BtnTask.transform.localPosition + new Vector3(0, 10, 0), 0.2f);
        // onKill puts the button back at the position captured when this cycle began, so stopping
        // mid-bounce leaves no offset.
        taskBtnTween.onKill += () =>
        {
            BtnTask.transform.localPosition = pos;
        };
        taskBtnTween.SetLoops(4, LoopType.Yoyo);
        taskBtnTween.SetDelay(1);
        taskBtnTween.onComplete = BtnTaskAnim;
    }

    /// <summary>
    /// Same repeating bounce as BtnTaskAnim, for the factory button; UpdateBuildingBtn starts and
    /// stops it.
    /// </summary>
    private void BtnFactoryAnim()
    {
        Vector3 pos = BtnFactory.transform.localPosition;
        factoryBtnTween = BtnFactory.transform.DOLocalMove(BtnFactory.transform.localPosition + new Vector3(0, 10, 0), 0.2f);
        factoryBtnTween.onKill += () =>
        {
            BtnFactory.transform.localPosition = pos;
        };
        factoryBtnTween.SetLoops(4, LoopType.Yoyo);
        factoryBtnTween.SetDelay(1);
        factoryBtnTween.onComplete = BtnFactoryAnim;
    }

    /// <summary>
    /// Same repeating bounce as BtnTaskAnim, for the public building button; UpdateBuildingBtn
    /// starts and stops it.
    /// </summary>
    private void BtnPublicBuildingAnim()
    {
        Vector3 pos = BtnPublicBuilding.transform.localPosition;
        PublicBuildingBtnTween = BtnPublicBuilding.transform.DOLocalMove(BtnPublicBuilding.transform.localPosition + new Vector3(0, 10, 0), 0.2f);
        PublicBuildingBtnTween.onKill += () =>
        {
            BtnPublicBuilding.transform.localPosition = pos;
        };
        PublicBuildingBtnTween.SetLoops(4, LoopType.Yoyo);
        PublicBuildingBtnTween.SetDelay(1);
        PublicBuildingBtnTween.onComplete = BtnPublicBuildingAnim;
    }

    private void KillBtnTaskAnim()
    {
        // Null means no bounce was ever started, so there is nothing to kill.
        if (taskBtnTween == null)
            return;
        taskBtnTween.Kill();
        BtnTask.transform.localPosition = Vector3.zero;
    }

    private void OnClickBtnTask()
    {
        UIMgr.Instance.OpenUI(UIType.EverydayTask);
    }

    private void AddMoney(object obj)
    {
        MoveingSpriteManagerPanel.AddMoney(obj);
    }

    /// <summary>
    /// Brings the bottom-left panel back after the building panel closes. At the Near camera view
    /// it stays hidden, as CameraYAxisTypeChange keeps it there.
    /// </summary>
    private void CloseBuildingPanel(object obj)
    {
        if (CameraController.Instance.CurYAxisType == YAxisType.Near)
            return;
        ShowLeftDown();
    }

    /// <summary>
    /// Reacts to the camera's new zoom type. Near slides the bottom panel away and gives BtnView
    /// the ZoomOut sprite, Far slides it back with the ZoomIn sprite, and Middle changes nothing.
    /// Sprites load through ResourceMgr from the UI group, and the icon is set in the callback. Any
    /// other enum value throws ArgumentOutOfRangeException; payloads that are not a YAxisType are
    /// ignored.
    /// </summary>
    private void CameraYAxisTypeChange(object obj)
    {
        if (obj is YAxisType type)
        {
            switch (type)
            {
                //视角改变到非近地面视角
                case YAxisType.Middle:
                    break;
                //视角改变到近地面视角
                case YAxisType.Near:
                    CloseLeftDown();
                    ResourceMgr.Instance.LoadSprite("ZoomOut",
                        sprite => { BtnView.GetComponentInChildren<Image>().sprite = sprite; }, "UI");
                    break;
                //视角改变到远视角
                case YAxisType.Far:
                    ShowLeftDown();
                    ResourceMgr.Instance.LoadSprite("ZoomIn",
                        sprite => { BtnView.GetComponentInChildren<Image>().sprite = sprite; }, "UI");
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    private void CloseLeftDown()
    {
        // Slides the panel to local x 200 over 0.5 s; each call starts a new tween.
        LeftDownTran.DOLocalMoveX(200, 0.5f);
        ;
    }

    private void ShowLeftDown()
    {
        // Slides the panel back to local x 0 over 0.5 s.
        LeftDownTran.DOLocalMoveX(0, 0.5f);
        ;
    }

    /// <summary>
    /// Writes the capacity label beside the garbage count, so a backpack max of 200 shows "/200".
    /// BtnWarehouse must have a child named TextMax.
    /// </summary>
    private void UpdateBackPackMax(object obj)
    {
        BtnWarehouse.transform.Find("TextMax").GetComponent<Text>().text =
            "/" + GameManager.Instance.MData.GetBackpackMax();
    }

    /// <summary>
    /// A level-up can unlock new buildings, so the bounces are re-checked along with the level
    /// text.
    /// </summary>
    private void UpgradeLevel(object obj)
    {
        UpdateLevelText();
        UpdateBuildingBtn();
    }

    /// <summary>
    /// Keeps the factory and public building bounces in step with
    /// MainUIManager.CheckCanNewBuilding. When a type becomes buildable and no tween is held, its
    /// chain starts. When the type is no longer buildable, a playing tween is killed and its field
    /// cleared, so a later call can start the chain again.
    /// </summary>
    private void UpdateBuildingBtn()
    {
        if (MainUIManager.Instance.CheckCanNewBuilding((int)BuildingType.Factory))
        {
            if (factoryBtnTween == null)
            {
                BtnFactoryAnim();
            }
        }
        else
        {
            if (factoryBtnTween != null)
            {
                if (factoryBtnTween.IsPlaying())
                {
                    factoryBtnTween.Kill();
                    factoryBtnTween = null;
                }
            }
        }
        if (MainUIManager.Instance.CheckCanNewBuilding((int)BuildingType.PublicBuilding))
        {
            if (PublicBuildingBtnTween == null)
            {
                BtnPublicBuildingAnim();
            }
        }
        else
        {
            if (PublicBuildingBtnTween != null)
            {
                if (PublicBuildingBtnTween.IsPlaying())
                {
                    PublicBuildingBtnTween.Kill();
                    PublicBuildingBtnTween = null;
                }
            }
        }
    }

    private void CreateGarbageDumpIcon(object obj)
    {
        MoveingSpriteManagerPanel.CreateGarbageDumpIcon(obj);
    }

    private void AddBuildingIcon(object obj)
    {
        MoveingSpriteManagerPanel.AddBuildingIcon(obj);
    }

    /// <summary>
    /// Product and money items both fly to the money text.
    /// </summary>
    private void AddProductItem(object obj)
    {
        if (obj is BtnAddProductItem item)
        {
            item.DoAnimation(TextMoney.transform.position);
        }
    }

    private void AddMoneyItem(object obj)
    {
        if (obj is BtnAddMoneyItem item)
        {
            item.DoAnimation(TextMoney.transform.position);
        }
    }

    private void ShowGenerateItem(object obj)
    {
        MoveingSpriteManagerPanel.ShowGenerateItem(obj);
    }

    /// <summary>
    /// This click reports the GuideStep_warehouse tutorial step before the warehouse opens.
    /// </summary>
    private void OnClickBtnWarehouse()
    {
        GuideManager.Instance.FinishCurStep(MainUIManager.GuideStep_warehouse);
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        UIMgr.Instance.OpenUI(UIType.WarehousePanel);
    }

    private void OnClickBtnRoad()
    {
        // The bottom panel slides away while the road panel is open.
        CloseLeftDown();
        UIMgr.Instance.OpenUI(UIType.RoadPanel);
    }

    private void OnClickSetUp()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        UIMgr.Instance.OpenUI(UIType.SetPanel);
    }

    private void OnClickBtnLevel()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        UIMgr.Instance.OpenUI(UIType.LevelPanel);
    }

    private void OnClickBtnMarket()
    {
        GuideManager.Instance.FinishCurStep(MainUIManager.GuideStep_Market);
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        UIMgr.Instance.OpenUI(UIType.MarketPanel);
    }

    private void OnClickBtnPublicBuilding()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        // Opens the building panel with the PublicBuilding type, where the factory button passes
        // Factory. The bottom panel slides away and comes back through CloseBuildingPanel.
        UIMgr.Instance.OpenUI(UIType.BuildingPanel, OpenUIMsgType.None, (int)BuildingType.PublicBuilding);
        CloseLeftDown();
    }

    private void OnClickBtnFactory()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        GuideManager.Instance.FinishCurStep(MainUIManager.GuideStep_Building);
        UIMgr.Instance.OpenUI(UIType.BuildingPanel, OpenUIMsgType.None, (int)BuildingType.Factory);
        CloseLeftDown();
    }

    /// <summary>
    /// Toggles between Near and Far; from Middle it goes to Near.
    /// </summary>
    private void OnClickBtnView()
    {
        if (CameraController.Instance.CurYAxisType == YAxisType.Near)
        {
            CameraController.Instance.SetYAxis(YAxisType.Far);
        }
        else
        {
            CameraController.Instance.SetYAxis(YAxisType.Near);
        }
    }

    private void UpdateMoney(object obj)
    {
        UpdateTextMoney();
    }

    /// <summary>
    /// Caches the player data once and then rebuilds all shown state, so each reopen reflects
    /// tutorial progress and current values.
    /// </summary>
    public override void ShowUI(OpenUIMsgType msg, object param, Action enterAction)
    {
        base.ShowUI(msg, param, enterAction);
        if (mData == null)
        {
            mData = GameManager.Instance.MData;
        }

        UpdateUI();
    }

    /// <summary>
    /// For each gated control, a true result from CheckGuidStep for its step hides the control and
    /// a false result shows it. The Building step gates the factory, level, setup and public
    /// building buttons together. Texts and bounces are refreshed last, which relies on ShowUI
    /// having set mData.
    /// </summary>
    private void UpdateUI()
    {
        if (GuideManager.Instance.CheckGuidStep(GameOne.GuideStep))
        {
            BtnWarehouse.gameObject.SetActive(false);
        }
        else
        {
            BtnWarehouse.gameObject.SetActive(true);
        }

        if (GuideManager.Instance.CheckGuidStep(MainUIManager.GuideStep_Market))
        {
            BtnMarket.gameObject.SetActive(false);
        }
        else
        {
            BtnMarket.gameObject.SetActive(true);
        }

        if (GuideManager.Instance.CheckGuidStep(MarkerGongNeng.GuideStep))
        {
            ImageMoney.gameObject.SetActive(false);
        }
        else
        {
            ImageMoney.gameObject.SetActive(true);
        }
        if (GuideManager.Instance.CheckGuidStep(MainUIManager.GuideStep_Building))
        {
            BtnFactory.gameObject.SetActive(false);
            BtnLevel.gameObject.SetActive(false);
            BtnSetUp.gameObject.SetActive(false);
            BtnPublicBuilding.gameObject.SetActive(false);
        }
        else
        {
            BtnFactory.gameObject.SetActive(true);
            BtnLevel.gameObject.SetActive(true);
            BtnPublicBuilding.gameObject.SetActive(true);
            BtnSetUp.gameObject.SetActive(true);
        }

        if (GuideManager.Instance.CheckGuidStep(BuildingIcon.GuideStep_Guide))
        {
            BtnRoad.gameObject.SetActive(false);
        }
        else
        {
            BtnRoad.gameObject.SetActive(false);
        }

        if (GuideManager.Instance.CheckGuidStep(MainUIManager.GuideStep_Clean))
        {
            BtnClean.gameObject.SetActive(false);
        }
        else
        {
            BtnClean.gameObject.SetActive(true);
        }

        UpdateTextMoney();
        UpdateGarbageText();
        UpdateLevelText();
        UpdateBuildingBtn();
    }

    /// <summary>
    /// Waits for the camera to reach the Far view before revealing the build-related buttons. It
    /// then closes the current UI, animates the factory button and moves the tutorial hand to it
    /// with a scale animation.
    /// </summary>
    private void ShowBtnFactory()
    {
        CameraController.Instance.SetYAxis(YAxisType.Far, () =>
        {
            CameraController.Instance.StopTargetPos();
            UIMgr.Instance.CloseCurUI();
            BtnFactory.gameObject.SetActive(true);
            BtnSetUp.gameObject.SetActive(true);
            BtnLevel.gameObject.SetActive(true);
            BtnPublicBuilding.gameObject.SetActive(true);
            Util.AddBtnAnim(BtnFactory);
            EventManager.Broadcast(EventType.UpdateHandPos,
                new UpdateTargetPosData(BtnFactory.GetComponent<RectTransform>(), HandAnimType.Scale));
        });
    }

    /// <summary>
    /// Unlike ShowBtnFactory, this acts at once without changing the camera.
    /// </summary>
    private void ShowMarketBtn()
    {
        CameraController.Instance.StopTargetPos();
        UIMgr.Instance.CloseCurUI();
        BtnMarket.gameObject.SetActive(true);
        Util.AddBtnAnim(BtnMarket);
        EventManager.Broadcast(EventType.UpdateHandPos,
            new UpdateTargetPosData(BtnMarket.GetComponent<RectTransform>(), HandAnimType.Scale));
    }

    private void UpdateLevelText()
    {
        TextLevel.text = mData.Level + "";
    }

    private void UpdateGarbageText(object obj)
    {
        UpdateGarbageText();
    }

    /// <summary>
    /// Shows the total stored garbage, or 0 before data exists. It then refreshes the capacity
    /// label so the count and the max are shown together. BtnWarehouse must have a child named
    /// TextGarbageNum.
    /// </summary>
    private void UpdateGarbageText()
    {
        if (mData == null)
        {
            BtnWarehouse.transform.Find("TextGarbageNum").GetComponent<Text>().text = "0";
            return;
        }

        BtnWarehouse.transform.Find("TextGarbageNum").GetComponent<Text>().text =
            mData.AllGarbage + "";
        UpdateBackPackMax(null);
    }

    private void AddGarbage(object obj)
    {
        if (obj is BtnAddGarbage item)
        {
            item.DoAnimation(BtnWarehouse.transform.position);
        }
    }

    /// <summary>
    /// Plays the button sound, reveals and animates the warehouse button, and moves the tutorial
    /// hand to it.
    /// </summary>
    private void ShowWarehouseBtn()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        BtnWarehouse.gameObject.SetActive(true);
        Util.AddBtnAnim(BtnWarehouse);
        EventManager.Broadcast(EventType.UpdateHandPos,
            new UpdateTargetPosData(BtnWarehouse.GetComponent<RectTransform>(), HandAnimType.Scale));
    }

    private void ShowAddGarbage(object obj)
    {
        MoveingSpriteManagerPanel.ShowAddGarbage(obj);
    }

    /// <summary>
    /// Money is refreshed first; then the money text's world position is broadcast as the target
    /// for the chest animation.
    /// </summary>
    private void OnClickBaoXiang(object obj)
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        UpdateTextMoney();
        EventManager.Broadcast(EventType.BaoXiangAnimation, TextMoney.transform.position);
    }

    /// <summary>
    /// Public so other code can force a refresh; it shows 0 until ShowUI has cached the data.
    /// </summary>
    public void UpdateTextMoney()
    {
        if (mData == null)
            TextMoney.text = "0";
        else
            TextMoney.text = mData.MMoney + "";
    }

    //指导打开某个界面
    private void Guide(object obj)
    {
        // Each tutorial step broadcast reveals or highlights the matching control. Steps not
        // listed do nothing, and payloads that are not an int are ignored. Step 7 only shows the
        // warehouse button, while GuideStep_warehouse also plays a sound, animates the button and
        // moves the hand to it. GuideStep_EveryTask opens the daily task screen.
        if (obj is int step)
        {
            switch (step)
            {
                case GameOne.GuideStep:
                    BtnWarehouse.gameObject.SetActive(true);
                    break;
                case MainUIManager.GuideStep_warehouse:
                    ShowWarehouseBtn();
                    break;
                case MainUIManager.GuideStep_Market:
                    ShowMarketBtn();
                    break;
                case MarkerGongNeng.GuideStep:
                    ImageMoney.gameObject.SetActive(true);
                    break;
                case MainUIManager.GuideStep_Building:
                    ShowBtnFactory();
                    break;
                case BuildingIcon.GuideStep_Guide:
                    BtnRoad.gameObject.SetActive(false);
                    break;
                case MainUIManager.GuideStep_Clean:
                    BtnClean.gameObject.SetActive(true);
                    break;
                case MainUIManager.GuideStep_EveryTask:
                    EverydayTaskManager.Instance.OpenUI();
                    break;
            }
        }
    }

    /// <summary>
    /// This method and the next two pass drop panel placement events on to DropPanel; payloads of
    /// the wrong type are ignored.
    /// </summary>
    public void ModifyPos(object obj)
    {
        if (obj is bool state)
        {
            DropPanel.ModifyPos(state);
        }
    }

    public void DropPanelSetPos(object obj)
    {
        if (obj is Vector3 v)
        {
            DropPanel.SetPos(v);
        }
    }

    public void DropPanelCanSetBuilding(object obj)
    {
        if (obj is bool state)
        {
            DropPanel.CanSetBuilding(state);
        }
    }
}
