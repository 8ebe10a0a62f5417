/*
 * Tracks the tutorial step, saved in PlayerPrefs under CurrentGuideStep, and tells the UI through
 * EventManager when to show each step. The step is read once in the constructor, and InitData must
 * run after the guide table loads to set CurGuideData. A step shows once: ShowGuide moves it from
 * UnPlaying to Playing. It can show again only after SetGuideUpPlaying resets it or FinishCurStep
 * moves on. When the step passes the last table row, CurGuideData becomes null and the tutorial is
 * over.
 */
using PriroNex;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 引导管理器
/// </summary>
public class GuideManager
{
    public PriroNex.GuideData CurGuideData;

    public GuideState CurGuideState = GuideState.UnPlaying;

    public bool IsGuide { get; set; }

    private static GuideManager instance;
    public static GuideManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GuideManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// 引导列表
    /// </summary>
    List<PriroNex.GuideData> guideDatas = new List<PriroNex.GuideData>();

    /// <summary>
    /// 引导列表插入表
    /// </summary>
    Dictionary<int, PriroNex.GuideData> guideDatasDic;
    /// <summary>
    /// 当前引导步骤
    /// </summary>
    public int CurrentGuideStep = 1;
    /// <summary>
    /// Defaults to step 1 on a first run; ExcelDataManager calls InitData later, once the tables
    /// exist.
    /// </summary>
    private GuideManager()
    {
        CurrentGuideStep = PlayerPrefsManager.GetInt(PlayerPrefsManager.CurrentGuideStep, 1);
        Debug.Log("CurrentGuideStep:" + CurrentGuideStep);
    }


    public void InitData()
    {
        guideDatas = ExcelDataManager.Instance.mGuideDataSerialize.mGuideDatas;
        guideDatasDic=ExcelDataManager.Instance.mGuideDataSerialize.DicGuideDatas;
        // Steps are numbered from 1. A step above the row count means the tutorial is done, and
        // CurGuideData stays null. The dictionary must hold every step up to the count, or the
        // lookup throws.
        if (CurrentGuideStep <= guideDatas.Count)
        {
            CurGuideData = guideDatasDic[CurrentGuideStep];
            CurGuideState = GuideState.UnPlaying;
        }
    }

    /// <summary>
    /// 完成当前步数引导
    /// </summary>
    /// <param name="step"></param>
    /// <returns></returns>
    public bool FinishCurStep(int step)
    {
        bool state = false;
        // Only the current step can be finished; a stale or repeated call returns false and
        // changes nothing.
        if (CurrentGuideStep == step)
        {
            // Step 18 jumps straight to 21, so steps 19 and 20 are never reached through this
            // method.
            if (CurrentGuideStep == 18)
            {
                CurrentGuideStep += 3;
            }
            else
            {
                CurrentGuideStep++;
            }
            state = true;
            // Saved at once, so the tutorial resumes at this step after a restart.
            PlayerPrefsManager.SetInt(PlayerPrefsManager.CurrentGuideStep, CurrentGuideStep);
            Umeng.Analytics.Event("GuideStep", CurrentGuideStep.ToString());
            Debug.Log("OnClickBtnTalkBg:GuideManager.Instance.CurrentGuideStep:" + CurrentGuideStep);
            if (CurrentGuideStep <= guideDatas.Count)
            {
                CurGuideData = guideDatasDic[CurrentGuideStep];
                CurGuideState = GuideState.UnPlaying;
            }
            else
            {
                CurGuideData = null;
            }
            EventManager.Broadcast(EventType.AddGuideStep, CurrentGuideStep);
        }
        return state;
    }

    /// <summary>
    /// 设置当前引导播放状
    /// </summary>
    /// <returns></returns>
    public void SetGuideUpPlaying(int step)
    {
        // Allows the current step to be shown again by ShowGuide; any other step number is
        // ignored.
        if (step == CurrentGuideStep)
        {
            if(CurGuideState == GuideState.Playing)
            {
                CurGuideState= GuideState.UnPlaying;
            }
        }
    }

    /// <summary>
    /// 查看是否该播放当前引导
    /// </summary>
    /// <param name="step"></param>
    /// <returns></returns>
    public bool CheckShowGuide(int step)
    {
        bool state = false;
        // Same test as ShowGuide, but it leaves CurGuideState unchanged.
        if (step == CurrentGuideStep && CurGuideState ==  GuideState.UnPlaying)
        {
            state = true;
        }
        return state;
    }

    /// <summary>
    /// 尝试引导新手
    /// </summary>
    /// <param name="step"></param>
    /// <returns></returns>
    public bool ShowGuide(int step)
    {
        bool state = false;
        if (step == CurrentGuideStep && CurGuideState == GuideState.UnPlaying)
        {
            CurGuideState = GuideState.Playing;
            ShowGuide();
            state = true;
        }
        return state;
    }

    /// <summary>
    /// 当上一步骤完成时，显示当前引导
    /// </summary>
    /// <param name="lastStep"></param>
    public void ShowNextGuide(int lastStep)
    {
        // Shows without touching CurGuideState. After the jump from 18 to 21, lastStep 18 gives
        // 19, not 21, so nothing is shown.
        if (lastStep + 1 == CurrentGuideStep)
        {
            ShowGuide();
        }
    }

    /// <summary>
    /// 完成当前步骤并显示引导
    /// </summary>
    public void FinishCurStepAndShowGuide()
    {
        // Broadcasts the Guide event for the new step even when the tutorial has just ended.
        FinishCurStep();
        ShowGuide();
    }

    /// <summary>
    /// 显示当前引导
    /// </summary>
    void ShowGuide()
    {
        EventManager.Broadcast(EventType.Guide, CurrentGuideStep);
    }

    /// <summary>
    /// 主界面引导
    /// </summary>
    public void MainUIGuide()
    {
        // UIType 1 marks steps that belong to the main interface.
        if(CurGuideData!=null && CurGuideData.UIType == 1)
        {
            ShowGuide(CurrentGuideStep);
        }
    }
    /// <summary>
    /// 检查当前步骤是否小于这个步骤
    /// </summary>
    /// <param name="step"></param>
    /// <returns></returns>
    public bool CheckGuidStep(int step)
    {
        // True when step is ahead of the current one; for example, step 5 while at step 3.
        return step > CurrentGuideStep;
    }

    /// <summary>
    /// 检查等于这个步骤
    /// </summary>
    /// <param name="step"></param>
    /// <returns></returns>
    public bool EqualCurStep(int step)
    {
        return step == CurrentGuideStep;
    }

    public void FinishCurStep()
    {

        FinishCurStep(CurrentGuideStep);
    }

    /// <summary>
    /// UI显示手
    /// </summary>
    /// <param name="rectTransform"></param>
    public void ShowHand(RectTransform rectTransform)
    {
        // CurGuideData must be set, so both ShowHand overloads work only while a step is active;
        // its HandAnimType number is cast to the HandAnimType enum.
        EventManager.Broadcast(EventType.UpdateHandPos, new UpdateTargetPosData(rectTransform, (HandAnimType)CurGuideData.HandAnimType));
    }

    /// <summary>
    /// 普通物体显示手
    /// </summary>
    /// <param name="transform"></param>
    public void ShowHand(Transform transform, int scale = 1)
    {
        EventManager.Broadcast(EventType.UpdateHandPos, new UpdateTargetPosData(transform, (HandAnimType)CurGuideData.HandAnimType, scale));
    }

    public bool CheckAddStepOnClickTalkBG()
    {
        // Also needs an active step; tells whether tapping the talk background may finish it.
        return CurGuideData.DescribeCanOnClick;
    }
}
