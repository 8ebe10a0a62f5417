/*
 * Bobs this object up and down in repeating bursts to draw attention to a button until that button
 * is clicked. The click stops the bobbing, removes this component, puts the button's saved
 * position, scale and rotation back and deletes an optional PlayerPrefs key. Init must run first:
 * it sets the button, the tween and the saved transform values.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class AddBtnAnim : MonoBehaviour
{
    private Tween _tween;
    private int _id;
    private Button _button;
    private Vector3 pos;
    private Vector3 localScale;
    private Quaternion rotation;
    private string playerPrefasKey;
    public void Init(Button btn,string playerPrefasKey=null)
    {
        _button = btn;
        _button.onClick.AddListener(OnClick);

        // Four yoyo loops of 0.2 s move 10 units up and back twice, so each 0.8 s burst ends where
        // it started.
        _tween = transform.DOLocalMove(transform.localPosition+new Vector3(0f,10f,0f), 0.2f).SetLoops(4, LoopType.Yoyo);
        _tween.onComplete = OnComplete;
        pos=  _button.transform.localPosition;
        localScale = _button.transform.localScale;
        this.rotation = _button.transform.rotation;

        this.playerPrefasKey = playerPrefasKey;
    }
    private void OnComplete()
    {
        // Chains the next burst after a 1 s pause; since every burst ends at its start, repeated
        // bursts do not drift.
        _tween = transform.DOLocalMove(transform.localPosition + new Vector3(0f, 10f, 0f), 0.2f).SetLoops(4, LoopType.Yoyo).SetDelay(1);
        _tween.onComplete = OnComplete;
    }
    private void OnClick()
    {
        _button.onClick.RemoveListener(OnClick);
        if (!string.IsNullOrEmpty(playerPrefasKey))
        {
            PlayerPrefsManager.DeleteKey(playerPrefasKey);
        }
        // Destroy takes effect at the end of the frame, so the restoring lines below still run.
        Destroy(this);
        _tween.Kill();
        _button.transform.localPosition = pos;
        _button.transform.localScale = localScale;
        _button.transform.rotation = rotation;
    }



}
