/*
 * Offers one random hazardous-waste deal per Start: a town name, an amount from 1 to 10 and a unit
 * price drawn from garbage-can entry 2, displayed as amount times price. Bnt_ShouFei takes the
 * waste in for that gold if the backpack has room, Bnt_FuFei pays that gold to hand the amount
 * over, and each button disables itself after one success. A failed payment flashes MarketPanel's
 * warning texts for 0.3 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PriroNex;
public class HarmfulWaste : MonoBehaviour
{
    public Dictionary<int, Townlist> TownListss = new Dictionary<int, Townlist>();
    public Dictionary<int, Garbagecanlist> LaJiTong = new Dictionary<int, Garbagecanlist>();
    Townlist MarkTownlist;
    Garbagecanlist MarkTonglist;


    public Text ZhenMing;

    public Text ShuLiang;


    public Sprite[] BeiJingBan;

    public Button[] Ran_Btn;

    public Button Bnt_ShouFei;

    public Button Bnt_FuFei;

    public Image lajit;

    public Text WanC_Btn3;
    public Text WanC_Btn4;
    public Text Gold_Text_num;


    public const int GuideStep = 13;


    int Ran_LaJiTong;
    int Ran_ZhenMing;
    int Ran_ShuLiang;
    int Ran_Button;
    
    
    
    
    public GarbageData mData;


    int Gold = 0;



    // Use this for initialization
    void Start()
    {
        TownListss = ExcelDataManager.Instance.mTownlistSerialize.DicTownlists;
        LaJiTong = ExcelDataManager.Instance.mGarbagecanlistSerialize.DicGarbagecanlists;
        random_Name();

        random_Shu();
        Bnt_ShouFei.onClick.AddListener(() => OnClickBntShouFei());
        Bnt_FuFei.onClick.AddListener(() => OnClickBntFuFei());

        if (GuideManager.Instance.CheckShowGuide(GuideStep))
            {
                Debug.Log("Go12");
                GuideManager.Instance.ShowGuide(GuideStep);
                // Sets PlayerPrefs key ISF5 to 1 each time guide step 13 is shown.
                PlayerPrefs.SetInt("ISF5", 1);
        }




    }

    //随机获取城市名字
    public void random_Name()
    {
        // Integer Random.Range excludes its upper bound, so with GuideStep 13 the town id is 1 to
        // 12; changing GuideStep changes this range too.
        Ran_ZhenMing =UnityEngine.Random.Range(1, GuideStep);
            MarkTownlist = TownListss[Ran_ZhenMing];
            ZhenMing.text = MarkTownlist.TownName;

    }
    //随机显示按钮
    public void Random_Btn()
    {
        // Levels 2 to 6 show button 3, levels 7 to 10 show button 2 or 3 at random, and other
        // levels show none.
        if (GameManager.Instance.MData.Level >= 2 & GameManager.Instance.MData.Level < 4)
        {
            Ran_Btn[3].gameObject.SetActive(true);
        }
        if (GameManager.Instance.MData.Level >= 4 & GameManager.Instance.MData.Level < 7)
        {
            Ran_Btn[3].gameObject.SetActive(true);
        }
        if (GameManager.Instance.MData.Level >= 7 & GameManager.Instance.MData.Level < 11)
        {
            Ran_Button = UnityEngine.Random.Range(2, 4);
            Ran_Btn[Ran_Button].gameObject.SetActive(true);
        }
    }
    //随机数量
    public void random_Shu()
    {
        Ran_ShuLiang = UnityEngine.Random.Range(1, 11);
        ShuLiang.text = Ran_ShuLiang.ToString();
        MarkTonglist = LaJiTong[Ran_LaJiTong + 1];
        // The +1 makes the max price reachable: min 5, max 8 and amount 3 give a price of 5 to 8
        // and a shown total of 15 to 24.
        Gold = UnityEngine.Random.Range(LaJiTong[2].GarbageCanValueMin, LaJiTong[2].GarbageCanValueMax + 1);
        Gold_Text_num.text = (Ran_ShuLiang * Gold).ToString();
    }


    public void OnClickBntShouFei()
    {


        // Free space must hold the amount: max 50, held 45 and amount 5 is taken, amount 6 is
        // refused, and nothing is shown on refusal.
        if ((GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage) >= Ran_ShuLiang)
        {
            AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
            GarbageData data = null;
            GameManager.Instance.AddMoney(Ran_ShuLiang * Gold);
            data = new GarbageData();
            // Slot 2 of GarbageList is the garbage kind this offer trades; the change goes to
            // AddGarbageData in a new GarbageData.
            data.GarbageList[2] += Ran_ShuLiang;
            GameManager.Instance.AddGarbageData(data);
            Bnt_ShouFei.GetComponent<Button>().interactable = false;
            WanC_Btn3.text = "已处理";

        }

    }


    public void OnClickBntFuFei()
    {
        if (GameManager.Instance.MData.GarbageList[2] >= Ran_ShuLiang & GameManager.Instance.MData.MMoney >= Ran_ShuLiang * Gold)
        {
            AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
            GarbageData data = null;
            GameManager.Instance.AddMoney(- (Ran_ShuLiang * Gold));
            data = new GarbageData();
            data.GarbageList[2] -= Ran_ShuLiang;
            GameManager.Instance.AddGarbageData(data);
            Bnt_FuFei.GetComponent<Button>().interactable = false;
            WanC_Btn4.text = "已处理";
            return;
        }
       
        // Each shortage shows its own text and starts its own Tishi; both can show at once, and
        // the first Tishi to finish hides both.
        if (GameManager.Instance.MData.MMoney < Ran_ShuLiang * Gold)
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

    private IEnumerator Tishi(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        MarketPanel.instance.TishiText.SetActive(false);
        MarketPanel.instance.TishiText_LaJi.SetActive(false);
    }
}
