/*
 * Shows one reward: loads the item's sprite asynchronously and shows its count as "X" plus the
 * number.
 */
using UnityEngine;
using UnityEngine.UI;
public class EverydayItem : MonoBehaviour
{ 
    [SerializeField]
    private Image ItemImage;
    [SerializeField]
    private Text ItemNumeText;
    
    public void Init(int itemID,int itemNum)
    {
        ResourceMgr.Instance.LoadSprite(Util.GarbagecanSpritePath( (GarbageType)itemID),(Sprite sprite)=>
        {
            ItemImage.sprite = sprite;
        },"UI");

        // Money rewards add the current money, so 50 with 200 current shows X250.
        if(itemID==(int)GarbageType.Money)
        {
            itemNum+=EverydayTaskManager.Instance.GetCurMoney();
        }
        ItemNumeText.text = "X" + itemNum;
    }
}
