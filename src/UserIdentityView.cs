using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UserIdentityView : BaseView
{
    public NoticePanel noticePanel;
    public GameObject IDConfigPanel;
    public InputField InputFieldName;
    public InputField InputFieldCode;
    public Button BtnConfig;

    public Button BtnAge;
    public Button BtnTime;

    public Button BtnStartGame;

    public Slider LoadSlider;
    public GameObject MaskGO;
    private Coroutine _TextCoroutine;
    private UserIdentityMgr mMgr;
    private Coroutine beatCoroutine;

    public Toggle Toggle_Agreement;

    private void Awake()
    {
        Debug.Log("xieyi");
        BtnStartGame.gameObject.SetActive(false);
        LoadSlider.gameObject.SetActive(false);
        noticePanel.gameObject.SetActive(false);
        BtnAge.gameObject.SetActive(false);
        BtnTime.gameObject.SetActive(false);
        BtnConfig.onClick.AddListener(OnClick);
        BtnAge.onClick.AddListener(OnClickBtnAge);
        BtnTime.onClick.AddListener(OnClickBtnTime);
        BtnStartGame.onClick.AddListener(OnClickBtnStartGame);
        Toggle_Agreement.onValueChanged.AddListener((bool isOn) => { OnToggleClick(Toggle_Agreement, isOn); });
        mMgr = UserIdentityMgr.Instacne;

        if (!PlayerPrefs.HasKey("Agree"))
        {
            PlayerPrefs.SetInt("Agree", 0);
        }


        if (PlayerPrefs.GetInt("Agree") == 0)
        {
            Toggle_Agreement.isOn = false;
        }
        else
        {
            Toggle_Agreement.isOn = true;
        }
    }

    public override void ShowUI(OpenUIMsgType msg, object param, Action enterAction)
    {
        base.ShowUI(msg, param, enterAction);
        UpdateUserIDDataRespone(null);
    }


    private void OnEnable()
    {
        EventManager.AddListener(EventType.UpdateUserIDDataRespone, UpdateUserIDDataRespone);
        EventManager.AddListener(EventType.OpenNoticePanel, PlayTimeNotice);
        EventManager.AddListener(EventType.Logout, Logout);
    }

    public void OnToggleClick(Toggle Toggle_Agreement, bool isOn)
    {
        if (Toggle_Agreement.isOn)
        {
            Debug.Log("ISon" + Toggle_Agreement.isOn.ToString());
            BtnStartGame.GetComponent<Button>().enabled = true;
            PlayerPrefs.SetInt("Agree", 1);
        }
        else
        {
            PlayerPrefs.SetInt("Agree", 0);
            BtnStartGame.GetComponent<Button>().enabled = false;
        }
    }
    private void Logout(object obj)
    {
        MaskGO.SetActive(true);
        BtnStartGame.gameObject.SetActive(false);
    }

    private void PlayTimeNotice(object obj)
    {
        noticePanel.ShowUI(obj);
    }

    private void UpdateUserIDDataRespone(object obj)
    {
        if (mMgr.CheckHasAuthentication())
        {
            IDConfigPanel.SetActive(false);
            BtnStartGame.gameObject.SetActive(true);
            CheckAge();
        }
        else
        {
            IDConfigPanel.SetActive(true);
        }
    }

    private void CheckAge()
    {
        if (mMgr.Age >= 18)
        {
        }
        else
        {
            if (mMgr.CheckTimeSlot())
            {
                return;
            }

            CheckBeat();
        }
    }

    private void OnDisable()
    {
        EventManager.RemoveListener(EventType.UpdateUserIDDataRespone, UpdateUserIDDataRespone);
        EventManager.RemoveListener(EventType.OpenNoticePanel, PlayTimeNotice);
        EventManager.RemoveListener(EventType.Logout, Logout);
    }

    private void OnClickBtnStartGame()
    {
        if (LoadSlider.gameObject.activeSelf) return;
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        StartCoroutine(LoadSceneAsync());
    }

    IEnumerator LoadSceneAsync()
    {
        AsyncOperation async = SceneManager.LoadSceneAsync("Scenes/Main");
        LoadSlider.gameObject.SetActive(true);
        while (!async.isDone)
        {
            LoadSlider.value = async.progress;
            yield return null;
        }

        UIMgr.Instance.OpenUI(UIType.UiTalking);
        UIMgr.Instance.OpenUI(UIType.MainUI);
        MaskGO.SetActive(false);
        LoadSlider.gameObject.SetActive(false);
        BtnStartGame.gameObject.SetActive(false);
        SceneMgr.Instance.Init();
    }

    private void CheckBeat()
    {
        if (mMgr.CheckOverTime())
        {
            EventManager.Broadcast(EventType.Logout);
        }
        else
        {
            if (beatCoroutine != null)
            {
                StopCoroutine(beatCoroutine);
            }

            beatCoroutine = StartCoroutine(mMgr.Beat());
        }
    }


    private void OnClickBtnTime()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        EventManager.Broadcast(EventType.ShowTextContent, "当前的游戏时间：" + mMgr.OnlineTime);
    }

    private void OnClickBtnAge()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        EventManager.Broadcast(EventType.ShowTextContent, "当前的年龄：" + mMgr.Age);
    }
  

    public void OnClick()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        
#if UNITY_EDITOR
        if (InputFieldName.text == "成年")
        {
            UserIDDataRespone data = new UserIDDataRespone();
            data.result = new UserIDData();
            data.result.isok = true;
            data.result.IdCardInfor = new IdCardInfor();
            data.result.IdCardInfor.birthday = "1965-3-10";
            string json = JsonUtility.ToJson(data);
            mMgr.GetResponse(json);
            return;
        }
        else if (InputFieldName.text == "未成年")
        {
            UserIDDataRespone data = new UserIDDataRespone();
            data.result = new UserIDData();
            data.result.isok = true;
            data.result.IdCardInfor = new IdCardInfor();
            data.result.IdCardInfor.birthday = "2018-3-10";

            string json = JsonUtility.ToJson(data);
            mMgr.GetResponse(json);
            return;
        }
        else if (InputFieldName.text == "错误身份证")
        {
            UserIDDataRespone data = new UserIDDataRespone();
            data.result = new UserIDData();
            data.result.isok = false;

            string json = JsonUtility.ToJson(data);
            mMgr.GetResponse(json);
            return;
        }
#endif

        //检测身份证位数是否合法 不合法就提示
        if (!mMgr.CheckIDCard(InputFieldCode.text))
        {
            EventManager.Broadcast(EventType.ShowTextContent, "请输入正确格式的身份证号码");
            return;
        }
        

        //身份验证
        mMgr.SendIDCard(InputFieldName.text, InputFieldCode.text);
        Debug.Log("实名认证的确定");
    }
}
