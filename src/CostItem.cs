/*
 * Shows a brief cost popup: the icon sprite loads asynchronously and the amount text is set, then
 * the popup drops 100 units to its rest position while shrinking to half size over one second, and
 * hides when the scale tween completes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CostItem : MonoBehaviour
{
    [SerializeField] private Image _image;
    
    [SerializeField] private Text _text;

    public void Init(int GarbageCanId,string num)
    {
        var path = Util.GetSpritePathByGarbageCanId(GarbageCanId);
        Init(path,num);
    }
    public void Init(string spritePath,string num)
    {
        gameObject.SetActive(true);
        ResourceMgr.Instance.LoadSprite(spritePath,(sprite)=>
        {
            _image.sprite = sprite;
        },"UI");
        _text.text = num;
        transform.localScale = Vector3.one;
        transform.localPosition = new Vector3(0,100,0);
        transform.DOLocalMoveY(0, 1);
        transform.DOScale(0.5f,1).onComplete = () =>
        {
            gameObject.SetActive(false);
        };
    }
}
