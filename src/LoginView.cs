/*
 * The login screen. It restores the agreement checkbox from PlayerPrefs and starts the game only
 * when that box is ticked. The start button launches a single coroutine that loads the main scene
 * through Addressables and mirrors progress on a slider. The coroutine then opens the talking
 * view, main UI and GameOneView one inside another's callback before initialising the scene
 * manager. A SceneInitComplete broadcast hides the mask, slider and start button. That listener is
 * added in Awake and removed in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using Umeng;

public class LoginView : BaseView
{
    [SerializeField]
    private AgreementExplanation AgreementExplanation;// 协议说明与隐私政策
    [SerializeField]
    private Button BtnAge;
    [SerializeField]
    private Button BtnTime;
    [SerializeField]
    private Button BtnStart;// 开始游戏
    [SerializeField]
    private Slider LoadSlider;// 加载进度条
    [SerializeField]
    private GameObject MaskGO;// 遮罩
    [SerializeField]
    private InputField InputFieldName;// 登录账号文本框
    [SerializeField]
    private InputField InputFieldCode;//登录密码文本框
    [SerializeField]
    private Toggle Toggle_Agreement;//隐私政策和协议说明
    [SerializeField]
    private GameObject IDConfigPanel;
    [SerializeField]
    private Button BtnConfig;
    private bool BLogin;

    private Coroutine beatCoroutine;
    private Coroutine loadSceneCoroutine;

    private void Awake()
    {
        LoadSlider.gameObject.SetActive(false);
        BtnAge.gameObject.SetActive(false);
        BtnTime.gameObject.SetActive(false);
        IDConfigPanel.gameObject.SetActive(false);

        // Stored as 1 or 0. The default of 0 leaves the box unticked on first launch.
        Toggle_Agreement.isOn = PlayerPrefsManager.GetInt("Toggle_Agreement", 0) == 1;
        BtnStart.GetComponent<Button>().enabled = true;
        BtnStart.onClick.AddListener(OnClickBtnStart);
        Toggle_Agreement.onValueChanged.AddListener(OnToggleClick);



        EventManager.AddListener(EventType.SceneInitComplete, SceneInitComplete);
    }

    private void OnDestroy()
    {
        EventManager.RemoveListener(EventType.SceneInitComplete, SceneInitComplete);
    }

    private void SceneInitComplete(object obj)
    {
        MaskGO.SetActive(false);
        LoadSlider.gameObject.SetActive(false);
        BtnStart.gameObject.SetActive(false);
    }
    /// <summary>
    /// Every change of the checkbox is saved, so the next launch shows the same state.
    /// </summary>
    private void OnToggleClick(bool isOn)
    {
        if (isOn)
        {
            PlayerPrefsManager.SetInt("Toggle_Agreement", 1);
        }
        else
        {
            PlayerPrefsManager.SetInt("Toggle_Agreement", 0);
        }
    }

    private void OnClickBtnStart()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        // The agreement check comes first, so an unticked box shows the message even while
        // loading.
        if (!Toggle_Agreement.isOn)
        {
            EventManager.Broadcast(EventType.ShowTextContent, "请先同意用户服务和隐私政策！");
            return;
        }
        // A running load makes further clicks do nothing, preventing a second scene load.
        if (loadSceneCoroutine != null)
        {
            return;
        }
        loadSceneCoroutine = StartCoroutine(LoadSceneAsync());
    }

    private IEnumerator LoadSceneAsync()
    {

        Umeng.Analytics.Event("StartGame");
        // Single mode replaces the currently loaded scenes with the main scene.
        AsyncOperationHandle<SceneInstance> async = Addressables.LoadSceneAsync("Assets/Scenes/Main.unity", LoadSceneMode.Single);
        LoadSlider.gameObject.SetActive(true);
        while (!async.IsDone)
        {
            LoadSlider.value = async.PercentComplete;
            yield return null;
        }
        // The handle is cleared once loading is done, before the UI chain starts.
        loadSceneCoroutine = null;

        // Each OpenUI call opens the next view only from its completion callback, so SceneMgr.Init
        // runs after all three views are open.
        UIMgr.Instance.OpenUI(UIType.UiTalking, OpenUIMsgType.None, null, () => {
            UIMgr.Instance.OpenUI(UIType.MainUI, OpenUIMsgType.None, null, () => {
                UIMgr.Instance.OpenUI(UIType.GameOneView, OpenUIMsgType.None, null, () => {
                    SceneMgr.Instance.Init();
                });
            });
        });
    }
}
