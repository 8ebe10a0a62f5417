/*
 * Dismisses a level-up popup. Awake publishes this component through the static instance and
 * caches the level table. The Close button hides Grow_Image, sets GrowPanel.instance's Product and
 * Bulid back to true and asks UIMgr to close the GrowImage UI, and Tishi does the same after a
 * delay, without the UIMgr call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PriroNex;

public class GrowImage : MonoBehaviour
{
    public GameObject Grow_Image;
    public Image icon;
    /// <summary>
    /// GrowPanel.Grow_Show writes the player's level here through instance.
    /// </summary>
    public Text Leve1;

    public Dictionary<int, Level> LevelListss = new Dictionary<int, Level>();
    public List<int> LevelList = new List<int>();
    public static GrowImage instance;
    public Button Close;
    void Awake()
    {
        instance = this;
        LevelListss = ExcelDataManager.Instance.mLevelSerialize.DicLevels;
        Debug.Log("chixu");
        Close.onClick.AddListener(() => OnClick());

    }
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        Grow_Show();
    }
    public void Grow_Show()
    {


    }
       private IEnumerator Tishi(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        GrowPanel.instance.Product = true;

        GrowPanel.instance.Bulid = true;
        Grow_Image.SetActive(false);
    }
    public void OnClick()
    {
       
        Grow_Image.SetActive(false);
           GrowPanel.instance.Product = true;

        GrowPanel.instance.Bulid = true;
        UIMgr.Instance.CloseUI(UIType.GrowImage);

    }
}
