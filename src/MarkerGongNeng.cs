/*
 * Runs one offer slot in the market: Start either applies a fixed guided setup or rolls a can
 * image, a town name, one visible action button chosen by player level, a quantity and a unit
 * price. The four click handlers then read that shared state (Ran_LaJiTong, Ran_ShuLiang, Gold,
 * MarkTonglist) to change the player's money and garbage through GameManager. Each handler passes
 * a fresh GarbageData holding only the change. Success disables the clicked button and sets its
 * status text. Failure shows a MarketPanel hint that Tishi hides again after 0.3 s.
 * random_LaJiTong must run before Random_Btn and random_Shu, which both read its result.
 */
using System.Collections;
using System.Collections.Generic;
using PriroNex;
using UnityEngine;
using UnityEngine.UI;
using static GuideManager;



public class MarkerGongNeng : MonoBehaviour
{
    /// <summary>
    /// Filled in Start from the Excel table. random_Name reads keys 1 to 12 from it.
    /// </summary>
    public Dictionary<int, Townlist> TownListss; //镇名
    /// <summary>
    /// Filled in Start. It is indexed by Ran_LaJiTong (0 to 3), and by 0 on the guided path.
    /// </summary>
    public Dictionary<int, Garbagecanlist> LaJiTong; //垃圾桶

    private Townlist MarkTownlist;
    /// <summary>
    /// The chosen can row. Its Id picks which GarbageList slot OnClickBntSell and OnClickBntBuy
    /// change.
    /// </summary>
    private Garbagecanlist MarkTonglist;

    public Text ZhenMing;

    public Text ShuLiang;

    /// <summary>
    /// Indexed by Ran_LaJiTong, so it needs at least four entries.
    /// </summary>
    public Image[] m_images_Laji;
    public Sprite[] BeiJingBan;

    /// <summary>
    /// Random_Btn activates indices 0 to 3 of this array. The labels for the indices are listed in
    /// the comments inside Random_Btn.
    /// </summary>
    public Button[] Ran_Btn;

    public Button Bnt_Sell;
    public Button Bnt_Buy;
    public Button Bnt_ShouFei;
    public Button Bnt_FuFei;
    public Image lajit;

    public Text WanC_Sell;
    public Text WanC_Buy;
    public Text WanC_Btn3;
    public Text WanC_Btn4;

    public Text Gold_Text_num;
    
    /// <summary>
    /// Used as the guide step number, and also as the exclusive upper bound of the town key in
    /// random_Name. MarketPanel.ShuaXin reads it too.
    /// </summary>
    public const int GuideStep = 13;

    private int Ran_LaJiTong;
    private int Ran_ZhenMing;
    private int Ran_ShuLiang;
    private int Ran_Button;
    public GarbageData mData = null;
    /// <summary>
    /// Unit price rolled in random_Shu. Every handler uses Ran_ShuLiang * Gold as the total to pay
    /// or charge.
    /// </summary>
    private int Gold;

    private void Start()
    {
        // Both tables are loaded before the branch because both paths index them.
        TownListss = ExcelDataManager.Instance.mTownlistSerialize.DicTownlists;
        LaJiTong = ExcelDataManager.Instance.mGarbagecanlistSerialize.DicGarbagecanlists;
        // On the guided path the quantity is fixed at 1 and can row 0 is used. Nothing is
        // randomized and no button is activated here.
        if (GuideManager.Instance.CheckGuidStep(GuideStep + 1))
        {
            Debug.Log("Go1");
            Ran_ShuLiang = 1;
            ShuLiang.text = Ran_ShuLiang.ToString();
            MarkTonglist = LaJiTong[0];
        }
        else
        {
            // Must come first, because Random_Btn and random_Shu both read Ran_LaJiTong.
            random_LaJiTong();//随机垃圾桶
            random_Name();//随机镇名
            Random_Btn();//随机按钮
            random_Shu();//随机数量
            SetActiveBtn();
        }

        // The listeners are added on both paths.
        Bnt_Sell.onClick.AddListener(OnClickBntSell);
        Bnt_Buy.onClick.AddListener(OnClickBntBuy);
        Bnt_ShouFei.onClick.AddListener(OnClickBntShouFei);
        Bnt_FuFei.onClick.AddListener(OnClickBntFuFei);

        if (GuideManager.Instance.CheckShowGuide(GuideStep))
        {
            Debug.Log("Go12");
            GuideManager.Instance.ShowGuide(GuideStep);
            GuideManager.Instance.ShowHand(Bnt_Sell.transform.GetComponent<RectTransform>());
            // Setting ISF5 to 1 makes the next MarketPanel.ShowUI call Refresh and then reset the
            // flag to 0.
            PlayerPrefs.SetInt("ISF5", 1);
        }
    }
    public void random_LaJiTong()
    {
        // Random.Range with int arguments excludes the maximum, so this gives 0 to 3. All images
        // are hidden first, so exactly the chosen one stays visible.
        Ran_LaJiTong = Random.Range(0, 4);
        //背景板
        for (int i = 0; i < m_images_Laji.Length; i++)
        {
            m_images_Laji[i].gameObject.SetActive(false);
        }
        m_images_Laji[Ran_LaJiTong].gameObject.SetActive(true);
    }
    public void SetActiveBtn()
    {
        
    }
    public void random_Name()
    {
        // Gives keys 1 to 12. A missing key makes the dictionary indexer throw
        // KeyNotFoundException.
        Ran_ZhenMing = Random.Range(1, GuideStep);
        MarkTownlist = TownListss[Ran_ZhenMing];
        ZhenMing.text = MarkTownlist.TownName;
    }
    public void Random_Btn()
    {
        // The level bands [2,4), [4,7), [7,11) and [11,∞) do not overlap, so at most one block
        // runs. Below level 2 no button is activated. The single & still yields the plain boolean
        // AND.
        if (GameManager.Instance.MData.Level>= 2 & GameManager.Instance.MData.Level< 4)
        {
            Debug.Log("yi");
            // In this band, can 1 shows button 0 or 1, can 2 shows button 3, and every other can
            // shows button 0.
            if (Ran_LaJiTong == 1)
            {
                // 不可售出=0
                //出售=1
                //购买=2
                //收费垃圾=3
                //付费垃圾=4
                Ran_Button = Random.Range(0, 2);
                Ran_Btn[Ran_Button].gameObject.SetActive(true);
                Debug.Log("数:" + Ran_Button);
            }
            else if (Ran_LaJiTong == 2)
            {
                Ran_Btn[3].gameObject.SetActive(true);
            }
            else
            {
                Ran_Btn[0].gameObject.SetActive(true);
            }
        }
        if (GameManager.Instance.MData.Level >= 4 & GameManager.Instance.MData.Level< 7)
        {
            Debug.Log("er");
            if (Ran_LaJiTong == 3)
            {
                //  不可售出=0
                // 出售=1
                // 购买=2
                //  收费垃圾=3
                //付费垃圾=4
                Ran_Btn[0].gameObject.SetActive(true); //不可售出
                Debug.Log("数:" + Ran_Button);
            }
            else if (Ran_LaJiTong == 2)
            {
                Ran_Btn[3].gameObject.SetActive(true);//收费垃圾
            }
            else
            {
                // Range(0, 2) yields 0 or 1.
                Ran_Button = Random.Range(0, 2); //出售或者不可售出
                Ran_Btn[Ran_Button].gameObject.SetActive(true);
            }
        }

        if (GameManager.Instance.MData.Level >= 7 & GameManager.Instance.MData.Level< 11)
        {
            Debug.Log("er");
            if (Ran_LaJiTong == 3)
            {
                ////   不可售出=0
                // 出售=1
                // 购买=2
                //  收费垃圾=3
                // 付费垃圾=4
                Ran_Btn[0].gameObject.SetActive(true);//不可售出
                Debug.Log("数:" + Ran_Button);
            }
            else if (Ran_LaJiTong == 2)
            {
                // Range(2, 4) yields 2 or 3.
                Ran_Button = Random.Range(2, 4);//购买或者收费垃圾
                Ran_Btn[Ran_Button].gameObject.SetActive(true);
            }
            else
            {
                Ran_Button = Random.Range(0, 2); //出售或者不可售出
                Ran_Btn[Ran_Button].gameObject.SetActive(true);
            }

        }

        if (GameManager.Instance.MData.Level >= 11)
        {
            if (Ran_LaJiTong == 2)
            {
                Ran_Button = Random.Range(2, 4);//购买或者收费垃圾
                Ran_Btn[Ran_Button].gameObject.SetActive(true);
            }
            else
            {
                // Weighted pick between buttons 0 and 1. In Rand, r runs from 1 to 100. Values 1
                // to 29 return 0, values 30 to 99 return 1, and 100 falls through to 0. That gives
                // 30 chances for button 0 and 70 for button 1.
                int btnIndex = MarkerGongNeng.Rand(new int[] { 30, 70 }, 100);
                Debug.Log("num:" + btnIndex);
                Ran_Btn[btnIndex].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Walks the running sum of the weights and returns the first index whose sum exceeds the roll.
    /// Because the test is strict, a roll equal to a running sum moves to the next bucket. A roll
    /// equal to the full sum falls through to 0, as does any call with an empty array.
    /// </summary>
    public static int Rand(int[] rate, int total)
    {
        var r = Random.Range(1, total + 1);
        var sum = 0;
        for (var i = 0; i < rate.Length; i++)
        {
            sum += rate[i];
            if (r < sum)
            {
                return i;
            }
        }

        return 0;
    }

    public void random_Shu()
    {
        // Quantity is 1 to 10. The can row is taken from Ran_LaJiTong, so random_LaJiTong must
        // already have run.
        Ran_ShuLiang = Random.Range(1, 11);
        ShuLiang.text = Ran_ShuLiang.ToString();
        MarkTonglist = LaJiTong[Ran_LaJiTong];
        // The +1 makes the maximum reachable. For example, with Min 3, Max 5, a quantity of 4 and
        // Gold rolled as 5, the text shows 20.
        Gold = Random.Range(MarkTonglist.GarbageCanValueMin, MarkTonglist.GarbageCanValueMax + 1);
        Gold_Text_num.text = ((Ran_ShuLiang * Gold)).ToString();
    }

    /// <summary>
    /// 出售
    /// </summary>
    public void OnClickBntSell()
    {
        Debug.Log("售出");
        // When guide step 13 finishes, the market panel closes and the next guide shows, and the
        // sale below still runs.
        if (GuideManager.Instance.FinishCurStep(GuideStep))
        {
            UIMgr.Instance.CloseUI(UIType.MarketPanel);
            GuideManager.Instance.ShowNextGuide(GuideStep);
        }
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);

        GarbageData gbData = null;
        Debug.Log(MarkTonglist);
        Debug.Log(MarkTonglist.Id);
        Debug.Log(GameManager.Instance.MData.GarbageList[0]);
        // Each success branch needs the can's Id and a stock in that slot at least equal to the
        // quantity. It then removes the quantity, pays quantity * Gold and locks the button. The
        // single & evaluates both sides every time.
        if (MarkTonglist.Id == 0 & GameManager.Instance.MData.GarbageList[0] >= Ran_ShuLiang)
        {
            gbData = new GarbageData();
            gbData.GarbageList[0] -= Ran_ShuLiang;
            GameManager.Instance.AddGarbageData(gbData);
            Debug.Log("垃圾数量:" + gbData.GarbageList[0]);

            GameManager.Instance.AddMoney(Ran_ShuLiang * Gold);
            Bnt_Sell.GetComponent<Button>().interactable = false;
            WanC_Sell.text = "已售出";
        }
        else if (MarkTonglist.Id == 1 & GameManager.Instance.MData.GarbageList[1] >= Ran_ShuLiang)
        {
            gbData = new GarbageData();
            gbData.GarbageList[1] -= Ran_ShuLiang;
            GameManager.Instance.AddGarbageData(gbData);
            Debug.Log("垃圾数量:" + gbData.GarbageList[1]);

            GameManager.Instance.AddMoney(Ran_ShuLiang * Gold);
                Bnt_Sell.GetComponent<Button>().interactable = false;
                WanC_Sell.text = "已售出";
            
        }
        else if (MarkTonglist.Id == 2 & GameManager.Instance.MData.GarbageList[2] >= Ran_ShuLiang)
        {
            gbData = new GarbageData();
            gbData.GarbageList[2] -= Ran_ShuLiang;
            GameManager.Instance.AddGarbageData(gbData);

            GameManager.Instance.AddMoney(Ran_ShuLiang * Gold);
                Bnt_Sell.GetComponent<Button>().interactable = false;
                WanC_Sell.text = "已售出";
            
        }
        else if (MarkTonglist.Id == 3 & GameManager.Instance.MData.GarbageList[3] >= Ran_ShuLiang)
        {
            gbData = new GarbageData();
            gbData.GarbageList[3] -= Ran_ShuLiang;
            GameManager.Instance.AddGarbageData(gbData);
            Debug.Log("垃圾数量:" + gbData.GarbageList[3]);

            GameManager.Instance.AddMoney(Ran_ShuLiang * Gold);
                Bnt_Sell.GetComponent<Button>().interactable = false;
                WanC_Sell.text = "已售出";
            
        }

        else if (MarkTonglist.Id == 0 & GameManager.Instance.MData.GarbageList[0] < Ran_ShuLiang)
        {
            MarketPanel.instance.TishiText_LaJi.SetActive(true);
            StartCoroutine(Tishi(0.3f));
        }

        else if (MarkTonglist.Id == 1 & GameManager.Instance.MData.GarbageList[1] < Ran_ShuLiang)
        {
            MarketPanel.instance.TishiText_LaJi.SetActive(true);
            StartCoroutine(Tishi(0.3f));
        }

        else if (MarkTonglist.Id == 2 & GameManager.Instance.MData.GarbageList[2] < Ran_ShuLiang)
        {
            MarketPanel.instance.TishiText_LaJi.SetActive(true);
            StartCoroutine(Tishi(0.3f));
        }

        else if (MarkTonglist.Id == 3 & GameManager.Instance.MData.GarbageList[3] < Ran_ShuLiang)
        {
            MarketPanel.instance.TishiText_LaJi.SetActive(true);
            StartCoroutine(Tishi(0.3f));
        }
        Debug.Log("金库总数量:" + GameManager.Instance.MData.MMoney);
    }
    /// <summary>
    /// 购买
    /// </summary>
    public void OnClickBntBuy()
    {
        Debug.Log("购买");

        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        // On the guided path Ran_LaJiTong keeps its default of 0, so this picks row 0, the same
        // row Start set.
        MarkTonglist = LaJiTong[Ran_LaJiTong];//拿存储的垃圾桶
        Debug.Log("金币的倍数:" + Gold);
        GarbageData gbData = null;
        Debug.Log(GameManager.Instance.MData.Level);
        // Needs money strictly greater than the cost, and free backpack space at least equal to
        // the quantity. For example, with a maximum of 50, 45 carried and a quantity of 6, the
        // free space is 5, so the test fails.
        if (GameManager.Instance.MData.MMoney >(Ran_ShuLiang * Gold)  && GameManager.Instance.MData.GetBackpackMax()-GameManager.Instance.MData.AllGarbage>=Ran_ShuLiang)
        {
            GameManager.Instance.AddMoney(-(Ran_ShuLiang * Gold));
            if (MarkTonglist.Id == 0)
            {
                gbData = new GarbageData();
                gbData.GarbageList[0] += Ran_ShuLiang;
                GameManager.Instance.AddGarbageData(gbData);
            }
            else if (MarkTonglist.Id == 1)
            {
                gbData = new GarbageData();
                gbData.GarbageList[1] += Ran_ShuLiang;
                GameManager.Instance.AddGarbageData(gbData);
            }
            else if (MarkTonglist.Id == 2)
            {
                gbData = new GarbageData();
                gbData.GarbageList[2] += Ran_ShuLiang;
                GameManager.Instance.AddGarbageData(gbData);
            }
            else
            {
                gbData = new GarbageData();
                gbData.GarbageList[3] += Ran_ShuLiang;
                GameManager.Instance.AddGarbageData(gbData);
            }
            Bnt_Buy.GetComponent<Button>().interactable = false;
            WanC_Buy.text = "已购买";
            
        }

        else if (GameManager.Instance.MData.MMoney < (Ran_ShuLiang * Gold))
        {
            MarketPanel.instance.TishiText.SetActive(true);
            StartCoroutine(Tishi(0.3f));
        }        

        

    }
    /// <summary>
    /// 收费
    /// </summary>
    public void OnClickBntShouFei()
    {
        Debug.Log("收费");
        // Needs only free backpack space. It pays the player quantity * Gold and adds the quantity
        // to slot 2 whatever the can's Id is. The sound plays only on success.
        if (GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage >= Ran_ShuLiang)
        {
            AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
            GarbageData gbData = null;
            GameManager.Instance.AddMoney(Ran_ShuLiang * Gold);
            gbData = new GarbageData();
            gbData.GarbageList[2] += Ran_ShuLiang;
            GameManager.Instance.AddGarbageData(gbData);
            Bnt_ShouFei.GetComponent<Button>().interactable = false;
            WanC_Btn3.text = "已处理";
        }
    }

    /// <summary>
    /// 处理付费
    /// </summary>
    public void OnClickBntFuFei()
    {
        Debug.Log("付费");

        //处理付费垃圾扣金币
        if (GameManager.Instance.MData.GarbageList[2] >= Ran_ShuLiang & GameManager.Instance.MData.MMoney > (Ran_ShuLiang * Gold))
        {
            AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
            GarbageData gbData = null;
            GameManager.Instance.AddMoney(-(Ran_ShuLiang * Gold));
            gbData = new GarbageData();
            gbData.GarbageList[2] -= Ran_ShuLiang;
            GameManager.Instance.AddGarbageData(gbData);
            Bnt_FuFei.GetComponent<Button>().interactable = false;
            WanC_Btn4.text = "已处理";
            return;
        }

        // The two hint checks are independent, so both hints can show from one click.
        if (GameManager.Instance.MData.MMoney < (Ran_ShuLiang * Gold))
        {
            MarketPanel.instance.TishiText.SetActive(true);
            StartCoroutine(Tishi(0.3f));
        }

        if (GameManager.Instance.MData.GarbageList[2] < Ran_ShuLiang)
        {
            MarketPanel.instance.TishiText_LaJi.SetActive(true);
            StartCoroutine(Tishi(0.3f));
        }
    }

    /// <summary>
    /// Waits the given time and then hides both hints, whichever one was shown. Each failed click
    /// starts its own coroutine.
    /// </summary>
    IEnumerator Tishi(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        MarketPanel.instance.TishiText.SetActive(false);
        MarketPanel.instance.TishiText_LaJi.SetActive(false);
    }
}
