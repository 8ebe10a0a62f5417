/*
 * Shows which products and buildings the player's current level unlocks. ShowUI scales the panel
 * to 0.8 and calls Grow_Show, which empties GrowNode and then lets Grow_Product and Grow_Build
 * read the level's id lists and add one icon per id under GrowNode. Each of those two sets its
 * flag, Product or Bulid, to false when its list is empty, and Grow_Show picks which image to show
 * from both flags. Grow_Show sets both flags back to true before each evaluation, so a false
 * from an earlier level does not carry over. While the panel is enabled, BuildingsManager keeps
 * the camera still.
 */
using DG.Tweening;
using PriroNex;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GrowPanel : BaseView
{
    public GameObject Grow_Image;
    public Transform GrowNode;
    public GameObject Unlock;
    public GameObject Unlock_Factory;
    public Dictionary<int, Level> LevelListss = new Dictionary<int, Level>();
    public Dictionary<int, ProductData> ProductS = new Dictionary<int, ProductData>();
    public Dictionary<int, BuildingData> BuildingDatas = new Dictionary<int, BuildingData>();

    public List<int> LevelList = new List<int>();
    public Button Close;
    public Text Leve;
    public bool Product;
    public bool Bulid;
    public Image Image_upgrade;

    public static GrowPanel instance;
    void Awake()

    {  
      instance = this;
        LevelListss = ExcelDataManager.Instance.mLevelSerialize.DicLevels;
        ProductS = ExcelDataManager.Instance.mProductDataSerialize.DicProductDatas;
        BuildingDatas = ExcelDataManager.Instance.mBuildingDataSerialize.DicBuildingDatas;
        Close.onClick.AddListener(() => OnClick());
        Product = true;

        Bulid = true;
    }

    // Use this for initialization
    void Start()
    {

    }

    private void OnEnable()
    {
        BuildingsManager.Instance.CameraCannotMove = true;
    }

    private void OnDisable()
    {
        BuildingsManager.Instance.CameraCannotMove = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.K))
        {
            Debug.Log("提示dorvolio");
            Grow_Show();
        }

    }
    public override void ShowUI(OpenUIMsgType msg, object param, System.Action enterAction)
    {
        base.ShowUI(msg, param, enterAction);
        this.transform.localScale = Vector3.one * 0.8f;
        Grow_Show();
    }

    //设置可升级的弹出框
    public void Grow_Show()
    {
        // Destroy is deferred to the end of the frame, so childCount and the child indices stay
        // fixed while this loop runs and every old icon is removed.
        if (GrowNode.childCount > 0)
        {
            for (int i = 0; i < GrowNode.transform.childCount; i++)
            {

                Destroy(GrowNode.transform.GetChild(i).gameObject);

            }
        }
        Product = true;
        Bulid = true;
        Grow_Product();
        Grow_Build();
        Debug.Log("Product:" + Product);
        Debug.Log("Bulid:" + Bulid);


        
        // Both false means this level unlocks neither a product nor a building, so Image_upgrade
        // shows with the level on GrowImage's Leve1; otherwise Grow_Image shows with the level on
        // Leve.
        if (Product == false && Bulid == false)
        {
          Image_upgrade.gameObject.SetActive(true);
            GrowImage.instance.Leve1.text = GameManager.Instance.MData.Level.ToString();
        }
        else
        {
            Image_upgrade.gameObject.SetActive(false);
            Grow_Image.SetActive(true);
            Leve.text = GameManager.Instance.MData.Level.ToString();

        }
    }
    //设置产线图标
    public void Grow_Product()
    {
        int level = GameManager.Instance.MData.Level;
        // LevelListss is keyed by level, so a level missing from the table throws
        // KeyNotFoundException here.
        LevelList = LevelListss[level].CreateProductList;
       
        
        if (LevelList.Count > 0)
        {





            for (int i = 0; i < LevelList.Count; i++)
            {
                int id = LevelList[i];
                Unlock.transform.GetChild(0).GetComponent<Text>().text = ProductS[id].ProductName;
                Unlock.transform.GetChild(0).GetComponent<Text>().color = Color.black;
                Debug.Log(id);
                ProductData data = ExcelDataManager.Instance.mProductDataSerialize.GetProductDataData(id);
                // The clone is made in the load callback and copies Unlock as it is at that
                // moment, so each icon appears only once its sprite has loaded.
                ResourceMgr.Instance.LoadSprite(data.SpriteEnableResourceID, (Sprite sp) =>
            {
                var icon = Instantiate(Unlock, GrowNode).gameObject.transform.GetComponent<Image>();
                icon.sprite = sp;
            });


            }


        }
        else
        {
            Product = false;

        }
    }
    public void Grow_Build()
    {

        int level = GameManager.Instance.MData.Level;
        LevelList = LevelListss[level].CreateBuildingList;

        if (LevelList.Count > 0)
        {
            for (int i = 0; i < LevelList.Count; i++)
            {
                 int id = LevelList[i];
                // Same pattern as Grow_Product, using the building table and the Unlock_Factory
                // template.
                Unlock_Factory.transform.GetChild(0).GetComponent<Text>().text = BuildingDatas[id].BuildingName;
                Unlock_Factory.transform.GetChild(0).GetComponent<Text>().color = Color.black;

                Debug.Log(id);
                BuildingData data = ExcelDataManager.Instance.mBuildingDataSerialize.GetBuildingDataData(id);
                ResourceMgr.Instance.LoadSprite(data.SpriteEnableResourceID, (Sprite sp) =>
                {
                    var icon = Instantiate(Unlock_Factory, GrowNode).gameObject.transform.GetComponent<Image>();
                    icon.sprite = sp;

                }
                
                );


            }


        }
        else
        {
            Bulid = false;

        }

    }
   
    
    /// <summary>
    /// Activates only GrowNode's first child and does nothing when it has none.
    /// </summary>
    public void Show_Image()
    {
        if (GrowNode.transform.childCount > 0)
        {
            GrowNode.transform.GetChild(0).gameObject.SetActive(true);

        }
    }

    /// <summary>
    /// Hides only Grow_Image; Image_upgrade keeps whatever state Grow_Show left it in.
    /// </summary>
    public void OnClick()
    {



        Grow_Image.SetActive(false);
     
        CloseUI();
    }

   
   
}
