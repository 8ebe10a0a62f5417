/*
 * Lists every daily task as an EverydayTask row. While shown, it locks the camera and forwards
 * reward-ad callbacks to EverydayTaskManager, so ads count toward tasks only while this panel is
 * enabled. Each ShowUI destroys the previous rows and builds fresh ones from the task table.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EverydayTaskPanel : BaseView
{
    [SerializeField]
    private GameObject Prefab;
    [SerializeField]
    private Transform Grid;
    [SerializeField]
    private Button BtnClose;

    List<GameObject> GOList = new List<GameObject>();

    private void Awake()
    {
        Prefab.SetActive(false);
        BtnClose.onClick.AddListener(CloseUI);
    }
    private void OnEnable()
    {
        BuildingsManager.Instance.CameraCannotMove = true;
        // The reward ad is preloaded only while task 1 still needs ads.
        if (EverydayTaskManager.Instance.CheckLoadAds())
        {
            AdsManager.Instance.LoadRewardAds(AdsManager.AddTask1RewardID);
        }
        EventManager.AddListener(EventType.OnRewarded, OnRewarded);
    }
    private void OnDisable()
    {
        BuildingsManager.Instance.CameraCannotMove = false;
        EventManager.RemoveListener(EventType.OnRewarded, OnRewarded);
    }

    private void OnRewarded(object obj)
    {
        EverydayTaskManager.Instance.OnRewarded(obj);
    }
    public override void ShowUI(OpenUIMsgType msg, object param, System.Action enterAction)
    {
        base.ShowUI(msg, param, enterAction);
        UpdateUI();
    }

    private void UpdateUI()
    {
        // Without this, each ShowUI would add a second set of rows beside the old ones.
        ResetUI();
        for (int i = 0; i < EverydayTaskManager.Instance.mEverydayTaskDataSerialize.mEverydayTaskDatas.Count; i++)
        {
            GameObject go = GameObject.Instantiate(Prefab, Grid);
            go.GetComponent<EverydayTask>().Init(EverydayTaskManager.Instance.mEverydayTaskDataSerialize.mEverydayTaskDatas[i]);
            go.SetActive(true);
            GOList.Add(go);
        }
    }

    private void ResetUI()
    {
        for (int i = 0; i < GOList.Count; i++)
        {
            GameObject.Destroy(GOList[i]);
        }
        GOList.Clear();
    }
}
