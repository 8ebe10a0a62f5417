/*
 * Drives the floating icon above one building. It places the icon over the building on screen,
 * picks its sprite and guide prompts from the building's state, and opens the matching panel when
 * tapped. The same tap also advances a numbered tip stored in PlayerPrefs. The bubble button
 * (OnTextClick) rolls a reward for the current tip id into Xmultiple and Ran_Type, and the prize
 * button (OnPrize) pays that same reward out, so for a given tip OnTextClick must run before
 * OnPrize. Event listeners for position updates, forced hiding and guide steps are active only
 * while the component is enabled, and Init must supply the building before any state-driven method
 * reads _building.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using PriroNex;
using Random = UnityEngine.Random;

public class BuildingIcon : MonoBehaviour
{
    /// <summary>
    /// Guide step ids passed to GuideManager for the road, guide and upgrade prompts; OnClickBtn
    /// finishes the step that matches the state it handles.
    /// </summary>
    public const int GuideStep_Road = 19;
    public const int GuideStep_Guide = 21;
    public const int GuideStep_Upgrade = 26;
    public Image Image;
    public Image Image_Remind;
    public Button Button;
    public Image GoldImage;
    public Image Warehouse;
    public Image House;
    public Image Image_TIPS;
    public Text Text_TIPS;
    public Button Btn_TIPS;
    /// <summary>
    /// Tip table keyed by tip id; TIPS_TEXT reads Content and OnTextClick reads TIPSValue for the
    /// current tipId.
    /// </summary>
    public Dictionary<int, TIPSlist> tipslist;
    /// <summary>
    /// Current tip id, set only by TIPS_TEXT and normally in 1..34; OnTextClick and OnPrize both
    /// branch on it, so it must not change between the two clicks.
    /// </summary>
    private int tipId;
    /// <summary>
    /// Saved visibility of the icon (Image_enabled) and of the tip bubble (Image_TIPS_), written by
    /// TIPSOnClick and OnTextClick so HideIcon(false) can restore them while the tip sprite is
    /// shown.
    /// </summary>
    public bool Image_enabled;
    public bool Image_TIPS_;
    public Image Image_Prize;
    /// <summary>
    /// Reward quantity rolled by OnTextClick, shown in Xmultiple_Text and paid out by OnPrize.
    /// </summary>
    private int Xmultiple;
    /// <summary>
    /// Roll in 1..5 made for tips 13, 16 and 24; it selects the reward kind in OnTextClick and must
    /// stay unchanged until OnPrize reads it.
    /// </summary>
    public int Ran_Type;
    /// <summary>
    /// Tables keyed by row id; OnTextClick reads rows 1 to 3 of LaJiTong and rows 11 and 16 of
    /// mProduct, so those rows must exist.
    /// </summary>
    public Dictionary<int, Garbagecanlist> LaJiTong;
    public Dictionary<int, ProductData> mProduct;
    public Image Prize;
    public Text Xmultiple_Text;
    public Button Btn_Prize;
    [SerializeField]
    private Building _building;

    private Tween _tween;
    private bool isAddlistenerUpgrade;
    /// <summary>
    /// Set by HideIcon; while true, UpdateImage leaves Image disabled.
    /// </summary>
    private bool isHide = false;//是否强制隐藏

    private void Awake()
    {
        // Both listeners run on each tap in the order added: OnClickBtn starts the camera move,
        // then TIPSOnClick advances the tip counter, so every tap on the icon moves on to the next
        // tip.
        Button.onClick.AddListener(OnClickBtn);
        Button.onClick.AddListener(TIPSOnClick);
        Btn_TIPS.onClick.AddListener(OnTextClick);
        Btn_Prize.onClick.AddListener(OnPrize);

        // The tables are cached once here, so ExcelDataManager must already hold them when Awake
        // runs.
        tipslist = ExcelDataManager.Instance.mTIPSlistSerialize.DicTIPSlists;
        LaJiTong = ExcelDataManager.Instance.mGarbagecanlistSerialize.DicGarbagecanlists;
        mProduct = ExcelDataManager.Instance.mProductDataSerialize.DicProductDatas;
    }

    private void OnClickBtn()
    {
        // The state is read inside the callback passed to SetTargetPos, so the panel chosen
        // reflects the state when the callback runs; any state other than these three opens
        // nothing.
        CameraController.Instance.SetTargetPos(_building.transform.position, () =>
          {
              switch (_building.mBuildingPosData.mBuildingState)
              {
                  case BuildingState.Guide:
                      GuideManager.Instance.FinishCurStep(GuideStep_Guide);
                      UIMgr.Instance.OpenUI(UIType.VideoPlayerPanel, OpenUIMsgType.None, _building);
                    break;
                  case BuildingState.CanUpgrade:
                      GuideManager.Instance.FinishCurStep(GuideStep_Upgrade);
                      UIMgr.Instance.OpenUI(UIType.BuildingUpgradePanel, OpenUIMsgType.UpgradeBuildingCostMoney, _building);
                    break;
                  case BuildingState.UnRoad:
                      GuideManager.Instance.FinishCurStep(GuideStep_Road);
                      UIMgr.Instance.OpenUI(UIType.RoadPanel, OpenUIMsgType.None, _building);
                    break;
              }
          });
    }

    private void OnTextClick()
    {
        Image_TIPS.gameObject.SetActive(false);//自动关闭bubble弹窗
        Image_TIPS_ = false;
        Image_Prize.gameObject.SetActive(true);
        Prize.gameObject.SetActive(true);
        // Prize starts at the House image at full size, undoing the shrink to zero left by the
        // previous DoAnimation.
        Prize.transform.position = House.transform.position;
        Prize.transform.localScale = new Vector3(1, 1, 1);
        Debug.Log("几号"+tipId);
        switch (tipId)
        {
            case 2:
                // Random.Range with ints excludes the upper bound, hence the +1 so
                // GarbageCanValueMax can be drawn. The quantity is how many cans of that value fit
                // into the tip's TIPSValue, rounded down: TIPSValue 100 with a can value of 30
                // gives floor(3.33) = 3.
                int kitchenCanValue = Random.Range(LaJiTong[1].GarbageCanValueMin, LaJiTong[1].GarbageCanValueMax + 1);
                Xmultiple = (int)Math.Floor((double)tipslist[tipId].TIPSValue / kitchenCanValue);
                ResourceMgr.Instance.LoadSprite("LaJiTong-02", (Sprite sprite) => { Prize.sprite = sprite; });
                Prize.gameObject.SetActive(true);
                Xmultiple_Text.text = Xmultiple.ToString();
                break;
        case 5:
            // Same rule as tip 2, drawing from can row 2.
            int harmfulCanValue = Random.Range(LaJiTong[2].GarbageCanValueMin, LaJiTong[2].GarbageCanValueMax + 1);
            Xmultiple = (int)Math.Floor((double)tipslist[tipId].TIPSValue / harmfulCanValue);
            Prize.gameObject.SetActive(true);
            ResourceMgr.Instance.LoadSprite("LaJiTong-03", (Sprite sprite) => { Prize.sprite = sprite; });
            Xmultiple_Text.text = Xmultiple.ToString();
            break;
        case 9:
            // Divides by the base ProductValue of row 11 only; OnPrize pays each unit at a
            // level-adjusted value, so the quantity and the payout use different unit values.
            Xmultiple = (int)Math.Floor((double)tipslist[tipId].TIPSValue / mProduct[11].ProductValue);
            Prize.gameObject.SetActive(true);
            ResourceMgr.Instance.LoadSprite("11dianli1", (Sprite sprite) => { Prize.sprite = sprite; });
            Xmultiple_Text.text = Xmultiple.ToString();
            break;
        case 13:
            // Range(1, 6) yields 1..5. Roll 1 gives a fixed 200 gold; rolls 2 and 5 use can row 1,
            // roll 3 uses row 2, and roll 4 uses row 3 with the LaJiTong-02 sprite. The roll stays
            // in Ran_Type for OnPrize.
            Ran_Type = UnityEngine.Random.Range(1, 6);
            Prize.gameObject.SetActive(true);
            if (Ran_Type == 1)
            {
                Xmultiple = 200;
                ResourceMgr.Instance.LoadSprite("gold", (Sprite sprite) => { Prize.sprite = sprite; });
            }
            if (Ran_Type == 2)
            {
                int canValue = Random.Range(LaJiTong[1].GarbageCanValueMin, LaJiTong[1].GarbageCanValueMax + 1);
                Xmultiple = (int)Math.Floor((double)tipslist[tipId].TIPSValue / canValue);
                ResourceMgr.Instance.LoadSprite("LaJiTong-02", (Sprite sprite) => { Prize.sprite = sprite; });
            }
            if (Ran_Type == 3)
            {
                int canValue = Random.Range(LaJiTong[2].GarbageCanValueMin, LaJiTong[2].GarbageCanValueMax + 1);
                Xmultiple = (int)Math.Floor((double)tipslist[tipId].TIPSValue / canValue);
                ResourceMgr.Instance.LoadSprite("LaJiTong-03", (Sprite sprite) => { Prize.sprite = sprite; });
            }
            if (Ran_Type == 4)
            {
                    int canValue = Random.Range(LaJiTong[3].GarbageCanValueMin, LaJiTong[3].GarbageCanValueMax + 1);
                    Xmultiple = (int)Math.Floor((double)tipslist[tipId].TIPSValue / canValue);
                ResourceMgr.Instance.LoadSprite("LaJiTong-02", (Sprite sprite) => { Prize.sprite = sprite; });
            }
            if (Ran_Type == 5) {
                int canValue = Random.Range(LaJiTong[1].GarbageCanValueMin, LaJiTong[1].GarbageCanValueMax + 1);
                Xmultiple = (int)Math.Floor((double)tipslist[tipId].TIPSValue / canValue);
                ResourceMgr.Instance.LoadSprite("LaJiTong-02", (Sprite sprite) => { Prize.sprite = sprite; });
            }
            Xmultiple_Text.text = Xmultiple.ToString();
            break;
        case 16:
            // Same five-way roll and outcomes as tip 13.
            Ran_Type = UnityEngine.Random.Range(1, 6);
            Prize.gameObject.SetActive(true);
            if (Ran_Type == 1)
            {
                Xmultiple = 200;
                ResourceMgr.Instance.LoadSprite("gold", (Sprite sprite) => { Prize.sprite = sprite; });
            }
            if (Ran_Type == 2)
            {
                int canValue = Random.Range(LaJiTong[1].GarbageCanValueMin, LaJiTong[1].GarbageCanValueMax + 1);
                Xmultiple = (int)Math.Floor((double)tipslist[tipId].TIPSValue / canValue);
                ResourceMgr.Instance.LoadSprite("LaJiTong-02", (Sprite sprite) => { Prize.sprite = sprite; });
            }
            if (Ran_Type == 3)
            {
                int canValue = Random.Range(LaJiTong[2].GarbageCanValueMin, LaJiTong[2].GarbageCanValueMax + 1);
                Xmultiple = (int)Math.Floor((double)tipslist[tipId].TIPSValue / canValue);
                ResourceMgr.Instance.LoadSprite("LaJiTong-03", (Sprite sprite) => { Prize.sprite = sprite; });
            }
            if (Ran_Type == 4)
            {
                int canValue = Random.Range(LaJiTong[3].GarbageCanValueMin, LaJiTong[3].GarbageCanValueMax + 1);
                Xmultiple = (int)Math.Floor((double)tipslist[tipId].TIPSValue / canValue);
                ResourceMgr.Instance.LoadSprite("LaJiTong-02", (Sprite sprite) => { Prize.sprite = sprite; });
            }
            if (Ran_Type == 5)
            {
                int canValue = Random.Range(LaJiTong[1].GarbageCanValueMin, LaJiTong[1].GarbageCanValueMax + 1);
                Xmultiple = (int)Math.Floor((double)tipslist[tipId].TIPSValue / canValue);
                ResourceMgr.Instance.LoadSprite("LaJiTong-02", (Sprite sprite) => { Prize.sprite = sprite; });
            }
            Xmultiple_Text.text = Xmultiple.ToString();
            break;
        case 19:
            // Same quantity rule as tip 9, measured against product row 16.
            Xmultiple = (int)Math.Floor((double)tipslist[tipId].TIPSValue / mProduct[16].ProductValue);
            Prize.gameObject.SetActive(true);
            ResourceMgr.Instance.LoadSprite("16gongyuanliao", (Sprite sprite) => { Prize.sprite = sprite; });
            Xmultiple_Text.text = Xmultiple.ToString();
            break;
        case 21:
            // Fixed gold amounts: tip 21 shows 200, tips 30 and 33 show 500, and OnPrize pays the
            // same fixed sums.
            Xmultiple = 200;
            ResourceMgr.Instance.LoadSprite("gold", (Sprite sprite) => { Prize.sprite = sprite; });
            Prize.gameObject.SetActive(true);
            Xmultiple_Text.text = Xmultiple.ToString();
            break;
        case 24:
            // Same five-way roll and outcomes as tips 13 and 16.
            Ran_Type = UnityEngine.Random.Range(1, 6);
            Prize.gameObject.SetActive(true);
            if (Ran_Type == 1)
            {
                Xmultiple = 200;
                ResourceMgr.Instance.LoadSprite("gold", (Sprite sprite) => { Prize.sprite = sprite; });
            }
            if (Ran_Type == 2)
            {
                int canValue = Random.Range(LaJiTong[1].GarbageCanValueMin, LaJiTong[1].GarbageCanValueMax + 1);
                Xmultiple = (int)Math.Floor((double)tipslist[tipId].TIPSValue / canValue);
                ResourceMgr.Instance.LoadSprite("LaJiTong-02", (Sprite sprite) => { Prize.sprite = sprite; });
            }
            if (Ran_Type == 3)
            {
                int canValue = Random.Range(LaJiTong[2].GarbageCanValueMin, LaJiTong[2].GarbageCanValueMax + 1);
                Xmultiple = (int)Math.Floor((double)tipslist[tipId].TIPSValue / canValue);
                ResourceMgr.Instance.LoadSprite("LaJiTong-03", (Sprite sprite) => { Prize.sprite = sprite; });
            }
            if (Ran_Type == 4)
            {
                int canValue = Random.Range(LaJiTong[3].GarbageCanValueMin, LaJiTong[3].GarbageCanValueMax + 1);
                Xmultiple = (int)Math.Floor((double)tipslist[tipId].TIPSValue / canValue);
                ResourceMgr.Instance.LoadSprite("LaJiTong-02", (Sprite sprite) => { Prize.sprite = sprite; });
            }
            if (Ran_Type == 5)
            {
                int canValue = Random.Range(LaJiTong[1].GarbageCanValueMin, LaJiTong[1].GarbageCanValueMax + 1);
                Xmultiple = (int)Math.Floor((double)tipslist[tipId].TIPSValue / canValue);
                ResourceMgr.Instance.LoadSprite("LaJiTong-02", (Sprite sprite) => { Prize.sprite = sprite; });
            }
            Xmultiple_Text.text = Xmultiple.ToString();
            break;
        case 30:
            Xmultiple = 500;
            ResourceMgr.Instance.LoadSprite("gold", (Sprite sprite) => { Prize.sprite = sprite; });
            Prize.gameObject.SetActive(true);
            Xmultiple_Text.text = Xmultiple.ToString();
            break;
        case 33:
            Xmultiple = 500;
            ResourceMgr.Instance.LoadSprite("gold", (Sprite sprite) => { Prize.sprite = sprite; });
            Prize.gameObject.SetActive(true);
            Xmultiple_Text.text = Xmultiple.ToString();
            break;
        default:
            // Tips without a reward close the prize panel and hide Prize at once.
            Image_Prize.gameObject.SetActive(false);
            Prize.gameObject.SetActive(false);
            TIPS_Prefab.instance.IsShow = true;//手动开启需要延时出现的bubble弹窗
            break;
    }
    }
    /// <summary>
    /// Pays out the reward OnTextClick prepared, using the same tipId, Xmultiple and Ran_Type. On
    /// success it closes the prize panel, lets the delayed bubble show again and flies Prize to the
    /// warehouse image for garbage or to the gold image for money.
    /// </summary>
    public void OnPrize()
    {
        Debug.Log("仓库最大值" + GameManager.Instance.MData.GetBackpackMax());
        switch (tipId)
        {
            case 2:
                // Garbage is granted only if free capacity strictly exceeds the quantity: a
                // maximum of 100 with 90 held leaves 10, which does not admit Xmultiple 10. When
                // refused, nothing changes and the panel stays open, so the player can tap again
                // later.
                if (GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage > Xmultiple)
                {
                    // A fresh GarbageData carries only this reward; slot 0 receives tip 2's
                    // garbage and slot 1 tip 5's.
                    GarbageData garbageData = new GarbageData();
                    garbageData.GarbageList[0] += Xmultiple;
                    GameManager.Instance.AddGarbageData(garbageData);
                    Image_Prize.gameObject.SetActive(false);
                    TIPS_Prefab.instance.IsShow = true;
                    DoAnimation(Warehouse.transform.position);
                }
                break;
            case 5:
                if (GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage > Xmultiple)
                {
                    GarbageData garbageData = new GarbageData();
                    garbageData.GarbageList[1] += Xmultiple;
                    GameManager.Instance.AddGarbageData(garbageData);
                    Image_Prize.gameObject.SetActive(false);
                    TIPS_Prefab.instance.IsShow = true;
                    DoAnimation(Warehouse.transform.position);
                }
                break;
            case 9:
                // The unit value adds the building level times the BUIDINGLEVELNumber constant:
                // ProductValue 10, level 2 and a constant of 5 give 20 per unit, so Xmultiple 3
                // pays 60 money.
                int power = mProduct[11].ProductValue + _building.mBuildingPosData.level *
                            Util.GetConstNumber("BUIDINGLEVELNumber");
                GameManager.Instance.AddMoney(power * Xmultiple);
                Image_Prize.gameObject.SetActive(false);
                TIPS_Prefab.instance.IsShow = true;
                DoAnimation(GoldImage.transform.position);
                break;
            case 13:
                // At most one of these five checks matches because Ran_Type holds a single value;
                // rolls 2, 4 and 5 add to garbage slot 0 and roll 3 to slot 1.
                if (Ran_Type == 1)
                {
                    // Gold is a fixed 200, matching the amount shown, and needs no capacity check.
                    GameManager.Instance.AddMoney(200);
                    Image_Prize.gameObject.SetActive(false);
                    TIPS_Prefab.instance.IsShow = true;
                    DoAnimation(GoldImage.transform.position);
                }
                if (Ran_Type == 2 && GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage > Xmultiple)
                {
                    GarbageData garbageData = new GarbageData();
                    garbageData.GarbageList[0] += Xmultiple;
                    GameManager.Instance.AddGarbageData(garbageData);
                    Image_Prize.gameObject.SetActive(false);
                    TIPS_Prefab.instance.IsShow = true;
                    DoAnimation(Warehouse.transform.position);
                }
                if (Ran_Type == 3 && GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage > Xmultiple)
                {
                    GarbageData garbageData = new GarbageData();
                    garbageData.GarbageList[1] += Xmultiple;
                    GameManager.Instance.AddGarbageData(garbageData);
                    Image_Prize.gameObject.SetActive(false);
                    TIPS_Prefab.instance.IsShow = true;
                    DoAnimation(Warehouse.transform.position);
                }
                if (Ran_Type == 4 && GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage > Xmultiple)
                {
                    GarbageData garbageData = new GarbageData();
                    garbageData.GarbageList[0] += Xmultiple;
                    GameManager.Instance.AddGarbageData(garbageData);
                    Image_Prize.gameObject.SetActive(false);
                    TIPS_Prefab.instance.IsShow = true;
                    DoAnimation(Warehouse.transform.position);
                }
                if (Ran_Type == 5 && GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage > Xmultiple)
                {
                    GarbageData garbageData = new GarbageData();
                    garbageData.GarbageList[0] += Xmultiple;
                    GameManager.Instance.AddGarbageData(garbageData);
                    Image_Prize.gameObject.SetActive(false);
                    TIPS_Prefab.instance.IsShow = true;
                    DoAnimation(Warehouse.transform.position);
                }
                break;
            case 16:
                // Same branches as tip 13.
                if (Ran_Type == 1)
                {
                    GameManager.Instance.AddMoney(200);
                    Image_Prize.gameObject.SetActive(false);
                    TIPS_Prefab.instance.IsShow = true;
                    DoAnimation(GoldImage.transform.position);
                }
                if (Ran_Type == 2 && GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage > Xmultiple)
                {
                    GarbageData garbageData = new GarbageData();
                    garbageData.GarbageList[0] += Xmultiple;
                    GameManager.Instance.AddGarbageData(garbageData);
                    Image_Prize.gameObject.SetActive(false);
                    TIPS_Prefab.instance.IsShow = true;
                    DoAnimation(Warehouse.transform.position);
                }
                if (Ran_Type == 3 && GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage > Xmultiple)
                {
                    GarbageData garbageData = new GarbageData();
                    garbageData.GarbageList[1] += Xmultiple;
                    GameManager.Instance.AddGarbageData(garbageData);
                    Image_Prize.gameObject.SetActive(false);
                    TIPS_Prefab.instance.IsShow = true;
                    DoAnimation(Warehouse.transform.position);
                }
                if (Ran_Type == 4 && GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage > Xmultiple)
                {
                    GarbageData garbageData = new GarbageData();
                    garbageData.GarbageList[0] += Xmultiple;
                    GameManager.Instance.AddGarbageData(garbageData);
                    Image_Prize.gameObject.SetActive(false);
                    TIPS_Prefab.instance.IsShow = true;
                    DoAnimation(Warehouse.transform.position);
                }
                if (Ran_Type == 5 && GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage > Xmultiple)
                {
                    GarbageData garbageData = new GarbageData();
                    garbageData.GarbageList[0] += Xmultiple;
                    GameManager.Instance.AddGarbageData(garbageData);
                    Image_Prize.gameObject.SetActive(false);
                    TIPS_Prefab.instance.IsShow = true;
                    DoAnimation(Warehouse.transform.position);
                }
                break;
            case 19:
                // Same level-adjusted payout as tip 9, based on product row 16.
                int rawMaterialValue = mProduct[16].ProductValue + _building.mBuildingPosData.level *
                            Util.GetConstNumber("BUIDINGLEVELNumber");
                GameManager.Instance.AddMoney(rawMaterialValue * Xmultiple);
                Image_Prize.gameObject.SetActive(false);
                TIPS_Prefab.instance.IsShow = true;
                DoAnimation(GoldImage.transform.position);
                break;
            case 21:
                GameManager.Instance.AddMoney(200);
                Image_Prize.gameObject.SetActive(false);
                TIPS_Prefab.instance.IsShow = true;
                DoAnimation(GoldImage.transform.position);
                break;
            case 24:
                // Same branches as tips 13 and 16.
                if (Ran_Type == 1)
                {
                    GameManager.Instance.AddMoney(200);
                    Image_Prize.gameObject.SetActive(false);
                    TIPS_Prefab.instance.IsShow = true;
                    DoAnimation(GoldImage.transform.position);
                }
                if (Ran_Type == 2 && GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage > Xmultiple)
                {
                    GarbageData garbageData = new GarbageData();
                    garbageData.GarbageList[0] += Xmultiple;
                    GameManager.Instance.AddGarbageData(garbageData);
                    Image_Prize.gameObject.SetActive(false);
                    TIPS_Prefab.instance.IsShow = true;
                    DoAnimation(Warehouse.transform.position);
                }
                if (Ran_Type == 3 && GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage > Xmultiple)
                {
                    GarbageData garbageData = new GarbageData();
                    garbageData.GarbageList[1] += Xmultiple;
                    GameManager.Instance.AddGarbageData(garbageData);
                    Image_Prize.gameObject.SetActive(false);
                    TIPS_Prefab.instance.IsShow = true;
                    DoAnimation(Warehouse.transform.position);
                }
                if (Ran_Type == 4 && GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage > Xmultiple)
                {
                    GarbageData garbageData = new GarbageData();
                    garbageData.GarbageList[0] += Xmultiple;
                    GameManager.Instance.AddGarbageData(garbageData);
                    Image_Prize.gameObject.SetActive(false);
                    TIPS_Prefab.instance.IsShow = true;
                    DoAnimation(Warehouse.transform.position);
                }
                if (Ran_Type == 5 && GameManager.Instance.MData.GetBackpackMax() - GameManager.Instance.MData.AllGarbage > Xmultiple)
                {
                    GarbageData garbageData = new GarbageData();
                    garbageData.GarbageList[0] += Xmultiple;
                    GameManager.Instance.AddGarbageData(garbageData);
                    Image_Prize.gameObject.SetActive(false);
                    TIPS_Prefab.instance.IsShow = true;
                    DoAnimation(Warehouse.transform.position);
                }
                break;
            case 30:
                GameManager.Instance.AddMoney(500);
                Image_Prize.gameObject.SetActive(false);
                TIPS_Prefab.instance.IsShow = true;
                DoAnimation(GoldImage.transform.position);
                break;
            case 33:
                GameManager.Instance.AddMoney(500);
                Image_Prize.gameObject.SetActive(false);
                TIPS_Prefab.instance.IsShow = true;
                DoAnimation(GoldImage.transform.position);
                break;
            default:
                Image_Prize.gameObject.SetActive(false);
                TIPS_Prefab.instance.IsShow = true;//手动开启需要延时出现的bubble弹窗
                break;
    }

    }

    /// <summary>
    /// Paired with OnDisable, so a disabled icon receives no position, hide or guide events.
    /// ModifyPos and HideIcon both route to HideIcon, which acts only on a bool payload.
    /// </summary>
    private void OnEnable()
    {
        EventManager.AddListener(EventType.UpdateUIPos, UpdateUIPos);
        EventManager.AddListener(EventType.ModifyPos, HideIcon);
        EventManager.AddListener(EventType.HideIcon, HideIcon);
        EventManager.AddListener(EventType.Guide, Guide);
    }

    private void OnDisable()
    {
        EventManager.RemoveListener(EventType.UpdateUIPos, UpdateUIPos);
        EventManager.RemoveListener(EventType.ModifyPos, HideIcon);
        EventManager.RemoveListener(EventType.HideIcon, HideIcon);
        EventManager.RemoveListener(EventType.Guide, Guide);
    }

    /// <summary>
    /// Reacts only to guide events carrying an int step. The upgrade branch does not compare the
    /// step, so any int guide event can show the upgrade prompt for a building in CanUpgrade when
    /// CheckShowGuide(GuideStep_Upgrade) is true; the guide branch needs step 21 exactly.
    /// </summary>
    private void Guide(object obj)
    {
        if(obj is int step){
        if (_building.mBuildingPosData.mBuildingState ==  BuildingState.CanUpgrade && GuideManager.Instance.CheckShowGuide(GuideStep_Upgrade))
        {
            // Image is enabled before ShowHand points at its rectTransform.
            Image.enabled = true;
            GuideManager.Instance.ShowGuide(GuideStep_Upgrade);
            GuideManager.Instance.ShowHand(Image.rectTransform);
            CameraController.Instance.SetTargetPos(_building.transform.position);
        }
        else if(step == GuideStep_Guide && _building.mBuildingPosData.mBuildingState == BuildingState.Guide)
        {
            // The hand and the camera move only when ShowGuide reports that it showed the step.
            if(GuideManager.Instance.ShowGuide(GuideStep_Guide))
            {
                GuideManager.Instance.ShowHand(Image.rectTransform);
                CameraController.Instance.SetTargetPos(_building.transform.position);
            }
        }
}
    }
    /// <summary>
    /// 强制隐藏
    /// </summary>
    /// <param name="obj">是否强制隐藏</param>
    private void HideIcon(object obj)
    {
        // Any payload other than a bool is ignored and leaves isHide unchanged.
        if(obj is bool isHide)
        {
            this.isHide = isHide;
            if(isHide == true)
            {
                Image.enabled = false;
                Image_TIPS.gameObject.SetActive(false);
            }
            else
            {
                // On un-hide, visibility is recomputed from the building state; while the tip
                // sprite is shown the saved flags take over, so an open bubble reappears and the
                // icon stays off.
                Image.enabled = CheckShow(_building.mBuildingPosData.mBuildingState);
                if (Image.sprite.name == "TIPSOnClick(Clone)")
                {
                    Image.enabled = Image_enabled;
                    Image_TIPS.gameObject.SetActive(Image_TIPS_);

                }
            }
        }       
    }

    /// <summary>
    /// Projects the building's world position to screen with Camera.main, then back to a world
    /// point on the UI root's plane through the UI camera, so the icon follows the building as the
    /// camera moves. Does nothing until Init sets _building.
    /// </summary>
    public void UpdateUIPos(object obj)
    {
        if (_building != null)
        {
            Vector3 screenPos = Camera.main.WorldToScreenPoint(_building.transform.position);
            Vector3 worldPos;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(UIMgr.Instance.GetComponent<RectTransform>(), screenPos, UIMgr.Instance.UICamera, out worldPos);
            transform.position = worldPos;
            // The offset, in the parent's local units, places the icon 50 to the right of and 240
            // above the projected point.
            transform.localPosition += new Vector3(50, 240, 0);

        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(Building building)
    {
        // Must run before the other state methods; the button name built here also forms the
        // PlayerPrefs key UpdateImage checks for the button animation.
        _building = building;
        _building.SetStateIcon(this);
        Button.name = "BuildingIcon" + _building.mBuildingPosData.id.ToString();
        UpdateUIPos(null);
        UpdateImage(_building.mBuildingPosData.mBuildingState);
    }


    /// <summary>
    /// Returns whether the icon should be visible for a state, following the choices UpdateImage
    /// makes: Guide and UnRoad show, UnGenrating hides, CanUpgrade shows only while
    /// CheckGuidStep(GuideStep_Upgrade) is false, and any other state gives false.
    /// </summary>
    public bool CheckShow(BuildingState state)
    {
        bool result = false;
        switch (state)
        {
            case BuildingState.UnGenrating:
                result = false;
                break;
            case BuildingState.Guide:
                result = true;
                break;
            case BuildingState.UnRoad:
                result = true;
                break;
            case BuildingState.CanUpgrade:
                if (!GuideManager.Instance.CheckGuidStep(GuideStep_Upgrade))
                {
                    result = true;
                }
                break;
        }

        return result;
    }

    /// <summary>
    /// Sets the icon for the building's state and, when the matching guide step is due, shows its
    /// guide hand and moves the camera to the building.
    /// </summary>
    public void UpdateImage(BuildingState state)
    {
        // The building's own UnGenrating display is cleared first, so only the UnGenrating case
        // turns it back on.
        _building.UnShowUnGenratingState();
        string spriteName = "";
        switch (state)
        {
            case BuildingState.Guide:
                if (GuideManager.Instance.CheckShowGuide(BuildingIcon.GuideStep_Guide))
                {
                    CameraController.Instance.SetYAxis(YAxisType.Far);
                    GuideManager.Instance.ShowGuide(GuideStep_Guide);
                    GuideManager.Instance.ShowHand(Image.rectTransform);
                    CameraController.Instance.SetTargetPos(_building.transform.position);
                }
                spriteName = "xuexiliuchengdonghua";
                Image.raycastTarget = true;
                Debug.Log(Image.sprite.name);
                break;
            case BuildingState.UnGenrating:
                if (GuideManager.Instance.CheckShowGuide(Building.GuideStep))
                {
                    CameraController.Instance.SetYAxis(YAxisType.Far);
                    GuideManager.Instance.ShowGuide(Building.GuideStep);
                    // The hand points at the building itself here, since the icon is hidden in
                    // this state.
                    GuideManager.Instance.ShowHand(_building.transform, 1);
                    CameraController.Instance.SetTargetPos(_building.transform.position);
                }

                Image.enabled = false;
                _building.ShowUnGenratingState();
                break;
            case BuildingState.CanUpgrade:
                // When CheckGuidStep(GuideStep_Upgrade) is true the icon stays hidden and
                // spriteName stays empty, so the method returns before any sprite is loaded.
                if (GuideManager.Instance.CheckGuidStep(GuideStep_Upgrade))
                {
                    Image.enabled = false;
                    Image.raycastTarget = true;
                }
                else
                {
                    if (GuideManager.Instance.CheckShowGuide(GuideStep_Upgrade))
                    {
                        CameraController.Instance.SetYAxis(YAxisType.Far);
                        GuideManager.Instance.ShowGuide(GuideStep_Upgrade);
                        GuideManager.Instance.ShowHand(Image.rectTransform);
                        CameraController.Instance.SetTargetPos(_building.transform.position);
                    }
                    spriteName = "jingyanzhi";
                    Image.raycastTarget = true;
                }

                break;
            case BuildingState.UnRoad:
                if (GuideManager.Instance.CheckShowGuide(GuideStep_Road))
                {
                    GuideManager.Instance.ShowGuide(GuideStep_Road);
                    GuideManager.Instance.ShowHand(Image.rectTransform);
                    CameraController.Instance.SetTargetPos(_building.transform.position);
                }
                spriteName = "Road_Red";
                Image.raycastTarget = true;
                break;
            default:
                Image.enabled = false;
                break;
        }

        // States that set no sprite return here, leaving Image.enabled as their case left it.
        if (string.IsNullOrEmpty(spriteName)) return;

        // A forced hide keeps the icon off, but the sprite below is still loaded, so it is ready
        // when the icon is shown again.
        if(!isHide)
        {
            Image.enabled = true;
        }
        // The sprite is assigned inside the load callback, not on this line.
        ResourceMgr.Instance.LoadSprite(spriteName, (Sprite sprite) => { Image.sprite = sprite; });
        // A nonzero value stored under AddBtnAnim plus the button name set in Init adds the button
        // animation.
        if (PlayerPrefsManager.GetInt("AddBtnAnim" + Button.name, 0) != 0)
        {
            Util.AddBtnAnim(Button);
        }
    }   
    /// <summary>
    /// Advances the stored TextID counter and shows that tip: 0 (nothing stored) becomes 1, 33
    /// becomes 34, and 34 wraps to 1. A stored value above 34 is used as is and not rewritten. The
    /// new id stays in tipId for OnTextClick and OnPrize.
    /// </summary>
    public void TIPS_TEXT()
    {
        tipId = PlayerPrefs.GetInt("TextID");
        if (tipId < 34)
        {
            tipId++;
            PlayerPrefs.SetInt("TextID", tipId);
        }
        else if (tipId==34)
        {
            tipId = 1;
            PlayerPrefs.SetInt("TextID", tipId);
        }
        Text_TIPS.text = tipslist[tipId].Content;

    }
    /// <summary>
    /// Runs on every icon tap after OnClickBtn. It swaps the icon for the bubble and records both
    /// flags for HideIcon only while the tip sprite is shown; the tip text advances in either case.
    /// </summary>
    public void TIPSOnClick()
    {
        // Compares the sprite's name, so it matches only a sprite named TIPSOnClick(Clone).
        if (Image.sprite.name == "TIPSOnClick(Clone)")
        {
            Image.enabled = false;
            Image_enabled = false;
            Image_TIPS.gameObject.SetActive(true);//激活bubble
            Image_TIPS_ = true;
            Debug.Log("TIPS按钮测试");
        }
        TIPS_TEXT();     
    }
    

    /// <summary>
    /// Flies Prize from its current spot, by way of the UI root position, to target. The three
    /// points go with 10 to Util.DoMoveBezierPath, and Prize follows the returned points over 1
    /// second while shrinking to zero in the same second. A yellow burst plays at the start and a
    /// blue one when the shrink completes, both at this icon.
    /// </summary>
    public void DoAnimation(Vector3 target)
    {

        var path = new List<Vector3>();//直线
        path.Add(Prize.transform.position);
        path.Add(UIMgr.Instance.transform.position);
        path.Add(target);
        BombParticle.CreateBombParticle(gameObject.transform, Color.yellow);
        Prize.transform.DOPath(Util.DoMoveBezierPath(path,10).ToArray(), 1.0f, PathType.Linear, PathMode.Full3D, 10);
       Prize.transform.DOScale(Vector3.zero, 1f).onComplete=delegate {
           BombParticle.CreateBombParticle(gameObject.transform, Color.blue);
       };

    }
    /// <summary>
    /// Same path as DoAnimation, but Prize grows back to full size and no particles play.
    /// </summary>
    public void DoAnimationBack(Vector3 target)
    {

        var path = new List<Vector3>();
        path.Add (Prize.transform.position);
        path.Add(UIMgr.Instance.transform.position);
        path.Add(target);
        Prize.transform.DOPath(Util.DoMoveBezierPath(path, 10).ToArray(), 1.0f, PathType.Linear, PathMode.Full3D, 10);
        Prize.transform.DOScale(Vector3.one, 1f);

    }

    
}
