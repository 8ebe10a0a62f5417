/*
 * Implements a screen-space button that floats over either a garbage pile or the garbage mountain
 * and forwards its click to that object's OnPointerClick. Init binds the target. While enabled,
 * the button follows UpdateUIPos broadcasts by projecting the target's world position through the
 * main camera onto the UI root. ModifyPos and HideIcon events carrying a bool hide or show its
 * image. The pile is checked before the mountain.
 */
using UnityEngine;
using UnityEngine.UI;

public class GarbageDumpIcon : MonoBehaviour
{
    public Button Button;
    public Image Image;
    public Image Image_Remind;
    private GarbageDump _garbageDump;
    GarbageMountain mGarbageMountain;

    private void Awake()
    {
        Button.onClick.AddListener(OnClick);
    }

    private void OnEnable()
    {
        EventManager.AddListener(EventType.UpdateUIPos, UpdateUIPos);
        EventManager.AddListener(EventType.ModifyPos, HideIcon);
        EventManager.AddListener(EventType.Guide, Guide);
        EventManager.AddListener(EventType.HideIcon, HideIcon);
    }



    private void OnDisable()
    {
        EventManager.RemoveListener(EventType.UpdateUIPos, UpdateUIPos);
        EventManager.RemoveListener(EventType.ModifyPos, HideIcon);
        EventManager.RemoveListener(EventType.HideIcon, HideIcon);
        EventManager.RemoveListener(EventType.Guide, Guide);
    }
    private void HideIcon(object obj)
    {
        if (obj is bool)
        {
            var hide = (bool)obj;
            // Payloads that are not a bool are ignored; true hides the image and false shows it
            // again.
            Image.enabled = !hide;
        }
    }

    public void Init(GarbageDump garbageDump)
    {
        _garbageDump = garbageDump;
        // The pile keeps a reference to this GameObject so that its DestroyIcon can remove it
        // later.
        _garbageDump.SetIconGO(gameObject);
        // The icon is placed immediately instead of waiting for the next UpdateUIPos broadcast.
        UpdateUIPos(null);
        Util.AddBtnAnim(Button);

        // During the guide, the camera first pans to the pile, and the hand pointer is shown on
        // this icon only once the pan completes.
        if (GuideManager.Instance.CheckShowGuide(GarbageDump.GuideStep))
        {
            CameraController.Instance.SetYAxis(YAxisType.Middle);
            CameraController.Instance.SetTargetPos(_garbageDump.transform.position, () =>
            {

                GuideManager.Instance.ShowGuide(GarbageDump.GuideStep);
                GuideManager.Instance.ShowHand(transform.GetComponent<RectTransform>());
            });

        }
    }

    public void Init(GarbageMountain mountain)
    {
        this.mGarbageMountain = mountain;
        UpdateUIPos(null);
        Util.AddBtnAnim(Button);
    }

    private void Guide(object obj)
{

}

    private void OnClick()
    {
        if (_garbageDump != null)
        {
            // Passing null is fine because neither target's OnPointerClick reads its event data.
            _garbageDump.OnPointerClick(null);
        }
        else if (mGarbageMountain != null)
        {
            mGarbageMountain.OnPointerClick(null);
        }
    }

    private void UpdateUIPos(object obj)
    {

        if (_garbageDump != null)
        {

            Vector3 screenPos = Camera.main.WorldToScreenPoint(_garbageDump.transform.position);
            Vector3 pos;
            // The pile's screen point is converted to a world point on the UI root's plane through
            // the UI camera. The local offset then lifts the icon 240 units up and 50 units right
            // of the object.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(UIMgr.Instance.GetComponent<RectTransform>(), screenPos, UIMgr.Instance.UICamera, out pos);
            transform.position = pos;
            transform.localPosition += new Vector3(50, 240, 0);
        }
        // This is Unity's object truth test, which is also false for a destroyed mountain.
        if (mGarbageMountain)
        {
            Vector3 screenPos = Camera.main.WorldToScreenPoint(mGarbageMountain.transform.position);
            Vector3 pos;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(UIMgr.Instance.GetComponent<RectTransform>(), screenPos, UIMgr.Instance.UICamera, out pos);
            transform.position = pos;
            transform.localPosition += new Vector3(50, 240, 0);
        }
    }
}
