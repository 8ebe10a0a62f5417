/*
 * Shows one item in production: its icon, a cost equal to product value plus building level times
 * a configured constant, and a countdown refreshed every second while the item is enabled.
 */
using UnityEngine;
using PriroNex;
using UnityEngine.UI;
using System;

public class GeneratItem : MonoBehaviour
{
    public Text TextCountDown;
    public Text TextCost;
    public Image ImageItem;
    private ProductData mProductData;

    private GenerateProduceData _mGenerateProduceData;
    public void Init(GenerateProduceData data)
    {
        _mGenerateProduceData = data;
        mProductData = ExcelDataManager.Instance.mProductDataSerialize.GetProductDataData(data.ProduceID);
        ResourceMgr.Instance.LoadSprite(mProductData.SpriteEnableResourceID, (sprite) =>
         {
             ImageItem.sprite = sprite;
         });
        TextCost.text = ( mProductData.ProductValue + GeneratingPanel.Instance.mBuilding.mBuildingPosData.level * Util.GetConstNumber("BUIDINGLEVELNumber")).ToString();
        
        InvokeRepeating("UpdateCountDown",0,1);
    }

    /// <summary>
    /// Remaining time is TimeRequired minus the seconds since CreateTime; for example, 60 required
    /// and 45 elapsed shows 15. An unparsable CreateTime shows the full time; at zero the item
    /// hides, and OnDisable then stops the repeat.
    /// </summary>
    private void UpdateCountDown()
    {
        int seconds = mProductData.TimeRequired;
        DateTime createTime = new DateTime();
        if(DateTime.TryParse(_mGenerateProduceData.CreateTime,out createTime))
        {
            seconds = mProductData.TimeRequired - (int)(DateTime.Now - createTime).TotalSeconds;
        }
        
        if (seconds <= 0)
        {
            seconds = 0;
            gameObject.SetActive(false);
            
        }
        TextCountDown.text = seconds.ToString();
    }

    public void jianshao()
    {
        
    }

    private void OnDisable()
    {
        CancelInvoke("UpdateCountDown");
    }
}
