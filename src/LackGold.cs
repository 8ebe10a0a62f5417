/*
 * Gold-shortage popup reached through the static instance set in Awake. Start hides Lack_Gold and
 * wires both buttons to hide it with a click sound, and ShowGolddeficiency shows it again.
 */
using UnityEngine;
using UnityEngine.UI;
public class LackGold : MonoBehaviour
{
    public GameObject Lack_Gold;
   public  Button Btn_QueDing; //金币不足确定按钮
    public Button Btn_X;//金币不足关闭按钮
    public static LackGold instance;
    void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void Start()
    {
        Lack_Gold.gameObject.SetActive(false);
        Debug.Log("金币很多");
        Btn_QueDing.onClick.AddListener(() => OnClick());
        Btn_X.onClick.AddListener(() => OnClick());

    }
    public void OnClick()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        Lack_Gold.SetActive(false);
    }

    public void ShowGolddeficiency()
    {
        Debug.Log("金子不足的提示框");
        Lack_Gold.SetActive(true);
    }
}
