/*
 * Guide dialog panel driven by events. A Guide broadcast with a step number resets the panel,
 * opens the introduction or role choice or schedules the chest for certain steps, and shows the
 * current guide text in one of three speech bubbles. UpdateHandPos broadcasts place the highlight,
 * then the pointing hand, after short delays; ResetUI hides both and stops that coroutine.
 * Clicking a bubble, the mask, a role button or the introduction button finishes the current step
 * through GuideManager. On the chest step, a click waits for a BaoXiangAnimation point, flies the
 * chest there, adds starting money and shows the next guide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TalkPanel : BaseView
{
    public Guide mGuide;
    public HandAnim HandAnim;

    public Image ImageBaoXiang;

    public List<TalkingPeople> TalkingPeoples = new List<TalkingPeople>();

    [SerializeField] private Button BtnMask;
    [SerializeField] private GameObject Introduction;
    [SerializeField] private GameObject Mask;
    [SerializeField] private GameObject ChooseRole;
    [SerializeField] private Button BtnMan;
    [SerializeField] private Button BtnWoman;
    [SerializeField] private Button BtnIntroduction;

    /// <summary>
    /// Steps that ShowTalkPanel handles specially; other steps only show their text.
    /// </summary>
    public const int GuideStep_Introduce = 1;
    public const int GuideStep_Role = 2;
    public const int GuideStep_Money = 16;
    
    /// <summary>
    /// Latest hand coroutine, kept so ResetUI can stop it.
    /// </summary>
    private Coroutine handCoroutine;

    private void Awake()
    {
        ResetUI();
        ChooseRole.SetActive(false);
        ImageBaoXiang.gameObject.SetActive(false);
        Mask.gameObject.SetActive(false);
        Introduction.gameObject.SetActive(false);
        // Added in Awake and removed in OnDestroy, so these listeners stay active while the panel
        // is disabled.
        EventManager.AddListener(EventType.UpdateHandPos, UpdateHandPos);
        EventManager.AddListener(EventType.Guide, Guide);
        EventManager.AddListener(EventType.AddGuideStep, AddGuideStep);
        EventManager.AddListener(EventType.ResetTalkPanel, ResetTalkPanel);
        ImageBaoXiang.GetComponent<Button>().onClick.AddListener(OnClickBtnBaoXiang);
        foreach (var t in TalkingPeoples)
        {
            // Every bubble sends its clicks to OnClickBtnTalkBg.
            t._OnclikAction = OnClickBtnTalkBg;
            t.SetDisable();
        }

        BtnMask.onClick.AddListener(OnClickBtnTalkBg);
        BtnMan.onClick.AddListener(OnClickBtnMan);
        BtnWoman.onClick.AddListener(OnClickBtnWoman);
        BtnIntroduction.onClick.AddListener(OnClickBtnIntroduction);
    }
    private void OnClickBtnIntroduction()
    {
        Introduction.gameObject.SetActive(false);
        GuideManager.Instance.FinishCurStepAndShowGuide();
    }

    private void ResetTalkPanel(object obj)
    {
        ResetUI();
    }

    private void AddGuideStep(object obj)
    {
        ResetUI();
    }

    private void OnClickBtnWoman()
    {
        GameManager.Instance.MData.isMan = false;
        ChooseRole.SetActive(false);
        GameManager.Instance.SaveData();
        GuideManager.Instance.FinishCurStepAndShowGuide();
    }

    private void OnClickBtnMan()
    {
        // Saved before the step finishes; this choice decides which speech bubble later type 1
        // texts use.
        GameManager.Instance.MData.isMan = true;
        ChooseRole.SetActive(false);
        GameManager.Instance.SaveData();
        GuideManager.Instance.FinishCurStepAndShowGuide();
    }

    private void OnDestroy()
    {
        EventManager.RemoveListener(EventType.UpdateHandPos, UpdateHandPos);
        EventManager.RemoveListener(EventType.Guide, Guide);
        EventManager.RemoveListener(EventType.AddGuideStep, AddGuideStep);
        EventManager.RemoveListener(EventType.ResetTalkPanel, ResetTalkPanel);
    }

    public override void ShowUI(OpenUIMsgType msg, object param, Action enterAction)
    {
        base.ShowUI(msg, param, enterAction);
        // As first sibling it draws behind later UI siblings.
        transform.SetAsFirstSibling();
    }

    private void Guide(object obj)
    {
        if (obj is int step)
        {
            ShowTalkPanel(step);
        }
    }

    private void ShowTalkPanel(int step)
    {
        ResetUI();
        switch (step)
        {
            case GuideStep_Introduce:
                Introduction.SetActive(true);
                break;
            case GuideStep_Role:
                ChooseRole.SetActive(true);
                break;
            case GuideStep_Money:
                // Shows the chest after 2 s; Invoke finds UpdateHandPosToBaoXiang by name, so
                // renaming it stops this from working.
                Invoke("UpdateHandPosToBaoXiang", 2f);
                break;
        }

        var guideData = GuideManager.Instance.CurGuideData;
        // A step without text shows neither a bubble nor the mask.
        if (guideData != null && !string.IsNullOrEmpty(guideData.Describe))
        {
            if (guideData.DescribeCanOnClick)
            {
                // Shown only when the text may be clicked away; OnClickBtnTalkBg hides it again.
                Mask.SetActive(true);
            }

            // Type 1 speaks as the chosen role: bubble 1 for man, 2 for woman; other types use
            // bubble 0. TalkingPeoples needs three entries.
            if (guideData.DescribeType == 1)
            {
                if (GameManager.Instance.MData.isMan)
                {
                    TalkingPeoples[1].SetShow(guideData.Describe);
                }
                else
                {
                    TalkingPeoples[2].SetShow(guideData.Describe);
                }
            }
            else
            {
                TalkingPeoples[0].SetShow(guideData.Describe);
            }
        }
    }

    public void UpdateHandPos(UpdateTargetPosData data)
    {
        handCoroutine = StartCoroutine(UpdateHandPosIE(data));
    }

    private IEnumerator UpdateHandPosIE(UpdateTargetPosData data)
    {
        // Set before the delays: the highlight appears 0.1 s after the call and the hand at 1.1 s.
        BuildingsManager.Instance.isGuide = true;
        yield return new WaitForSeconds(0.1f);
        mGuide.Init(data);
        yield return new WaitForSeconds(1f);
        HandAnim.Init(data);
        HandAnim.gameObject.SetActive(true);
    }

    private void ResetUI()
    {
        foreach (var t in TalkingPeoples)
        {
            t.SetDisable();
        }

        if (handCoroutine != null)
        {
            // Stops a pending hand placement so a reset panel does not show it later.
            StopCoroutine(handCoroutine);
        }

        BuildingsManager.Instance.isGuide = false;

        HandAnim.gameObject.SetActive(false);
        mGuide.gameObject.SetActive(false);
    }

    public void OnClickBtnTalkBg()
    {
        // Only steps that GuideManager allows to advance by a background click react.
        if (GuideManager.Instance.CheckAddStepOnClickTalkBG())
        {
            Mask.SetActive(false);
            GuideManager.Instance.FinishCurStepAndShowGuide();
        }
    }

    private void UpdateHandPos(object obj)
    {
        UpdateTargetPosData data;
        // Payloads of any other type are ignored.
        if ((data = obj as UpdateTargetPosData) != null)
        {
            UpdateHandPos(data);
        }
    }

    private void UpdateHandPosToBaoXiang()
    {
        CameraController.Instance.StopTargetPos();
        UIMgr.Instance.CloseCurUI();
        ImageBaoXiang.gameObject.SetActive(true);
        GuideManager.Instance.ShowHand(ImageBaoXiang.GetComponent<RectTransform>());
    }

    public void OnClickBtnBaoXiang()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        // The step is finished on click, but the next guide shows only after the chest has flown.
        GuideManager.Instance.FinishCurStep(GuideStep_Money);
        // Subscribed on each click and removed on the first BaoXiangAnimation broadcast;
        // subscribing before the broadcast catches a reply sent during it.
        EventManager.AddListener(EventType.BaoXiangAnimation, BaoXiangAnimation);
        EventManager.Broadcast(EventType.OnClickBaoXiang, null);
        
    }

    private void BaoXiangAnimation(object obj)
    {
        EventManager.RemoveListener(EventType.BaoXiangAnimation, BaoXiangAnimation);
        // A payload that is not a Vector3 still removes the listener, and nothing plays.
        if (obj is Vector3 tranQianBaoPoint)
        {
            ImageBaoXiang.transform.DOScale(Vector3.zero, 2);
            // Scale and move both take 2 s; money and the next guide follow when the move
            // completes.
            ImageBaoXiang.transform.DOMove(tranQianBaoPoint, 2).OnComplete((() =>
            {
                GameManager.Instance.AddMoney(Util.GetConstNumber("InitMoney"));
                GuideManager.Instance.ShowNextGuide(GuideStep_Money);
            }));
        }
    }
}
