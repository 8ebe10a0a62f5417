/*
 * Shows a produced item's icon and countdown text from its GenerateProduceData; UpdateCountdown
 * copies the countdown text only when CheckBFinish returns true.
 */
using UnityEngine;
using UnityEngine.UI;
using PriroNex;

public class GeneratItemCountdown : MonoBehaviour
{
    [SerializeField] private Image ItemImage;
    [SerializeField] private Text CountdownText;
    [SerializeField] private Slider CountdownSlider;

    private ProductData mProductData;

    private GenerateProduceData mGenerateProduceData;

    public void Init(Transform transform, GenerateProduceData data)
    {
        mGenerateProduceData = data;
        mProductData = ExcelDataManager.Instance.mProductDataSerialize.GetProductDataData(data.ProduceID);
        ResourceMgr.Instance.LoadSprite(mProductData.SpriteEnableResourceID,sprite =>
         {
             ItemImage.sprite = sprite;
         });
        // The sprite arrives through a callback, so the text can show before the icon.
        CountdownText.text = mGenerateProduceData.Countdown;
    }

    public void UpdateCountdown()
    {
        if(mGenerateProduceData.CheckBFinish())
        {
            CountdownText.text = mGenerateProduceData.Countdown;
        }
    }
}
