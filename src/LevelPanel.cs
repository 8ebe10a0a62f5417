/*
 * A panel showing the player's level progress and the products and buildings that the next level
 * unlocks. ShowUI loads the level, building and product tables, then runs ExpLeve, JieSuo and
 * Grow_Build in that order. JieSuo clears the icon container and adds product icons; Grow_Build
 * appends building icons after them without clearing. Each icon is a clone of the JieSuo1
 * template, whose child text is set to the item name before the sprite load clones it. While the
 * panel is enabled, the building manager's camera is locked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PriroNex;
using UnityEngine.Events;
using Umeng;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

public class LevelPanel : BaseView
{
    public Dictionary<int, PriroNex.Level> LevelListss;
    public Dictionary<int, BuildingData> BuildingDatas;
    public Dictionary<int, ProductData> mProduct;
    public List<int> LevelList;

    public Text Text_DangQian;
    public Text Text_Zong;
    public Text Text_Level;
    public GameObject JieSuo1;
    public Transform Imagetransform;
    public Button Btn_Close;
    private PriroNex.Level curLevel;
    private PriroNex.Level nextLevel;
    public Slider slider;
    public Text JieSuo1_Name;

    private void Start()
    {
        Btn_Close.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
            CloseUI();
        });
    }

    private void OnEnable()
    {
        // The camera is locked while the panel is open and released in OnDisable.
        BuildingsManager.Instance.CameraCannotMove = true;
    }

    private void OnDisable()
    {
        BuildingsManager.Instance.CameraCannotMove = false;
    }

    /// <summary>
    /// Closing only deactivates the object, which triggers OnDisable and unlocks the camera.
    /// </summary>
    private void CloseUI()
    {
        gameObject.SetActive(false);
    }

    public override void ShowUI(OpenUIMsgType msg, object param, System.Action enterAction)
    {
        base.ShowUI(msg, param, enterAction);
        LevelListss = ExcelDataManager.Instance.mLevelSerialize.DicLevels;
        BuildingDatas = ExcelDataManager.Instance.mBuildingDataSerialize.DicBuildingDatas;
        mProduct = ExcelDataManager.Instance.mProductDataSerialize.DicProductDatas;
        ExpLeve();
        JieSuo();
        Grow_Build();
    }
    public void ExpLeve()
    {
        int level = GameManager.Instance.MData.Level;
        // The current level's Scope is both the slider maximum and the total label. With Scope 200
        // and Exp 50, the slider is a quarter full.
        curLevel = LevelListss[level];
        Text_Zong.text = curLevel.Scope.ToString();
        slider.maxValue = curLevel.Scope;
        slider.value = GameManager.Instance.MData.Exp;
        Text_DangQian.text = GameManager.Instance.MData.Exp.ToString();

        Text_Level.text = level.ToString();
    }

    public void JieSuo()
    {
        // Icons from a previous opening are removed. Destroy takes effect at the end of the frame,
        // so childCount stays fixed while the loop runs.
        if (Imagetransform.childCount > 0)
        {
            for (int i = 0; i < Imagetransform.transform.childCount; i++)
            {
                Destroy(Imagetransform.transform.GetChild(i).gameObject);
            }
        }
        int level = GameManager.Instance.MData.Level;
        // Unlocks are read from the entry for level + 1, not the current level.
        nextLevel = LevelListss[level + 1];
        LevelList = nextLevel.CreateProductList;
        if (LevelList.Count > 0)
        {
            for (int i = 0; i < LevelList.Count; i++)
            {
                int id = LevelList[i];
                // The name goes into the template's first child. Instantiate copies the template
                // as it is when the sprite callback runs.
                JieSuo1.transform.GetChild(0).GetComponent<Text>().text = mProduct[id].ProductName;
                Debug.Log(id);
                ProductData productData = ExcelDataManager.Instance.mProductDataSerialize.GetProductDataData(id);
                ResourceMgr.Instance.LoadSprite(productData.SpriteEnableResourceID, sprite =>
                {
                    Instantiate(JieSuo1, Imagetransform).GetComponent<Image>().sprite = sprite;
                });
            }
        }
    }

    public void Grow_Build()
    {
        int level = GameManager.Instance.MData.Level;
        // LevelList is overwritten with the building ids. No clearing happens here, so these icons
        // follow the product icons.
        LevelList = LevelListss[level + 1].CreateBuildingList;
        if (LevelList.Count > 0)
        {
            for (int i = 0; i < LevelList.Count; i++)
            {
                int id = LevelList[i];
                // The same template pattern is used, with building names instead of product names.
                JieSuo1.transform.GetChild(0).GetComponent<Text>().text = BuildingDatas[id].BuildingName;
                BuildingData buildingData = ExcelDataManager.Instance.mBuildingDataSerialize.GetBuildingDataData(id);
                ResourceMgr.Instance.LoadSprite(buildingData.SpriteEnableResourceID, sprite =>
                 {
                     Instantiate(JieSuo1, Imagetransform).GetComponent<Image>().sprite = sprite;
                 });
            }
        }
    }
}
