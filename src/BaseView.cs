/*
 * Base panel: showing activates the object and runs the callback, and closing deactivates it.
 */
using UnityEngine;

public class BaseView : MonoBehaviour
{
    public UIType mUiType;

    public virtual void ShowUI(OpenUIMsgType msg, object param, System.Action enterAction)
    {
        gameObject.SetActive(true);
        if (enterAction != null)
        {
            enterAction();
        }
    }

    public virtual void CloseUI()
    {
        gameObject.SetActive(false);
    }
}
