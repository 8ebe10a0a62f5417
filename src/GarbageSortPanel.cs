/*
 * Runs a garbage-sorting round. ShowUI resets state, takes an IFinishPort target from its
 * parameter, puts one draggable item in each ImagesPos slot from the manager's random pick, and
 * uses Easy mode only at the guide step. Each drop counts one item. A match adds to the per-type
 * tally; a mismatch opens the error view until the player pays a deduction or watches a reward ad,
 * which credits the item anyway. When the count reaches GarbageMax, the tally goes to the target
 * and the panel hides.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PriroNex;
using DG.Tweening;

public class GarbageSortPanel : BaseView
{
    public GameObject PrefabBtn;
    public GameObject FenLeiCuoWuGO;
    public Text JieShaoText;
    public Image[] ImagesPos;
    public List<PriroNex.Garbagelist> Jilu = new List<PriroNex.Garbagelist>();
    public Text textTip;
    public Button BtnAds;
    public Button BtnClose;
    public Button BtnDeduct; //扣钱按键
    public Button BtnTest;
    public List<GarbageImaMove> CloneLaJiList = new List<GarbageImaMove>();
    public List<TrashCanBtn> TrashCanBtns = new List<TrashCanBtn>();
    /// <summary>
    /// A deduction is offered only while deductCount is below this, so with 12 the deduct button is
    /// disabled from the 13th wrong drop on.
    /// </summary>
    private int deductCountMax = 12; //可以操作错误的次数
    private int deductCount; //扣钱的此数
    private int garbageCount; //垃圾总个数
    private PriroNex.GarbagelistSerialize mGarbagelistSerialize;
    public IFinishPort mTarget;
    private int curGarbageType;
    private TrashCanBtn _curTrashCanBtn;
    private GarbageDataBase mGarbageData;
    private GarbageSortManager _manager;

    public const int GuideStep = 9;
    private void Awake()
    {
        PrefabBtn.gameObject.SetActive(false);
        FenLeiCuoWuGO.SetActive(false);
        BtnTest.gameObject.SetActive(false);
        textTip.text = "";
        BtnClose.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
            CloseUI();
        });
        BtnAds.onClick.AddListener(OnClickBtnAds);
        BtnDeduct.onClick.AddListener(OnClickBtnDeduct);
        mGarbagelistSerialize = ExcelDataManager.Instance.mGarbagelistSerialize;
        BtnTest.onClick.AddListener(Test);

        // Maps each can's type, as an int, to its button so hints and wrong-drop feedback can find
        // the correct can; two cans of one type would make Add throw.
        TrashCanBtnDic = new Dictionary<int, TrashCanBtn>();

        for (int i = 0; i < TrashCanBtns.Count; i++)
        {
            TrashCanBtnDic.Add((int)TrashCanBtns[i].type, TrashCanBtns[i]);
        }
    }

    private void OnEnable()
    {
        BuildingsManager.Instance.CameraCannotMove = true;
        EventManager.AddListener(EventType.OnRewarded,OnRewarded);
    }


    private void OnDisable()
    {
        BuildingsManager.Instance.CameraCannotMove = false;
        EventManager.RemoveListener(EventType.OnRewarded, OnRewarded);
    }

    private void OnRewarded(object obj)
    {
        OnRewarded();
    }

    /// <summary>
    /// Accepts the mistake by counting a deduction and replacing the pending type. The -1 tip then
    /// appears at the correct can chosen in OnDragEnd.
    /// </summary>
    private void OnClickBtnDeduct()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        curGarbageType = 9999;
        deductCount++;
        FenLeiCuoWuGO.SetActive(false);
        CheckLeftGarbage();
        ShowTips(false);
    }
    private void OnClickBtnAds()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        AdsManager.PlayAds("YOUR_SORT_REWARD_AD_ID");
    }
    /// <summary>
    /// Credits the wrongly dropped item to its correct type as if it had been sorted right;
    /// garbageCount was already raised in OnDragEnd.
    /// </summary>
    private void OnRewarded()
    {
        FenLeiCuoWuGO.SetActive(false);
        AddGarbage(curGarbageType);
        curGarbageType = 9999;
        CheckLeftGarbage();
    }
    private void CloseUI()
    {
        this.gameObject.SetActive(false);
    }
    public override void ShowUI(OpenUIMsgType msg, object param, System.Action enterAction)
    {
        base.ShowUI(msg, param, enterAction);
       
        _manager = GarbageSortManager.Instance;
        ResetData();
        if (param is IFinishPort)
        {
            mTarget = param as IFinishPort;
        }
       
        // Jilu needs at least one entry per ImagesPos slot, since CreateGarbage indexes it by
        // slot.
        Jilu = _manager.RadmonChooseGarbageData();
        CreateGarbage();
        if (GuideManager.Instance.EqualCurStep(GuideStep))
        {
            _manager.CurMode = SortMode.Easy;
        }
        else
        {
            _manager.CurMode = SortMode.Difficult;
        }
    }

    /// <summary>
    /// 重置数据
    /// </summary>
    public void ResetData()
    {
        // Destroys the previous round's items before the list is cleared, and starts a new
        // GarbageData tally.
        for (int i = 0; i < CloneLaJiList.Count; i++)
        {
            Destroy(CloneLaJiList[i].gameObject);
        }
        mTarget = null;
        deductCount = 0;
        mGarbageData = new GarbageData();
        garbageCount = 0;
        Jilu.Clear();
        CloneLaJiList.Clear();
    }

    /// <summary>
    /// Fills the first four tally slots with 3 each and ends the round at once; its button is
    /// hidden in Awake.
    /// </summary>
    void Test()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        mGarbageData = new GarbageData();
        mGarbageData.GarbageList[0] = 3;
        mGarbageData.GarbageList[1] = 3;
        mGarbageData.GarbageList[2] = 3;
        mGarbageData.GarbageList[3] = 3;
        CompleteSort();
    }
    /// <summary>
    /// 创造可拖动的垃圾
    /// </summary>
    public void CreateGarbage()
    {
        for (int i = 0; i < ImagesPos.Length; i++)
        {
            GameObject go = GameObject.Instantiate(PrefabBtn);
            go.transform.SetParent(ImagesPos[i].transform);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            GarbageImaMove garbageImaMove = go.GetComponent<GarbageImaMove>();
            garbageImaMove.Init(Jilu[i], OnDrag, OnDragEnd);
            CloneLaJiList.Add(garbageImaMove);
        }
    }

    private TrashCanBtn curGuideTranCan;

    /// <summary>
    /// In Easy mode only, bounces the can matching the dragged item's type as a hint, and remembers
    /// it so OnDragEnd can stop it.
    /// </summary>
    private void OnDrag(PriroNex.Garbagelist data)
    {
        if (_manager.CurMode != SortMode.Easy)
        {
            return;
        }
        curGuideTranCan = TrashCanBtnDic[data.GarbageType];
        curGuideTranCan.DoAnimation();
    }
    
    private void OnDragEnd(PriroNex.Garbagelist data, TrashCanBtn trashCanBtn )
    {
        if (curGuideTranCan)
        {
            curGuideTranCan.StopAnim();
            curGuideTranCan = null;
        }
        // Each drop counts once, whether right or wrong, so a wrong drop later resolved by
        // deduction or ad is not counted again.
        garbageCount++;
        _curTrashCanBtn = trashCanBtn;
   
        if (data.GarbageType == (int)trashCanBtn.type)
        {
            GuideManager.Instance.FinishCurStep(GuideStep);
            AudioManager.Instance.PlayAudio(10);
            AddGarbage(data.GarbageType);
            CheckLeftGarbage();
        }
        else
        {
            AudioManager.Instance.PlayAudio(9);
            FenLeiCuoWuGO.SetActive(true);
            BtnDeduct.interactable = (deductCount < deductCountMax);          
            curGarbageType = data.GarbageType;
            JieShaoText.text = data.Description;
            // Points the tip at the correct can, so the later +1 or -1 shows there instead of on
            // the can that was hit.
            _curTrashCanBtn = TrashCanBtnDic[data.GarbageType];
        }
    }
    /// <summary>
    /// 垃圾条目下方显示积分+1或者-1
    /// </summary>
    /// <param name="isPlus"></param>
    private void ShowTips(bool isPlus)
    {
        if (_curTrashCanBtn == null)
        {
            return;
        }
        if (isPlus)
        {
            textTip.text = "+1";
            textTip.color = Color.green;
        }

        else
        {
            textTip.text = "-1";
            textTip.color = Color.red;

        }
        // Places the tip on the can in world space, lifts it 100 local units, then floats it 50
        // more over one second before clearing it.
        textTip.transform.position = _curTrashCanBtn.transform.position;
        textTip.transform.localPosition += new Vector3(0, 100, 0);
        textTip.transform.DOLocalMoveY(textTip.transform.localPosition.y + 50, 1).onComplete = () =>
        {
            textTip.text = "";
        };
    }

    /// <summary>
    /// 检查是否已让分完了所有垃圾
    /// </summary>
    private void CheckLeftGarbage()
    {
        // With GarbageMax 4, a correct fourth drop ends the round at once; a wrong one ends it
        // after its deduction or reward.
        if (garbageCount >= _manager.GarbageMax)
        {
            CompleteSort();
        }
    }

    /// <summary>
    /// 完成分拣
    /// </summary>
    private void CompleteSort()
    {
        AudioManager.Instance.PlayAudio(11);
        mTarget.FinishPort(mGarbageData);
        CloseUI();
    }

    /// <summary>
    /// 增加已分拣垃圾的数量
    /// </summary>
    /// <param name="garbagetype">分拣垃圾的类型 0 可回收垃圾 1 厨余垃圾 2 有害垃圾 3 其他垃圾</param>
    private void AddGarbage(int garbagetype)
    {
        // The type indexes the tally directly, per the 0 to 3 range above.
        mGarbageData.GarbageList[garbagetype] += 1;
        ShowTips(true);
    }

    Dictionary<int, TrashCanBtn> TrashCanBtnDic;
}
