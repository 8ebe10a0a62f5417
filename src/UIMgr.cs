/*
 * Opens and closes views by UIType, using per-type rows from UiDatas whose UILevel picks both the
 * opening rule and the parent layer. A view is loaded through ResourceMgr once, cached in UIDic,
 * and later reopened by moving it to the front and calling its ShowUI. CurUI tracks the view that
 * CloseCurUI and camera zoom events close. The manager also owns a loading overlay, an input mask,
 * a timed text hint and the notice panel, the last two driven by EventManager broadcasts. Init
 * must run after the UI data table is loaded, since OpenUI indexes UiDatas.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PriroNex;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;


/// <summary>
/// UI管理类
/// </summary>
public class UIMgr : MonoBehaviour
{
    public Camera UICamera;
    public Dictionary<UIType, BaseView> UIDic = new Dictionary<UIType, BaseView>();
    public List<Transform> UiLevelTransforms = new List<Transform>();
    [HideInInspector]
    public BaseView CurUI;
    public static UIMgr Instance;
    public Dictionary<int, UIData> UiDatas;
    public Text TextContent;
    public GameObject LoadingGO;
    public GameObject MaskGO;
    [SerializeField]
    private NoticePanel mNoticePanel;
    [SerializeField]
    private GameObject BG;
    public Text TextLoading;

    [HideInInspector]
    public RectTransform RectTransform;

    private Coroutine _TextCoroutine;

    private const string UIPath = "Prefabs/UI/";

    private void Awake()
    {
        // Instance is set before anything else so other scripts can reach the manager; the three
        // listeners added here are removed again in OnDestroy.
        Instance = this;
        RectTransform = GetComponent<RectTransform>();
        CloseLoading();
        CloseMask();
        mNoticePanel.gameObject.SetActive(false);
        EventManager.AddListener(EventType.ShowTextContent, ShowTextContent);
        EventManager.AddListener(EventType.OpenNoticePanel, OpenNoticePanel);
        EventManager.AddListener(EventType.CameraYAxisTypeChange, CameraYAxisTypeChange);
    }

    public void Init()
    {
        // OpenUI indexes this table by the enum value, so a UIType without a row throws
        // KeyNotFoundException.
        UiDatas = ExcelDataManager.Instance.mUIDataSerialize.DicUIDatas;
        
        OpenUI(UIType.LoginView, OpenUIMsgType.None, null, () =>
        {
             // BG stays visible until the login view reports it has entered, so it covers the
             // screen while the prefab loads.
             BG.SetActive(false);
        });

    }

    private void OnDestroy()
    {
        EventManager.RemoveListener(EventType.ShowTextContent, ShowTextContent);
        EventManager.RemoveListener(EventType.OpenNoticePanel, OpenNoticePanel);
        EventManager.RemoveListener(EventType.CameraYAxisTypeChange, CameraYAxisTypeChange);
    }

    private void CameraYAxisTypeChange(object obj)
    {
        if (obj is YAxisType axisType)
        {
            switch (axisType)
            {
                case YAxisType.Middle:
                    break;
                case YAxisType.Far:
                    break;
                case YAxisType.Near:
                    // Zooming to the near view closes the building or road panel if it is the
                    // current view; Middle and Far change nothing, and an undefined value throws.
                    if (CurUI != null)
                    {
                        if (CurUI.mUiType == UIType.BuildingPanel || CurUI.mUiType == UIType.RoadPanel)
                        {
                            CloseCurUI();
                        }
                    }

                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    private void OpenNoticePanel(object obj)
    {
        mNoticePanel.ShowUI(obj);
    }


    #region 公共方法

    /// <summary>
    /// 打开UI界面
    /// </summary>
    /// <param name="uiType">UI类型</param>
    /// <param name="msg">打开和关闭需要传输数据的枚举枚举</param>
    /// <param name="param">传输的参数</param>
    /// <param name="enterAction">结束后的回调</param>
    public void OpenUI(UIType uiType, OpenUIMsgType msg = OpenUIMsgType.None, object param = null, Action enterAction = null)
    {
        //获取界面数据
        curUIData = UiDatas[(int)uiType];
        // Level 1 closes the current view first; level 2 also closes it and makes the new view
        // current; level 3 opens on top without closing anything. Any other level opens nothing.
        switch (curUIData.UILevel)
        {
            case 1:
                OpenLevelOneUI(uiType, msg, param, enterAction);
                break;
            case 2:
                OpenLevelTwoUI(uiType, msg, param, enterAction);
                break;
            case 3:
                OpenLevelThreeUI(uiType, msg, param, enterAction);
                break;
        }
    }

    /// <summary>
    /// 关闭当前正在打开的UI
    /// </summary>
    public void CloseCurUI()
    {
        // MainUI is never closed this way, so level 1 and level 2 opens leave it underneath.
        if (CurUI == null || CurUI.mUiType == UIType.MainUI)
        {
            return;
        }
        CloseUI(CurUI.mUiType);
    }

    /// <summary>
    /// 主动关闭指定UI
    /// </summary>
    /// <param name="type">UIType</param>
    public void CloseUI(UIType type)
    {
        // Views that were never created or are already hidden are skipped, so repeated calls do
        // nothing.
        if (UIDic.ContainsKey(type) && UIDic[type].isActiveAndEnabled)
        {
            UIDic[type].CloseUI();
        }
    }

    public void ShowLoading(string content="")
    {
        LoadingGO.SetActive(true);
        TextLoading.text = content;
    }

    public void CloseLoading()
    {
        LoadingGO.SetActive(false);
    }

    public void ShowMask()
    {
        MaskGO.SetActive(true);
    }

    public void CloseMask()
    {
        MaskGO.SetActive(false);
    }


    /// <summary>
    /// Set by OpenUI; CreateUI reads its UILevel when the load callback runs to choose the parent
    /// layer.
    /// </summary>
    private UIData curUIData;

    private void OpenLevelThreeUI(UIType uiType, OpenUIMsgType msg = OpenUIMsgType.None, object param = null, Action enterAction = null)
    {
        OpenUIBase(uiType, msg, param, enterAction);
    }

    private void OpenLevelOneUI(UIType uiType, OpenUIMsgType msg = OpenUIMsgType.None, object param = null, Action enterAction = null)
    {
        CloseCurUI();
        OpenUIBase(uiType, msg, param, enterAction);
    }

    private void OpenLevelTwoUI(UIType uiType, OpenUIMsgType msg = OpenUIMsgType.None, object param = null, Action enterAction = null)
    {
        CloseCurUI();
        // Appended after the caller's callback, so that runs first and CurUI switches to the new
        // view only once it has entered; until then CurUI keeps its old value.
        enterAction += () =>
        {
            CurUI = UIDic[uiType];
        };
        OpenUIBase(uiType, msg, param, enterAction);
    }
    #region 私有方法

    private void OpenUIBase(UIType uiType, OpenUIMsgType msg, object param, Action enterAction)
    {
        if (UIDic.ContainsKey(uiType) == false)
        {
            CreateUI(uiType, msg, param, enterAction);
        }
        else
        {
            // Becoming the last sibling draws a reused view above the others in its layer.
            UIDic[uiType].GetComponent<RectTransform>().SetAsLastSibling();
            UIDic[uiType].ShowUI(msg, param, enterAction);
        }
    }

    private void CreateUI(UIType uiType, OpenUIMsgType msg, object param, Action enterAction)
    {
        // The prefab name is the enum name, e.g. UIType.LoginView loads "Prefabs/UI/LoginView".
        string path = UIPath + uiType.ToString();
        ResourceMgr.Instance.Load<Object>(path, (o) =>
        {
            var go = Instantiate(o) as GameObject;
            // UILevel is 1-based while the list is 0-based: level 2 parents the view to
            // UiLevelTransforms[1].
            go.transform.parent = UiLevelTransforms[curUIData.UILevel - 1];
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            // Zero offsets put the view's edges on its anchors, so it fills the layer when the
            // prefab uses stretch anchors.
            go.transform.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            go.transform.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            UIDic.Add(uiType, go.GetComponent<BaseView>());
            UIDic[uiType].GetComponent<RectTransform>().SetAsLastSibling();
            UIDic[uiType].ShowUI(msg, param, enterAction);
        });
    }

    #endregion

    #endregion

    #region 显示文本提示

    private void ShowTextContent(object obj)
    {
        if (obj is string content)
        {
            ShowTextContent(content);
        }
    }

    private void ShowTextContent(string str, float time = 3)
    {
        // Stopping the previous coroutine lets a new hint replace the old one and keep its full
        // time, instead of being hidden early by the old timer.
        if (_TextCoroutine != null)
        {
            StopCoroutine(_TextCoroutine);
        }

        _TextCoroutine = StartCoroutine(ShowTexetContentIE(str, time));
    }

    IEnumerator ShowTexetContentIE(string str, float time)
    {
        TextContent.gameObject.SetActive(true);
        TextContent.text = str;
        yield return new WaitForSeconds(time);
        TextContent.gameObject.SetActive(false);
    }
    #endregion
}
