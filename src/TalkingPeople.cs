/*
 * Speech bubble that shows given text, hides itself, and on a background click plays the button
 * sound, then calls _OnclikAction.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TalkingPeople : MonoBehaviour
{
    public Action _OnclikAction;
    public Text ContentText;
    public Button BtnBG;

    private void Awake()
    {
        BtnBG.onClick.AddListener(OnClickBtnBG);
    }
    public void SetShow(string content)
    {
        gameObject.SetActive(true);
        ContentText.text = content;
    }
    public void SetDisable()
    {
        gameObject.SetActive(false);
    }
    private void OnClickBtnBG()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        // Null-conditional, so if the action is unset only the sound plays.
        _OnclikAction?.Invoke();
    }
}
