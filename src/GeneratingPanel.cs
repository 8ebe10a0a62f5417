/*
 * Production panel for one building. ShowUI casts its parameter to Building, and Init rebuilds the
 * products, seats and running items from that building's data. The seats are the level-based
 * amount plus one extra seat that is either an ad-unlock button or a plain seat. Dropping a
 * product on a seat, or on this building for its first empty seat, spends garbage, records a new
 * GenerateProduceData and fills the seat. The static Instance lets items read the building level
 * for their price.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using PriroNex;

public class GeneratingPanel : BaseView
{
    public Button BtnClose;
    public GameObject PrefabProductItem;
    public GameObject PrefabGenrateSeat;
    public Text TextName;
    public Transform ParentGenrate;
    public List<Transform> ParentList = new List<Transform>();
    public Button BtnLeft;
    public Button BtnRight;

    [SerializeField] private CostItem _costItem;

    /*cache*/
    private List<ProductData> mProductDatas;
    private BuildingData mBuildingData;
    private BuildingPosData mBuildingPosData;
    public Building mBuilding;
    private List<ProductItem> productItemList = new List<ProductItem>();
    private List<GeneraSeat> GeneraSeatList = new List<GeneraSeat>();
    public static GeneratingPanel Instance;
    private void Awake()
    {
        // Read by GeneratItem for the building level; the last panel to awaken holds it.
        Instance = this;
        PrefabProductItem.SetActive(false);
        PrefabGenrateSeat.SetActive(false);
        _costItem.gameObject.SetActive(false);
        BtnClose.onClick.AddListener(CloseUI);
    }

    private void OnEnable()
    {
        // While open, the camera is locked, the building UI is set to generation and icons are
        // hidden; OnDisable reverses each of these.
        BuildingsManager.Instance.CameraCannotMove = true;
        BuildingsManager.Instance.SetBuildingUIType(BuildingUIType.Generation);
        EventManager.Broadcast(EventType.HideIcon,true);
    }
    

    private void OnDisable()
    {
        BuildingsManager.Instance.CameraCannotMove = false;
        BuildingsManager.Instance.ResetBuildingUIType();
        EventManager.Broadcast(EventType.HideIcon, false);
    }
    public override void ShowUI(OpenUIMsgType msg, object param, System.Action enterAction)
    {
        base.ShowUI(msg, param, enterAction);
        Init((Building)param);
    }

    public void Init(Building building)
    {
        // Clears old items and seats so reopening starts fresh; seats must exist before
        // CreateGenerateItem fills them.
        ResetUI();
        mBuilding = building;
        mBuildingPosData = mBuilding.mBuildingPosData;
        mBuildingData = mBuilding.mBuildingData;
        TextName.text = mBuildingData.BuildingName;
        mProductDatas = ExcelDataManager.Instance.mProductDataSerialize.GetListByBuildingID(mBuildingData.Id);
        CreateProduct();
        CreateGeneraSeats();
        CreateGenerateItem();
    }

    private void ResetUI()
    {
        for (int i = 0; i < productItemList.Count; i++)
        {
            Destroy(productItemList[i].gameObject);
        }

        for (int i = 0; i < GeneraSeatList.Count; i++)
        {
            Destroy(GeneraSeatList[i].gameObject);
        }
        productItemList.Clear();
        GeneraSeatList.Clear();
    }
    private void CreateProduct()
    {
        // Fills ParentList slots up to index 6, so at most seven, and stops after the first
        // product locked above the player level, which is still shown. For example, at level 3
        // with unlock levels 1, 2, 5 and 6, three items appear.
        for (int i = 0; i < mProductDatas.Count; i++)
        {
            if(i > 6)
            {
                return;
            }
            GameObject go = GameObject.Instantiate(PrefabProductItem, ParentList[i]);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            var productItem =  go.GetComponent<ProductItem>();
            productItem.Init(mProductDatas[i],OnDragEndGenareProduct);
            productItemList.Add(productItem);
            if(mProductDatas[i].UnLockLevel > GameManager.Instance.MData.Level)
            {
                break;
            }
        }
    }


    private void CreateGeneraSeats()
    {
        // The seat count is looked up by building level; a value outside 1 to 6 logs an error and
        // creates no seats, not even the ad seat.
        int seatCount = mBuildingData.AmountList[mBuildingPosData.level];
        if (seatCount <= 0 || seatCount > 6)
        {
            Debug.LogError(string.Format("error seatcout:{0}",seatCount));
            return;
        }
        for (int i = 0; i < seatCount; i++)
        {
            GameObject go = CreateGeneraSeat();
            go.name += i;
            var seat = go.GetComponent<GeneraSeat>();
            seat.Init();
            GeneraSeatList.Add(seat);
        }
        CreateAdsOpenGeneraSeat();
    }

    private void CreateAdsOpenGeneraSeat()
    {
        // The ad seat shows the unlock button only while no extra seat has been granted for this
        // building; otherwise it is a plain empty seat.
        int adSeatCount =    GameManager.Instance.MData.GetSeatCoutBYbuildingID(mBuildingPosData.buildingId);
        GameObject go = CreateGeneraSeat();
        var seat = go.GetComponent<GeneraSeat>();
        GeneraSeatList.Add(seat);
        if (adSeatCount == 0)
        {
            seat.Init(mBuildingPosData.buildingId);
        }
        else
        {
            seat.Init();
        }
    }
    private GameObject CreateGeneraSeat()
    {
        GameObject go = GameObject.Instantiate(PrefabGenrateSeat, ParentGenrate);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.SetActive(true);
        return go;
    }

    private void CreateGenerateItem()
    {
        List<GenerateProduceData> itemList = new List<GenerateProduceData>();

        // Unfinished productions fill seats in order from the first, so GeneraSeatList must hold
        // at least that many seats.
        for (int i = 0; i < mBuildingPosData.GenerateProduceDatas.Count; i++)
        {
            if (mBuildingPosData.GenerateProduceDatas[i].CheckBFinish() == false)
            {
                itemList.Add(mBuildingPosData.GenerateProduceDatas[i]);
            }
        }
        if (itemList == null || itemList.Count <= 0)
        {
            return;
        }
        for (int i = 0; i < itemList.Count; i++)
        {
            GeneraSeatList[i].InitData(itemList[i]);
        }
    }


    private void OnDragEndGenareProduct(int productID , GeneraSeat seat , Building building)
    {
        // For a drop on this panel's building, the first empty seat, if any, replaces the seat
        // passed in.
        if (building && building == mBuilding)
        {
            for (int  i =  0 ; i < GeneraSeatList.Count ; i ++)
            {
                if(GeneraSeatList[i].CheckSeatEmpty())
                {
                    seat = GeneraSeatList[i];
                    break;
                }
            }
            
        }
        if (seat)
        {
            ProductData data = ExcelDataManager.Instance.mProductDataSerialize.GetProductDataData(productID);
            
            GameManager.Instance.ConsumGarbage(data.GarbageCanId, data.ProductCost);
            GenerateProduceData createData = new GenerateProduceData();
            
            createData.ProduceID = productID;
            // At the guide step the start time is backdated so that 3 seconds remain; for example,
            // TimeRequired 60 gives Now minus 57 seconds.
            if(GuideManager.Instance.EqualCurStep(ProductItem.GuideStep))
            {
                GuideManager.Instance.FinishCurStep(ProductItem.GuideStep);
                DateTime createTimeAdd = DateTime.Now.AddSeconds(3 - data.TimeRequired);
                // Stored with DateTime.ToString, which GeneratItem parses back with
                // DateTime.TryParse.
                createData.CreateTime = createTimeAdd.ToString();
            }
            else
            {
                createData.CreateTime = DateTime.Now.ToString();
            }
            
            mBuilding.AddGenerateProduceData(createData);
            seat.InitData(createData);
            _costItem.Init(data.GarbageCanId,data.ProductCost.ToString());
        }
    }
}
