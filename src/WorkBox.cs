/*
 * Holds inspector references to a set of buttons, an input field and a guide step number, 11 by
 * default. On Start it deactivates its parent object, which hides the whole panel together with
 * this component, and logs a message.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorkBox : MonoBehaviour
{
      public int guideStep = 11;

    public Button Bnt_Jia_Qian;
    public Button Bnt_Jian_Qian;
    public Button Bnt_Jingyan;
    public Button Bnt_ChuYU;
    public Button Bnt_KeHuiShou;
    public Button Bnt_GanLaJi;
    public Button Bnt_YouHai;
    public Button Bnt_ChuYU_J;
    public Button Bnt_KeHuiShou_J;
    public Button Bnt_GanLaJi_J;
    public Button Bnt_YouHai_J;
    public Button Bnt_Delete_Building;
    public Button Bnt_Delete_shu;
    public Button Bnt_Delete_xinshou_jieshu;
    public Button Bnt_Delete_xinshou_kaishi;
    public InputField InputField;
    public Button BtnGuide;
    
    void Start()
    {
        transform.parent.gameObject.SetActive(false);
        Debug.Log("Unity Editor");
    }
 
}
