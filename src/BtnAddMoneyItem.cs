/*
 * A clickable money marker pinned over a world object described by MoneyAndPos. While enabled, it
 * follows that object on every UpdateUIPos broadcast. A click disables further hits, stops
 * following and broadcasts AddMoneyItem with this marker. DoAnimation flies it to a point and,
 * when it has shrunk away, runs the data's OnClick callback and destroys the marker.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BtnAddMoneyItem : MonoBehaviour
{
    [SerializeField] private Button Btn;

    private MoneyAndPos _moneyAndPos;

    private void Awake()
    {
        Btn.onClick.AddListener(OnClick);
    }

    private void OnEnable()
    {
        EventManager.AddListener(EventType.UpdateUIPos, UpdateUIPos);
    }

    private void OnDisable()
    {
        EventManager.RemoveListener(EventType.UpdateUIPos, UpdateUIPos);
    }

    public void Init(MoneyAndPos data)
    {
       
        _moneyAndPos = data;
        // The marker is placed immediately instead of waiting for the next UpdateUIPos broadcast.
        UpdateUIPos(null);

    }

    public void UpdateUIPos(object obj)
    {
        if (_moneyAndPos != null)
        {
            Vector3 worldCoord = Util.WorldPostion2UI(_moneyAndPos.transform.position);
            transform.position = worldCoord;
        }
    }

    private void OnClick()
    {
        // Turning off raycasts blocks repeat clicks. Dropping the listener stops position updates
        // from pulling the marker back during its flight.
        Btn.GetComponent<Image>().raycastTarget = false;
        EventManager.RemoveListener(EventType.UpdateUIPos, UpdateUIPos);
        EventManager.Broadcast(EventType.AddMoneyItem, this);
    }

    public void DoAnimation(Vector3 v3)
    {
        
        List<Vector3> list = new List<Vector3>();
        list.Add(transform.position);
        list.Add(UIMgr.Instance.transform.position);
        list.Add(v3);
        transform.DOPath(Util.DoMoveBezierPath(list, 10).ToArray(), 1f);

        BombParticle.CreateBombParticle(transform, Color.yellow);
        transform.DOScale(Vector3.zero, 1).onComplete = () =>
         {
             // The reward callback runs only after the one-second shrink, just before the marker
             // is destroyed.
             _moneyAndPos.OnClick?.Invoke();
             Destroy(gameObject);
        };
    }
}
