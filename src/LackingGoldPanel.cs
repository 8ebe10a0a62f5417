/*
 * Gold-shortage popup like LackGold, except Start does not hide Lacking_Gold, so it keeps its
 * scene state until a button hides it or ShowGolddeficiency shows it.
 */
using UnityEngine;
using UnityEngine.UI;
public class LackingGoldPanel : MonoBehaviour {
    public GameObject Lacking_Gold;
    public Button Btn_QueDing; //金币不足确定按钮
    public Button Btn_X;//金币不足关闭按钮
    public static LackingGoldPanel instance;
    void Awake()
    {
        instance = this;
    }
	void Start () {
        
        Btn_QueDing.onClick.AddListener(() => OnClick());
        Btn_X.onClick.AddListener(() => OnClick());
	}
	void Update () {
		
	}
    public void OnClick()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        Lacking_Gold.SetActive(false);
    }

    public void ShowGolddeficiency()
    {
        Debug.Log("金子不足的提示框");
        Lacking_Gold.SetActive(true);
    }
}
