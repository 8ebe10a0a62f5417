/*
 * Shows a one-button notice: ShowUI activates the panel with a NoticePanelData's text and
 * callback, and the button plays a click sound, runs that callback and then hides the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class NoticePanel : MonoBehaviour
{
   public Button BtnConfig;
   public Text TextContent;
   private Action ConfigAction;

   private void Awake()
   {
      BtnConfig.onClick.AddListener(OnClickBtnConfig);
   }

   void OnClickBtnConfig()
   {
      AudioManager.Instance.PlayAudio((int)AudioType.ButtonAudio);
      ConfigAction?.Invoke();
      // Cleared so the callback runs once and is not kept after the panel hides.
      ConfigAction = null;
      this.gameObject.SetActive(false);
   }

   public void ShowUI(object obj)
   {
      // Any other argument type is ignored and leaves the panel as it was.
      if (obj is NoticePanelData data)
      {
         gameObject.SetActive(true);
         ConfigAction = data.configAction;
         TextContent.text = data.content;
         Debug.Log("PlayTimeNotice:" + data.content);
      }
      
   }
}
public class NoticePanelData
{
   public string content;
   public int id;
   public Action configAction;
   
   public NoticePanelData(string content, int id, Action configAction)
   {
      this.content = content;
      this.id = id;
      this.configAction = configAction;
   }
}
