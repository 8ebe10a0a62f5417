/*
 * Drives one row of the daily task panel. Init binds a table entry and the shared TaskStateData
 * from EverydayTaskManager, builds one reward icon per ItemIDs entry, and sets the condition text
 * and button from the task state. The button does one of three things: it plays the task reward ad
 * (GOTO), grants the rewards as flying MoveItems and marks the task complete (Receive), or does
 * nothing (Complete). While enabled, the row listens for ADsLookCount, so a count change made by
 * the manager shows at once.
 */
using PriroNex;
using UnityEngine;
using UnityEngine.UI;

public class EverydayTask : MonoBehaviour
{
    [SerializeField]
    private GameObject PrefabItem;
    [SerializeField]
    private Transform Grid;
    [SerializeField]
    private Button Btn;

    [SerializeField]
    private Text TextCondition;

    [SerializeField]
    private GameObject PrefabMoveItem;

    /// <summary>
    /// Table entry for this row. ItemIDs and ItemNums are parallel lists, with one reward per
    /// index.
    /// </summary>
    EverydayTaskData mEverydayTaskData;
    /// <summary>
    /// This is the same instance the manager caches per task id, so state changes made by
    /// EverydayTaskManager.UpdateAllTaskState are seen here without reloading.
    /// </summary>
    TaskStateData mTaskStateData;

    private void Awake()
    {
        PrefabItem.SetActive(false);
        Btn.onClick.AddListener(OnClickBtn);
    }
    private void OnEnable()
    {
        EventManager.AddListener(EventType.ADsLookCount, ADsLookCount);
    }
    private void OnDisable()
    {
        EventManager.RemoveListener(EventType.ADsLookCount, ADsLookCount);
    }

    /// <summary>
    /// The manager updates task states before it broadcasts ADsLookCount, so this refresh already
    /// sees a task that just moved to Receive. Only ad-count tasks (TaskType 0) depend on the
    /// count.
    /// </summary>
    private void ADsLookCount(object obj)
    {
        if(obj is int num)
        {
            if (mEverydayTaskData.TaskType == 0)
            {
                UpdateConditionAndBtn();
            }
        }
    }
    private void OnClickBtn()
    {
        switch(mTaskStateData.mState)
        {
            case TaskState.GOTO:
                Debug.Log("AddTask1RewardID");
                Umeng.Analytics.Event("PlayRewardAds", "AddTask1RewardID");
                // The watched-ad count is raised by EverydayTaskManager.OnRewarded when the reward
                // callback for this id arrives, not here.
                AdsManager.Instance.PlayRewardAds(AdsManager.AddTask1RewardID);
                break;
            case TaskState.Receive:
                // The state becomes Complete before any reward animation starts, so a second click
                // sees Complete and grants nothing.
                mTaskStateData.mState = TaskState.Complete;
                for (int i = 0; i < mEverydayTaskData.ItemIDs.Count; i++)
                {
                    GarbageType type = (GarbageType)mEverydayTaskData.ItemIDs[i];

                    GameObject moveGO = GameObject.Instantiate(PrefabMoveItem, this.transform);
                    moveGO.transform.localPosition = Vector3.zero;
                    MoveItem moveItem = moveGO.GetComponent<MoveItem>();

                    switch (type)
                    {
                        case GarbageType.Recyclable:
                        case GarbageType.Toxic:
                        case GarbageType.Kitchen:
                        case GarbageType.other:
                            // Copied into a local declared inside the loop body, so the closure
                            // below keeps this item's amount instead of reading ItemNums through
                            // the shared loop index.
                            int num = mEverydayTaskData.ItemNums[i];
                            // The garbage is added only when the MoveItem invokes EndAction, after
                            // the MoveToWareHouse broadcast sends it on its way.
                            moveItem.EndAction+= () => {
                                GarbageDataBase garbageData = new GarbageDataBase();
                                // Only the slot for this type is filled. For example, a reward of
                                // 5 of one type gives a GarbageDataBase holding 5 at that index.
                                garbageData.GarbageList[(int)type] = num;
                                GameManager.Instance.AddGarbageData(garbageData);
                            };
                            moveItem.InitByGarbageType(type, mEverydayTaskData.ItemNums[i]);
                            EventManager.Broadcast(EventType.MoveToWareHouse, moveItem);        
                            break;
                        case GarbageType.Money:
                            // The money reward is the table amount plus a level-based bonus. For
                            // example, ItemNums 100 plus GetCurMoney 300 gives 400, used for both
                            // the label and AddMoney.
                            int money = mEverydayTaskData.ItemNums[i]+ EverydayTaskManager.Instance.GetCurMoney();
                            moveItem.EndAction += () => {
                                GameManager.Instance.AddMoney(money);
                            };
                            moveItem.InitByGarbageType(type, mEverydayTaskData.ItemNums[i]+ EverydayTaskManager.Instance.GetCurMoney());
                            EventManager.Broadcast(EventType.MoveToMoney, moveItem);
                            break;
                        default:
                            break;
                    }
                }
                

                // Persists the Complete state under today's key, then redraws the button as
                // disabled.
                EverydayTaskManager.Instance.SaveTaskData(mTaskStateData);
                UpdateConditionAndBtn();
                break;
            case TaskState.Complete:
                
                break;
            default:
                Debug.LogError("cuowuzhuangtai");
                break;
        }
    }

    public void Init(EverydayTaskData mEverydayTaskData)
    {
        this.mEverydayTaskData = mEverydayTaskData;
        this.mTaskStateData = EverydayTaskManager.Instance.GetTaskData(this.mEverydayTaskData.Id);
        UpdateUI();
    }

    private void UpdateUI()
    {
        // ItemIDs and ItemNums must have the same length. On a mismatch the row shows no rewards,
        // and its button and condition text keep their prefab values.
        if(mEverydayTaskData.ItemNums.Count!= mEverydayTaskData.ItemIDs.Count)
        {
            Debug.LogError("错误的数据 请查看每日任务表ID：" + this.mEverydayTaskData.Id);
            return;
        }

        for (int i = 0; i < mEverydayTaskData.ItemIDs.Count; i++)
        {
            GameObject item = GameObject.Instantiate(PrefabItem, Grid);
            item.GetComponent<EverydayItem>().Init(mEverydayTaskData.ItemIDs[i], mEverydayTaskData.ItemNums[i]);
            item.SetActive(true);
        }

        UpdateConditionAndBtn();
    }

    /// <summary>
    /// Progress shows as current/Condition. In GOTO it uses the live count, for example 2/3. In
    /// Receive it shows the condition as met, for example 3/3, whatever the count.
    /// </summary>
    private void UpdateConditionAndBtn()
    {
        int curCount = 0;
        switch (this.mTaskStateData.mState)
        {
            case TaskState.GOTO:

                // LookCount is the shared daily count of reward ads, the same for every ad-count
                // task.
                curCount = EverydayTaskManager.Instance.LookCount;

                TextCondition.color = Color.red;
                TextCondition.text = curCount.ToString() + "/" + mEverydayTaskData.Condition.ToString();

                Btn.GetComponent<Image>().color = Color.blue;
                Btn.GetComponentInChildren<Text>().text = "前往";
                Btn.interactable = true;
                break;
            case TaskState.Receive:
                curCount = mEverydayTaskData.Condition;
                TextCondition.color = Color.green;
                TextCondition.text = curCount.ToString() + "/" + mEverydayTaskData.Condition.ToString();

                Btn.GetComponent<Image>().color = Color.green;
                Btn.interactable = true;
                Btn.GetComponentInChildren<Text>().text = "领取";
                break;
            case TaskState.Complete:
                Btn.GetComponent<Image>().color = Color.gray;
                Btn.interactable = false;
                Btn.GetComponentInChildren<Text>().text = "已完成";
                TextCondition.text = "";
                break;
            default:
                TextCondition.text = "";
                break;
        }
    }
}
