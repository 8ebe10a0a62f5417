/*
 * Settings panel that mutes or restores the two AudioManager sources, opens and closes three info
 * images, quits the application and opens EverydayPanel, with every action playing the button
 * sound first. The camera is locked while the panel is enabled and released when it is disabled,
 * including when its own close button deactivates it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class ShezhiPanel : BaseView
{
    public Image YinYue, YinXiao, JieShao;
    public Image User_image, Privacy_image;
    public Button Btn_YinYue, Btn_YinXiao, Btn_JieShao, Btn_JieShao_X;
    public Button Btn_Exit;
    public Button Btn_X;
    public Button Button_User, Button_User_X, Button_Privacy, Button_Privacy_X;
    public Button Button_Everyday;
    public Sprite Kai, Guan;
    /// <summary>
    /// A true flag means that source is at volume 0 with the Guan sprite shown; each click flips
    /// it.
    /// </summary>
    public bool YinYueIsOn, YinXiaoIsOn;
    // Use this for initialization
    void Start()
    {
        //在此为按钮添加监听  
        Btn_YinYue.onClick.AddListener(YinYueBtnClick);
        Btn_YinXiao.onClick.AddListener(YinXiaoBtnClick);
        Btn_JieShao.onClick.AddListener(JieShaoBtnClick);
        Btn_JieShao_X.onClick.AddListener(JieShao_XBtnClick);
        Btn_X.onClick.AddListener(CloseUI);
        Btn_Exit.onClick.AddListener(Exit);
        Button_User.onClick.AddListener(User);
        Button_User_X.onClick.AddListener(User_X);
        Button_Privacy.onClick.AddListener(Privacy);
        Button_Privacy_X.onClick.AddListener(Privacy_X);
        Button_Everyday.onClick.AddListener(EveryDay_);

    }
    public override void ShowUI(OpenUIMsgType msg, object param, Action enterAction)
    {
        base.ShowUI(msg,param,enterAction);
    }

    private void OnEnable()
    {
        // The lock is tied to enable and disable, so any way of hiding the panel releases the
        // camera.
        BuildingsManager.Instance.CameraCannotMove = true;
    }

    private void OnDisable()
    {
        BuildingsManager.Instance.CameraCannotMove = false;
    }

    public void YinYueBtnClick()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        if (YinYueIsOn)
        {
            YinYueIsOn = false;
            YinYue.sprite = Kai;
            // Turning source 0 back on sets it to 0.5, not to its earlier volume, while source 1
            // is restored to 1.
            AudioManager.Instance.AudioSources[0].volume = 0.5f;
        }
        else
        {
            YinYueIsOn = true;
            YinYue.sprite = Guan;
            AudioManager.Instance.AudioSources[0].volume = 0f;
        }
    }
    public void YinXiaoBtnClick()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        if (YinXiaoIsOn)
        {
            YinXiaoIsOn = false;
            YinXiao.sprite = Kai;
            AudioManager.Instance.AudioSources[1].volume = 1f;
        }
        else
        {
            YinXiaoIsOn = true;
            YinXiao.sprite = Guan;
            AudioManager.Instance.AudioSources[1].volume = 0f;
        }
    }
    public List<AudioSource> AudioSources = new List<AudioSource>();

    public void JieShaoBtnClick()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        JieShao.gameObject.SetActive(true);
    }
    public void JieShao_XBtnClick()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        JieShao.gameObject.SetActive(false);
    }
    /// <summary>
    /// Btn_X calls this method, which hides the panel by deactivating it without calling the base
    /// CloseUI; OnDisable then frees the camera.
    /// </summary>
    void CloseUI()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);

        gameObject.SetActive(false);
    }




    //退出游戏
    public void Exit() 
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);

        Application.Quit();
    }

    public void User()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);

        User_image.gameObject.SetActive(true);
    }

    public void User_X()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);

        User_image.gameObject.SetActive(false);
    }

    public void Privacy()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);

        Privacy_image.gameObject.SetActive(true);
    }

    public void Privacy_X()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);

        Privacy_image.gameObject.SetActive(false);
    }

    public void EveryDay_()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);

        // Opens EverydayPanel without closing this panel.
        UIMgr.Instance.OpenUI(UIType.EverydayPanel, OpenUIMsgType.None, null);
    }
}
