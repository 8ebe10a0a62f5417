/*
 * Runs a weekly sign-in panel whose state lives entirely in PlayerPrefs. ShowUI compares the
 * stored Monday with this week's Monday to clear the per-day flags, applies the GameManager login
 * check, records today and this week's Monday, then calls SignIn to disable claimed days and
 * highlight today's button. Each day handler grants gold or a random garbage amount from the table
 * ranges, raises the ADDDAY total, marks its TODAYn flag and flies Prize_image to the gold icon or
 * the warehouse through DoAnimation. Addday_Btn pays a cumulative bonus at totals of 2, 4 or any
 * multiple of 7, and the BigPrize flag locks it.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;
using System.Linq;

public class EverydayPanel : BaseView
{
    public Image Prize_image;
    public Image GoldImage;
    public Image Warehouse;
    public Button[] Btn_Week;
    public Text DayNum_Text;
    public Button Btn_Close;

    /// <summary>
    /// Holds English DayOfWeek enum names such as "Monday", which are the exact strings the switch
    /// in SignIn matches.
    /// </summary>
    public string dayweek;//这个是用来判断是周几的变量
    /// <summary>
    /// Set by SignIn to 1 for Monday through 7 for Sunday.
    /// </summary>
    public int IID;
    /// <summary>
    /// Chosen anew on each day click. Wednesday, Thursday and Sunday draw 1 to 5, where 1 is gold.
    /// Friday and Saturday draw 1 to 4, all garbage.
    /// </summary>
    public int Ran_Type;//这个用来判断垃圾种类
    /// <summary>
    /// Integer quotient of a base amount (100, 300 or 500) divided by a random table value, so a
    /// larger table value gives less garbage.
    /// </summary>
    public int Xmultiple;//这个用来判断垃圾的量
    /// <summary>
    /// Cached copy of the ADDDAY total read before each increment, which is why the handlers
    /// display DayNum + 1.
    /// </summary>
    public int DayNum;




    public GameObject plane;//这个是火箭

    /// <summary>
    /// PlayerPrefs key for today's date, stored as eight digits in yyyyMMdd form once the dashes
    /// are stripped.
    /// </summary>
    const string lastLogIn = "LastLogIn";
    /// <summary>
    /// PlayerPrefs key for the Monday of the week of the last open, in the same eight-digit form;
    /// CheckLastLogInq compares against it.
    /// </summary>
    const string lastLogInWeek = "lastLogInWeek";

    /// <summary>
    /// Filled in ShowUI from ExcelDataManager. The handlers read keys 1 to 4, so those keys must
    /// exist before any day button is clicked or the lookup throws.
    /// </summary>
    public Dictionary<int, PriroNex.Garbagecanlist> LaJiTong;//垃圾桶类型

    #region 初始化
    /// <summary>
    /// Set in Awake, so it points at the most recently awakened panel.
    /// </summary>
    public static EverydayPanel instance;
    DateTime today;//这个是用来检查是不是新一周的变量
    /// <summary>
    /// Wires the eight buttons, so Btn_Week needs at least eight entries: indices 0 to 6 are Monday
    /// to Sunday and index 7 is the cumulative reward button.
    /// </summary>
    private void Awake()
    {
        instance = this;
        Btn_Week[0].onClick.AddListener(Monday_Btn);
        Btn_Week[1].onClick.AddListener(Tuesday_Btn);
        Btn_Week[2].onClick.AddListener(Wednesday_Btn);
        Btn_Week[3].onClick.AddListener(Thursday_Btn);
        Btn_Week[4].onClick.AddListener(Friday_Btn);
        Btn_Week[5].onClick.AddListener(Saturday_Btn);
        Btn_Week[6].onClick.AddListener(Sunday_Btn);
        Btn_Week[7].onClick.AddListener(Addday_Btn);
        Btn_Close.onClick.AddListener(CloseUI);
    }

    public override void ShowUI(OpenUIMsgType msg, object param, Action enterAction)
    {
        base.ShowUI(msg, param, enterAction);
        today = DateTime.Now;
        CheckLastLogInq();
        // CheckLastLogIn is called again in each branch. A result of 1 clears both
        // FIRSTTIMEOPENING and BigPrize, which lets SignIn re-enable the cumulative button. A
        // result of -1 clears only FIRSTTIMEOPENING, and 0 or any other value changes nothing.
        if (GameManager.Instance.CheckLastLogIn() == 1)
        {
            PlayerPrefs.SetInt("FIRSTTIMEOPENING", 0);
            PlayerPrefs.SetInt("BigPrize", 0);
        }
        else if (GameManager.Instance.CheckLastLogIn() == 0)
        {

        }
        else if(GameManager.Instance.CheckLastLogIn() == -1)
        {
            PlayerPrefs.SetInt("FIRSTTIMEOPENING", 0);
        }
        // Stores DateTime.Now as "yyyy-MM-dd" with the dashes removed, giving an eight-digit
        // string.
        PlayerPrefs.SetString(lastLogIn, DateTime.Now.ToString("yyyy-MM-dd").Replace("-", ""));
        // Saves this week's Monday so the next open can tell whether a new week has started.
        PlayerPrefs.SetString(lastLogInWeek, GetMonday(today).ToString("yyyy-MM-dd").Replace("-", ""));




        // Sets first-run defaults only when the keys are absent, so existing totals are never
        // overwritten.
        if (!PlayerPrefs.HasKey("ADDDAY")) 
        {
            PlayerPrefs.SetInt("ADDDAY", 0);
        }
        if (!PlayerPrefs.HasKey("BigPrize"))
        {
            PlayerPrefs.SetInt("BigPrize", 0);
        }


        // Must run before SignIn, whose switch reads dayweek.
        dayweek = System.DateTime.Now.DayOfWeek.ToString();

        // Loaded on every open, before any day handler can index it.
        LaJiTong = ExcelDataManager.Instance.mGarbagecanlistSerialize.DicGarbagecanlists;//这个是从表格里抓取数据用的

        // SignIn reads the TODAYn and BigPrize flags that the steps above may have just reset, so
        // it must come after them.
        SignIn();
        DayNum = PlayerPrefs.GetInt("ADDDAY");
        DayNum_Text.text = DayNum.ToString(); //累积签到
        Debug.Log(DayNum);

        Debug.Log(PlayerPrefs.GetInt("FIRSTTIMEOPENING"));
        Debug.Log(PlayerPrefs.GetInt("BigPrize"));
        Debug.Log(PlayerPrefs.GetString(lastLogIn));

    }
    #endregion
    #region 检查是否是同一周
    /// <summary>
    /// 获取这周的周一时间
    /// </summary>
    /// <param name="t"></param>
    /// <returns></returns>
    System.DateTime GetMonday(System.DateTime t)
    {
        // DayOfWeek numbers Sunday as 0 and Monday to Saturday as 1 to 6. Sunday is remapped to 7
        // so the week runs Monday to Sunday.
        int weeknow = Convert.ToInt32(t.DayOfWeek);
        weeknow = (weeknow == 0 ? (7) : weeknow);//日是0要转成7

        // Offset back to Monday is 1 - weeknow. Wednesday gives 3, so the offset is -2. Sunday
        // gives 7, so the offset is -6. Monday gives an offset of 0.
        int daydiff = (-1) * weeknow + 1;

        // The time of day is kept, but callers format only the date part, so it does not affect
        // the comparison.
        return t.AddDays(daydiff);
    }
    /// <summary>
    /// Clears the week's sign-in flags when no Monday has been stored yet or when the stored Monday
    /// differs from this week's.
    /// </summary>
    public void CheckLastLogInq()
    {
        string lastLogOnStr = PlayerPrefs.GetString(lastLogInWeek, "");
        // A missing key yields the default empty string, which means a first open; the flags are
        // reset and no date is parsed.
        if (lastLogOnStr.CompareTo("") == 0)
        {
            Weekly();
            return;
        }
        DateTime currentMonday = GetMonday(today);
        // Both Mondays are eight-digit yyyyMMdd integers. Only zero versus non-zero matters, so
        // the same Monday gives 0 and any other Monday counts as a new week, whether earlier or
        // later.
        int days = int.Parse(currentMonday.ToString("yyyy-MM-dd").Replace("-", "")) - int.Parse(lastLogOnStr);
        if (days != 0)
        {
            Weekly();
            Debug.Log("不是本周");
        }
        else
        {
            Debug.Log("本周");
        }
    }
    #endregion
    #region 调用签到
    /// <summary>
    /// Runs on each ShowUI to rebuild the button state from PlayerPrefs. It does not grant any
    /// reward.
    /// </summary>
    public void SignIn()
    {
        // Keys TODAY1 to TODAY7 map to Btn_Week[0] to Btn_Week[6]. A stored 1 disables that day's
        // button; a 0 leaves the button's current interactable state alone.
        if (PlayerPrefs.GetInt("TODAY1") == 1)
        {
            this.Btn_Week[0].interactable = false;//所有星期的按钮按完过一次之后会在下次打开本界面的时候关闭
        }
        if (PlayerPrefs.GetInt("TODAY2") == 1)
        {
            this.Btn_Week[1].interactable = false;
        }
        if (PlayerPrefs.GetInt("TODAY3") == 1)
        {
            this.Btn_Week[2].interactable = false;
        }
        if (PlayerPrefs.GetInt("TODAY4") == 1)
        {
            this.Btn_Week[3].interactable = false;
        }
        if (PlayerPrefs.GetInt("TODAY5") == 1)
        {
            this.Btn_Week[4].interactable = false;
        }
        if (PlayerPrefs.GetInt("TODAY6") == 1)
        {
            this.Btn_Week[5].interactable = false;
        }
        if (PlayerPrefs.GetInt("TODAY7") == 1)
        {
            this.Btn_Week[6].interactable = false;
        }

        // Only today's button gets raycastTarget switched on here; the other days keep whatever
        // raycastTarget they already had. The highlight animation is added only if today's button
        // is still unclaimed.
        switch (dayweek)
        {
            case "Monday":
                IID = 1;//这个是用来执行每一天得到礼物的触发条件
                this.Btn_Week[0].image.raycastTarget = true;//这个是每天触发已开启按钮的语言
                if (this.Btn_Week[0].interactable)
                {
                    Util.AddBtnAnim(Btn_Week[0], null);
                }
                break;
            case "Tuesday":
                IID = 2;
                this.Btn_Week[1].image.raycastTarget = true;
                if (this.Btn_Week[1].interactable)
                {
                    Util.AddBtnAnim(Btn_Week[1], null);
                }
                break;
            case "Wednesday":
                IID = 3;
                this.Btn_Week[2].image.raycastTarget = true;
                if (this.Btn_Week[2].interactable)
                {
                    Util.AddBtnAnim(Btn_Week[2], null);
                }
                break;
            case "Thursday":
                IID = 4;
                this.Btn_Week[3].image.raycastTarget = true;
                if (this.Btn_Week[3].interactable)
                {
                    Util.AddBtnAnim(Btn_Week[3], null);
                }
                break; 
            case "Friday":
                IID = 5;
                this.Btn_Week[4].image.raycastTarget = true;
                if (this.Btn_Week[4].interactable)
                {
                    Util.AddBtnAnim(Btn_Week[4], null);
                }
                break;
            case "Saturday":
                IID = 6;
                this.Btn_Week[5].image.raycastTarget = true;
                if (this.Btn_Week[5].interactable)
                {
                    Util.AddBtnAnim(Btn_Week[5], null);
                }
                break;
            case "Sunday":
                IID = 7;
                this.Btn_Week[6].image.raycastTarget = true;
                if (this.Btn_Week[6].interactable)
                {
                    Util.AddBtnAnim(Btn_Week[6], null);
                }
                break;
        }
        // The cumulative button is clickable exactly when BigPrize is 0. Addday_Btn sets BigPrize
        // to 1, and ShowUI clears it when CheckLastLogIn returns 1.
        if(PlayerPrefs.GetInt("BigPrize") == 0)
        {
            this.Btn_Week[7].interactable = true;
        }
        else
        {
            this.Btn_Week[7].interactable = false;
        }
    }
    #endregion
    #region 星期一
    /// <summary>
    /// Always grants 100 money and uses the gold sprite, then flies the prize toward the gold icon.
    /// </summary>
    public void Monday_Btn()
    {
        GameManager.Instance.AddMoney(100);

        // Read-then-write increment of the cumulative total. DayNum keeps the old value, so the
        // text below adds 1 to show the new total.
        DayNum = PlayerPrefs.GetInt("ADDDAY");
        PlayerPrefs.SetInt("ADDDAY", DayNum + 1);
        // Persists the claim so SignIn disables this button on later opens until Weekly clears it.
        PlayerPrefs.SetInt("TODAY1", 1);//存入到今日已签到变量

        ResourceMgr.Instance.LoadSprite("gold", (Sprite sprite) => {
            Prize_image.sprite = sprite;
        }, "UI");
        // The sprite is assigned inside the LoadSprite callback, while activation and the
        // animation start right away here.
        Prize_image.gameObject.SetActive(true);
        DoAnimation(GoldImage.transform.position);
        this.Btn_Week[0].interactable = false;
        DayNum_Text.text = (DayNum+1).ToString(); //累积签到
    }
    #endregion
    #region 星期二
    public void Tuesday_Btn()
    {
        GameManager.Instance.AddMoney(100);

        DayNum = PlayerPrefs.GetInt("ADDDAY");
        PlayerPrefs.SetInt("ADDDAY", DayNum + 1);
        PlayerPrefs.SetInt("TODAY2", 1);

        ResourceMgr.Instance.LoadSprite("gold", (Sprite sprite) => {
            Prize_image.sprite = sprite;
        }, "UI");
        Prize_image.gameObject.SetActive(true);
        DoAnimation(GoldImage.transform.position);
        this.Btn_Week[1].interactable = false;
        DayNum_Text.text = (DayNum + 1).ToString(); //累积签到
    }
    #endregion
    #region 星期三
    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so Ran_Type is 1 to 5. A 1 gives
    /// 100 gold, and 2 to 5 give garbage of table types 1 to 4, stored at GarbageList indices 0 to
    /// 3.
    /// </summary>
    public void Wednesday_Btn()
    {
        Ran_Type = UnityEngine.Random.Range(1, 6);
        if (Ran_Type == 1)
        {
            GameManager.Instance.AddMoney(100);
            ResourceMgr.Instance.LoadSprite("gold", (Sprite sprite) =>
            {
                Prize_image.sprite = sprite;
            }, "UI");
            DoAnimation(GoldImage.transform.position);
        }
        if(Ran_Type == 2)
        {
            #region 纸类
            // The +1 makes the table maximum reachable, because the int Range excludes its upper
            // bound. With canValue 30, Xmultiple is 100 / 30 = 3; with canValue 7 it is 14.
            int canValue = UnityEngine.Random.Range(LaJiTong[1].GarbageCanValueMin, LaJiTong[1].GarbageCanValueMax + 1);
            Xmultiple = 100 / canValue;
            // Garbage is added only when free backpack space is strictly greater than the amount.
            // With a max of 50 and 47 held, the free space is 3, and 3 > 3 fails, so nothing is
            // added. The sprite and animation below still play either way.
            if ((GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage) > Xmultiple)
            {
                GarbageData reward = new GarbageData();
                reward.GarbageList[0] += Xmultiple;
                GameManager.Instance.AddGarbageData(reward);
            }
            // The sprite names do not follow index order: GarbageList index 0 uses LaJiTong-02,
            // index 1 uses -03, index 2 uses -01 and index 3 uses -04.
            ResourceMgr.Instance.LoadSprite("LaJiTong-02", (Sprite sprite) =>
            {
                Prize_image.sprite = sprite;
            }, "UI");
            DoAnimation(Warehouse.transform.position);
            #endregion
        }
        if (Ran_Type == 3)
        {
            #region 塑料
            int canValue = UnityEngine.Random.Range(LaJiTong[2].GarbageCanValueMin, LaJiTong[2].GarbageCanValueMax + 1);
            Xmultiple = 100 / canValue;
            if ((GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage) > Xmultiple)
            {
                GarbageData reward = new GarbageData();
                reward.GarbageList[1] += Xmultiple;
                GameManager.Instance.AddGarbageData(reward);
            }
            ResourceMgr.Instance.LoadSprite("LaJiTong-03", (Sprite sprite) =>
            {
                Prize_image.sprite = sprite;
            }, "UI");
            DoAnimation(Warehouse.transform.position);
            #endregion
        }
        if (Ran_Type == 4)
        {
            #region 金属
            int canValue = UnityEngine.Random.Range(LaJiTong[3].GarbageCanValueMin, LaJiTong[3].GarbageCanValueMax + 1);
            Xmultiple = 100 / canValue;
            if ((GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage) > Xmultiple)
            {
                GarbageData reward = new GarbageData();
                reward.GarbageList[2] += Xmultiple;
                GameManager.Instance.AddGarbageData(reward);
            }
            ResourceMgr.Instance.LoadSprite("LaJiTong-01", (Sprite sprite) =>
            {
                Prize_image.sprite = sprite;
            }, "UI");
            DoAnimation(Warehouse.transform.position);
            #endregion
        }
        if (Ran_Type == 5)
        {
            #region 危险
            int canValue = UnityEngine.Random.Range(LaJiTong[4].GarbageCanValueMin, LaJiTong[4].GarbageCanValueMax + 1);
            Xmultiple = 100 / canValue;
            if ((GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage) > Xmultiple)
            {
                GarbageData reward = new GarbageData();
                reward.GarbageList[3] += Xmultiple;
                GameManager.Instance.AddGarbageData(reward);
            }
            ResourceMgr.Instance.LoadSprite("LaJiTong-04", (Sprite sprite) =>
            {
                Prize_image.sprite = sprite;
            }, "UI");
            DoAnimation(Warehouse.transform.position);
            #endregion
        }
        // Runs after whichever branch was taken, so the total and the TODAY3 flag advance even
        // when the backpack was too full to add garbage.
        DayNum = PlayerPrefs.GetInt("ADDDAY");
        PlayerPrefs.SetInt("ADDDAY", DayNum + 1);
        PlayerPrefs.SetInt("TODAY3", 1);
        Prize_image.gameObject.SetActive(true);
        this.Btn_Week[2].interactable = false;
        DayNum_Text.text = (DayNum + 1).ToString(); //累积签到
    }
    #endregion
    #region 星期四
    /// <summary>
    /// Same rules as Wednesday: 1 to 5, with 100 gold or 100 divided by the table value in garbage.
    /// Only the TODAY4 flag and button index 3 differ.
    /// </summary>
    public void Thursday_Btn()
    {
        Ran_Type = UnityEngine.Random.Range(1, 6);
        if (Ran_Type == 1)
        {
            GameManager.Instance.AddMoney(100);
            ResourceMgr.Instance.LoadSprite("gold", (Sprite sprite) =>
            {
                Prize_image.sprite = sprite;
            }, "UI");
            DoAnimation(GoldImage.transform.position);
        }
        if (Ran_Type == 2)
        {
            #region 纸类
            int canValue = UnityEngine.Random.Range(LaJiTong[1].GarbageCanValueMin, LaJiTong[1].GarbageCanValueMax + 1);
            Xmultiple = 100 / canValue;
            if ((GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage) > Xmultiple)
            {
                GarbageData reward = new GarbageData();
                reward.GarbageList[0] += Xmultiple;
                GameManager.Instance.AddGarbageData(reward);
            }
            ResourceMgr.Instance.LoadSprite("LaJiTong-02", (Sprite sprite) =>
            {
                Prize_image.sprite = sprite;
            }, "UI");
            DoAnimation(Warehouse.transform.position);
            #endregion
        }
        if (Ran_Type == 3)
        {
            #region 塑料
            int canValue = UnityEngine.Random.Range(LaJiTong[2].GarbageCanValueMin, LaJiTong[2].GarbageCanValueMax + 1);
            Xmultiple = 100 / canValue;
            if ((GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage) > Xmultiple)
            {
                GarbageData reward = new GarbageData();
                reward.GarbageList[1] += Xmultiple;
                GameManager.Instance.AddGarbageData(reward);
            }
            ResourceMgr.Instance.LoadSprite("LaJiTong-03", (Sprite sprite) =>
            {
                Prize_image.sprite = sprite;
            }, "UI");
            DoAnimation(Warehouse.transform.position);
            #endregion
        }
        if (Ran_Type == 4)
        {
            #region 金属
            int canValue = UnityEngine.Random.Range(LaJiTong[3].GarbageCanValueMin, LaJiTong[3].GarbageCanValueMax + 1);
            Xmultiple = 100 / canValue;
            if ((GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage) > Xmultiple)
            {
                GarbageData reward = new GarbageData();
                reward.GarbageList[2] += Xmultiple;
                GameManager.Instance.AddGarbageData(reward);
            }
            ResourceMgr.Instance.LoadSprite("LaJiTong-01", (Sprite sprite) =>
            {
                Prize_image.sprite = sprite;
            }, "UI");
            DoAnimation(Warehouse.transform.position);
            #endregion
        }
        if (Ran_Type == 5)
        {
            #region 危险
            int canValue = UnityEngine.Random.Range(LaJiTong[4].GarbageCanValueMin, LaJiTong[4].GarbageCanValueMax + 1);
            Xmultiple = 100 / canValue;
            if ((GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage) > Xmultiple)
            {
                GarbageData reward = new GarbageData();
                reward.GarbageList[3] += Xmultiple;
                GameManager.Instance.AddGarbageData(reward);
            }
            ResourceMgr.Instance.LoadSprite("LaJiTong-04", (Sprite sprite) =>
            {
                Prize_image.sprite = sprite;
            }, "UI");
            DoAnimation(Warehouse.transform.position);
            #endregion
        }
        // Counter and flag updates happen regardless of the branch or the capacity check.
        DayNum = PlayerPrefs.GetInt("ADDDAY");
        PlayerPrefs.SetInt("ADDDAY", DayNum + 1);
        PlayerPrefs.SetInt("TODAY4", 1);
        this.Btn_Week[3].interactable = false;
        DayNum_Text.text = (DayNum + 1).ToString(); //累积签到
        Prize_image.gameObject.SetActive(true);
    }
    #endregion
    #region 星期五
    /// <summary>
    /// Gives no gold. Ran_Type 1 to 4 picks table types 1 to 4 and a base of 300, so canValue 25
    /// yields 300 / 25 = 12 items, subject to the same strict capacity check.
    /// </summary>
    public void Friday_Btn()
    {
        Ran_Type = UnityEngine.Random.Range(1, 5);
        #region 纸类
        if (Ran_Type == 1)
        {
         
            int canValue = UnityEngine.Random.Range(LaJiTong[1].GarbageCanValueMin, LaJiTong[1].GarbageCanValueMax + 1);
            Xmultiple = 300 / canValue;
            if ((GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage) > Xmultiple)
            {
                GarbageData reward = new GarbageData();
                reward.GarbageList[0] += Xmultiple;
                GameManager.Instance.AddGarbageData(reward);
            }
            ResourceMgr.Instance.LoadSprite("LaJiTong-02", (Sprite sprite) =>
            {
                Prize_image.sprite = sprite;
            }, "UI");
        }
        #endregion
        #region 塑料
        if (Ran_Type == 2)
        {
            int canValue = UnityEngine.Random.Range(LaJiTong[2].GarbageCanValueMin, LaJiTong[2].GarbageCanValueMax + 1);
            Xmultiple = 300 / canValue;
            if ((GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage) > Xmultiple)
            {
                GarbageData reward = new GarbageData();
                reward.GarbageList[1] += Xmultiple;
                GameManager.Instance.AddGarbageData(reward);
            }
            ResourceMgr.Instance.LoadSprite("LaJiTong-03", (Sprite sprite) =>
            {
                Prize_image.sprite = sprite;
            }, "UI");
        }
        #endregion
        #region 金属
        if (Ran_Type == 3)
        {
            int canValue = UnityEngine.Random.Range(LaJiTong[3].GarbageCanValueMin, LaJiTong[3].GarbageCanValueMax + 1);
            Xmultiple = 300 / canValue;
            if ((GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage) > Xmultiple)
            {
                GarbageData reward = new GarbageData();
                reward.GarbageList[2] += Xmultiple;
                GameManager.Instance.AddGarbageData(reward);
            }
            ResourceMgr.Instance.LoadSprite("LaJiTong-01", (Sprite sprite) =>
            {
                Prize_image.sprite = sprite;
            }, "UI");
        }
        #endregion
        #region 危险
        if (Ran_Type == 4)
        {
            int canValue = UnityEngine.Random.Range(LaJiTong[4].GarbageCanValueMin, LaJiTong[4].GarbageCanValueMax + 1);
            Xmultiple = 300 / canValue;
            if ((GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage) > Xmultiple)
            {
                GarbageData reward = new GarbageData();
                reward.GarbageList[3] += Xmultiple;
                GameManager.Instance.AddGarbageData(reward);
            }
            ResourceMgr.Instance.LoadSprite("LaJiTong-04", (Sprite sprite) =>
            {
                Prize_image.sprite = sprite;
            }, "UI");
        }
        #endregion
        DayNum = PlayerPrefs.GetInt("ADDDAY");
        PlayerPrefs.SetInt("ADDDAY", DayNum + 1);
        PlayerPrefs.SetInt("TODAY5", 1);
        this.Btn_Week[4].interactable = false;
        DayNum_Text.text = (DayNum + 1).ToString(); //累积签到
        Prize_image.gameObject.SetActive(true);
        // Unlike Wednesday, the flight always targets the warehouse, and it is started once after
        // the branches.
        DoAnimation(Warehouse.transform.position);
    }
    #endregion
    #region 星期六
    /// <summary>
    /// Same rules as Friday, with base 300 and garbage only; it sets the TODAY6 flag and disables
    /// button index 5.
    /// </summary>
    public void Saturday_Btn()
    {
        Ran_Type = UnityEngine.Random.Range(1, 5);
        #region 纸类
        if (Ran_Type == 1)
        {
            
            int canValue = UnityEngine.Random.Range(LaJiTong[1].GarbageCanValueMin, LaJiTong[1].GarbageCanValueMax + 1);
            Xmultiple = 300 / canValue;
            if ((GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage) > Xmultiple)
            {
                GarbageData reward = new GarbageData();
                reward.GarbageList[0] += Xmultiple;
                GameManager.Instance.AddGarbageData(reward);
            }
            ResourceMgr.Instance.LoadSprite("LaJiTong-02", (Sprite sprite) =>
            {
                Prize_image.sprite = sprite;
            }, "UI");
        }
        #endregion
        #region 塑料
        if (Ran_Type == 2)
        {
            int canValue = UnityEngine.Random.Range(LaJiTong[2].GarbageCanValueMin, LaJiTong[2].GarbageCanValueMax + 1);
            Xmultiple = 300 / canValue;
            if ((GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage) > Xmultiple)
            {
                GarbageData reward = new GarbageData();
                reward.GarbageList[1] += Xmultiple;
                GameManager.Instance.AddGarbageData(reward);
            }
            ResourceMgr.Instance.LoadSprite("LaJiTong-03", (Sprite sprite) =>
            {
                Prize_image.sprite = sprite;
            }, "UI");
        }
        #endregion
        #region 金属
        if (Ran_Type == 3)
        {
            int canValue = UnityEngine.Random.Range(LaJiTong[3].GarbageCanValueMin, LaJiTong[3].GarbageCanValueMax + 1);
            Xmultiple = 300 / canValue;
            if ((GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage) > Xmultiple)
            {
                GarbageData reward = new GarbageData();
                reward.GarbageList[2] += Xmultiple;
                GameManager.Instance.AddGarbageData(reward);
            }
            ResourceMgr.Instance.LoadSprite("LaJiTong-01", (Sprite sprite) =>
            {
                Prize_image.sprite = sprite;
            }, "UI");
        }
        #endregion
        #region 危险
        if (Ran_Type == 4)
        {
            int canValue = UnityEngine.Random.Range(LaJiTong[4].GarbageCanValueMin, LaJiTong[4].GarbageCanValueMax + 1);
            Xmultiple = 300 / canValue;
            if ((GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage) > Xmultiple)
            {
                GarbageData reward = new GarbageData();
                reward.GarbageList[3] += Xmultiple;
                GameManager.Instance.AddGarbageData(reward);
            }
            ResourceMgr.Instance.LoadSprite("LaJiTong-04", (Sprite sprite) =>
            {
                Prize_image.sprite = sprite;
            }, "UI");
        }
        // These steps run for every outcome and sit inside the hazardous region, which does not
        // affect control flow.
        DayNum = PlayerPrefs.GetInt("ADDDAY");
        PlayerPrefs.SetInt("ADDDAY", DayNum + 1);
        PlayerPrefs.SetInt("TODAY6", 1);
        this.Btn_Week[5].interactable = false;
        DayNum_Text.text = (DayNum + 1).ToString(); //累积签到
        Prize_image.gameObject.SetActive(true);
        DoAnimation(Warehouse.transform.position);
        #endregion
    }
    #endregion
    #region 星期天
    /// <summary>
    /// Same five-way draw as Wednesday with a larger base. A 1 gives 500 gold. Otherwise canValue
    /// 40 yields 500 / 40 = 12 items of the chosen type, if the free space exceeds that.
    /// </summary>
    public void Sunday_Btn()
    {
        Ran_Type = UnityEngine.Random.Range(1, 6);
        if (Ran_Type == 1)
        {
            GameManager.Instance.AddMoney(500);
            ResourceMgr.Instance.LoadSprite("gold", (Sprite sprite) =>
            {
                Prize_image.sprite = sprite;
            }, "UI");
            DoAnimation(GoldImage.transform.position);
        }
        if(Ran_Type == 2)
        {
            #region 纸类
            int canValue = UnityEngine.Random.Range(LaJiTong[1].GarbageCanValueMin, LaJiTong[1].GarbageCanValueMax + 1);
            Xmultiple = 500 / canValue;
            if ((GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage) > Xmultiple)
            {
                GarbageData reward = new GarbageData();
                reward.GarbageList[0] += Xmultiple;
                GameManager.Instance.AddGarbageData(reward);
            }
            ResourceMgr.Instance.LoadSprite("LaJiTong-02", (Sprite sprite) =>
            {
                Prize_image.sprite = sprite;
            }, "UI");
            DoAnimation(Warehouse.transform.position);
            #endregion
        }
        if (Ran_Type == 3)
        {
            #region 塑料
            int canValue = UnityEngine.Random.Range(LaJiTong[2].GarbageCanValueMin, LaJiTong[2].GarbageCanValueMax + 1);
            Xmultiple = 500 / canValue;
            if ((GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage) > Xmultiple)
            {
                GarbageData reward = new GarbageData();
                reward.GarbageList[1] += Xmultiple;
                GameManager.Instance.AddGarbageData(reward);
            }
            ResourceMgr.Instance.LoadSprite("LaJiTong-03", (Sprite sprite) =>
            {
                Prize_image.sprite = sprite;
            }, "UI");
            DoAnimation(Warehouse.transform.position);
            #endregion
        }
        if (Ran_Type == 4)
        {
            #region 金属
            int canValue = UnityEngine.Random.Range(LaJiTong[3].GarbageCanValueMin, LaJiTong[3].GarbageCanValueMax + 1);
            Xmultiple = 500 / canValue;
            if ((GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage) > Xmultiple)
            {
                GarbageData reward = new GarbageData();
                reward.GarbageList[2] += Xmultiple;
                GameManager.Instance.AddGarbageData(reward);
            }
            ResourceMgr.Instance.LoadSprite("LaJiTong-01", (Sprite sprite) =>
            {
                Prize_image.sprite = sprite;
            }, "UI");
            DoAnimation(Warehouse.transform.position);
            #endregion
        }
        if (Ran_Type == 5)
        {
            #region 危险
            int canValue = UnityEngine.Random.Range(LaJiTong[4].GarbageCanValueMin, LaJiTong[4].GarbageCanValueMax + 1);
            Xmultiple = 500 / canValue;
            if ((GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage) > Xmultiple)
            {
                GarbageData reward = new GarbageData();
                reward.GarbageList[3] += Xmultiple;
                GameManager.Instance.AddGarbageData(reward);
            }
            ResourceMgr.Instance.LoadSprite("LaJiTong-04", (Sprite sprite) =>
            {
                Prize_image.sprite = sprite;
            }, "UI");
            DoAnimation(Warehouse.transform.position);
            #endregion
        }
        // The total and the TODAY7 flag advance whatever was rolled.
        DayNum = PlayerPrefs.GetInt("ADDDAY");
        PlayerPrefs.SetInt("ADDDAY", DayNum + 1);
        PlayerPrefs.SetInt("TODAY7", 1);
        Prize_image.gameObject.SetActive(true);
        this.Btn_Week[6].interactable = false;
        DayNum_Text.text = (DayNum + 1).ToString(); //累积签到
    }
    #endregion
    #region 累积签到
    /// <summary>
    /// 累积签到奖励
    /// </summary>
    public void Addday_Btn()
    {
        // The outcome depends only on the stored total. 2 pays 200 and 4 pays 500. A positive
        // multiple of 7 pays 1000 + (weeks - 1) * 200, so 7 pays 1000, 14 pays 1200 and 21 pays
        // 1400. The cases cannot overlap.
        int day = PlayerPrefs.GetInt("ADDDAY");
        if (day == 2)
        {
            GameManager.Instance.AddMoney(200);
            // The 2 and 4 cases also call Util.AddBtnAnim on the cumulative button; the
            // multiple-of-7 case does not.
            Util.AddBtnAnim(Btn_Week[7], null);
            PlayerPrefs.SetInt("BigPrize", 1);
            this.Btn_Week[7].interactable = false;
            ResourceMgr.Instance.LoadSprite("gold", (Sprite sprite) =>
            {
                Prize_image.sprite = sprite;
            }, "UI");
            DoAnimation(GoldImage.transform.position);
        }
        if (day == 4)
        {
            GameManager.Instance.AddMoney(500);
            Util.AddBtnAnim(Btn_Week[7], null);
            PlayerPrefs.SetInt("BigPrize", 1);
            this.Btn_Week[7].interactable = false;
            ResourceMgr.Instance.LoadSprite("gold", (Sprite sprite) =>
            {
                Prize_image.sprite = sprite;
            }, "UI");
            DoAnimation(GoldImage.transform.position);
        }
        // At any other total, nothing is granted, BigPrize stays unchanged and the button stays
        // clickable.
        if (day > 0 && day % 7 == 0)
        {
            // Reads the same value as day, so weeks equals day / 7.
            int weeks = PlayerPrefs.GetInt("ADDDAY") / 7;
            GameManager.Instance.AddMoney(1000+(weeks-1)*200);
            PlayerPrefs.SetInt("BigPrize", 1);
            this.Btn_Week[7].interactable = false;
            ResourceMgr.Instance.LoadSprite("gold", (Sprite sprite) =>
            {
                Prize_image.sprite = sprite;
            }, "UI");
            DoAnimation(GoldImage.transform.position);
        }
        Debug.Log("累积奖励");
    }
    #endregion
    #region 禁用按钮
    /// <summary>
    /// 重置本周签到状态
    /// </summary>
    public void Weekly()
    {
        // Clears only the per-day flags. ADDDAY and BigPrize are kept, so the cumulative total
        // carries across weeks.
        PlayerPrefs.SetInt("TODAY1", 0);
        PlayerPrefs.SetInt("TODAY2", 0);
        PlayerPrefs.SetInt("TODAY3", 0);
        PlayerPrefs.SetInt("TODAY4", 0);
        PlayerPrefs.SetInt("TODAY5", 0);
        PlayerPrefs.SetInt("TODAY6", 0);
        PlayerPrefs.SetInt("TODAY7", 0);
    }
    #endregion
    /// <summary>
    /// Plays the button sound and deactivates the panel's GameObject.
    /// </summary>
    private void CloseUI()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio); 
        this.gameObject.SetActive(false);
    }

    #region 动画特效部分
    /// <summary>
    /// 奖品抛物线
    /// </summary>
    public void DoAnimation(Vector3 target)
    {
        // Resets the scale because the previous run tweened it to zero.
        Prize_image.transform.localScale = Vector3.one;
        List<Vector3> list = new List<Vector3>();
        //make sure the path always has 3 points (it's equally spaced throughout)
        list.Add(Prize_image.transform.position);
        // The path runs from the prize's current position through UIMgr's position to the target.
        // Util.DoMoveBezierPath gets these three points and 10, and DOPath follows the returned
        // points linearly over 1 second.
        list.Add(UIMgr.Instance.transform.position);//这个位置是抛物线的拐点
        list.Add(target); //这个位置是抛物线的终点
        BombParticle.CreateBombParticle(transform, Color.yellow);//生成爆炸粒子特效
        
        Prize_image.transform.DOPath(Util.DoMoveBezierPath(list, 10).ToArray(), 1, PathType.Linear);

        // The scale tween also lasts 1 second. On completion it spawns a blue burst and moves the
        // prize back to list[0], its starting point, so the next flight starts from the same
        // place.
        Prize_image.transform.DOScale(Vector3.zero, 1).onComplete = () =>
        {
            BombParticle.CreateBombParticle(transform, Color.blue);//生成爆炸粒子特效
            Prize_image.transform.position = list[0];
        };
    }
    #endregion
}
