/*
 * Opens and closes three text panels (user, privacy, certification) and an agreement image. Start
 * wires each button to its handler, and every handler plays the button sound before changing
 * visibility. Confirming through X ticks the agreement toggle and hides the agreement image. The
 * open and close handlers act only on their own panel, so several panels can be open at once.
 */
using UnityEngine;
using UnityEngine.UI;
public class AgreementExplanation : MonoBehaviour
{
    public Button User_Btn;
    public Button Privacy_Btn;
    public Button Certification_Btn;

    public Button QueDing;
    public Button Text_Btn_User;
    public Button Text_Btn_Privacy;
    public Button Button_Privacy_X;
    public Button Button_User_X;
    public Button Button_Certification_X;

    public Toggle Toggle_Agreement;
    public Image Image_XieYi;
    public Image User_image_Text;
    public Image Privacy_image_Text;
    public Image Certification_image_Text;

    private void Awake()
    {
        
    }
    void Start()
    {
        // The confirm button is the only path here that ticks the toggle and hides the agreement
        // image.
        QueDing.onClick.AddListener(X);
        Text_Btn_User.onClick.AddListener(User);
        Text_Btn_Privacy.onClick.AddListener(Privacy);
        Button_User_X.onClick.AddListener(User_X);
        Button_Privacy_X.onClick.AddListener(Privacy_X);
        Button_Certification_X.onClick.AddListener(Certification_X);

        // A second set of buttons reuses the same handlers, so the user and privacy panels each
        // have two ways to open.
        User_Btn.onClick.AddListener(User);
        Privacy_Btn.onClick.AddListener(Privacy);
        Certification_Btn.onClick.AddListener(Certification);
        
    }
    /// <summary>
    /// Only shows the agreement image; it is hidden again only through X.
    /// </summary>
    public void ShowUI()
    {
        Image_XieYi.gameObject.SetActive(true);
    }
   public  void X()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        // Setting isOn from code also fires the toggle's onValueChanged listeners, as a user click
        // would.
        Toggle_Agreement.isOn = true;
        Image_XieYi.gameObject.SetActive(false);
    }
    //用户
    public void User()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        User_image_Text.gameObject.SetActive(true);
    }
    //隐私
    public void Privacy()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        Privacy_image_Text.gameObject.SetActive(true);
    }
    public void Certification()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        Certification_image_Text.gameObject.SetActive(true);
    }
    public void User_X()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        User_image_Text.gameObject.SetActive(false);
    }
    public void Privacy_X()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        Privacy_image_Text.gameObject.SetActive(false);
    }
    public void Certification_X()
    {
        AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
        Certification_image_Text.gameObject.SetActive(false);
    }
}
