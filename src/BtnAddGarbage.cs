/*
 * A button for one garbage type inside a dump's popup. Init stores the shared garbage data and the
 * type, prepares a hidden "+amount" label and loads the type's sprite. A click is refused with a
 * message once the player's stored garbage is near the backpack limit; otherwise it plays a sound
 * and broadcasts AddGarbage with this button. DoAnimation flies the button to a target point while
 * shrinking it, then credits this type's amount to the game data and reports back through the
 * callback given to Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BtnAddGarbage : MonoBehaviour
{
    public GarbageDataBase mData;
    private Image Image;

    private Action<BtnAddGarbage> OnClickAction;

    public GarbageType curGarbageType;
    public Text TextNum;


    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
        Image = GetComponent<Image>();
    }

    private void OnClick()
    {
        // The check keeps a margin of 15 below the limit: with a backpack max of 100, clicks are
        // refused once AllGarbage reaches 86.
        if (GameManager.Instance.MData.AllGarbage > GameManager.Instance.MData.GetBackpackMax()-15)
        {
            EventManager.Broadcast(EventType.ShowTextContent, "垃圾桶快满了，去出售你的垃圾原料或安排处理厂进行处理吧！");
            return;
        }
        AudioManager.Instance.PlayAudio(8);
        if (mData != null)
        {
            EventManager.Broadcast(EventType.AddGarbage, this);
            // The "+amount" label only becomes visible on a click that actually broadcasts.
            TextNum.gameObject.SetActive(true);
        }
    }

    public void Init(GarbageDataBase data,GarbageType type, Action<BtnAddGarbage> onClick)
    {
        Init(data, type);
        OnClickAction = onClick;
    }

    public void Init(GarbageDataBase data, GarbageType type)
    {
        mData = data;
        curGarbageType = type;
        
        // The label reads the count at this type's index, e.g. 12 gives "+12". It stays hidden
        // until clicked.
        TextNum.text = "+" + mData.GarbageList[(int)type];
        TextNum.gameObject.SetActive(false);

        ResourceMgr.Instance.LoadSprite(Util.GarbagecanSpritePath(type), sprite =>
        {
            Image.sprite = sprite;
        }, "UI");


    }

    public void DoOnClick()
    {
        OnClick();
    }

    public void DoAnimation(Vector3 v3)
    {
        List<Vector3> list = new List<Vector3>();
        list.Add(transform.position);
        list.Add(UIMgr.Instance.transform.position);
        list.Add(v3);
        // The path runs from the button through the UI root's position to v3. It lasts one second,
        // the same as the scale tween, so both finish together.
        transform.DOPath(Util.DoMoveBezierPath(list, 10).ToArray(), 1f);

        BombParticle.CreateBombParticle(transform, Color.yellow);
        transform.DOScale(Vector3.zero, 1).onComplete = () =>
        {
            GarbageDataBase reward = new GarbageDataBase();
            BombParticle.CreateBombParticle(transform, Color.blue);
            // Only this type's slot is filled, so other types add nothing: type index 2 holding 7
            // gives {0,0,7,0}.
            int[] rewardList = new int[4];
            rewardList[(int)curGarbageType] = mData.GarbageList[(int)curGarbageType];
            reward.GarbageList = rewardList;
            GameManager.Instance.AddGarbageData(reward);
            // The callback runs after the reward is added.
            OnClickAction?.Invoke(this);
        };
    }
}
