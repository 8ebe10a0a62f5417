/*
 * A panel whose ShowUI only defers to BaseView; it keeps a serialized item prefab.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using PriroNex;

public class GeneratItemsCountdownPanel : BaseView
{
    [SerializeField] GameObject PrefabItem;

    public override void ShowUI(OpenUIMsgType msg, object param, System.Action enterAction)
    {
        base.ShowUI(msg, param, enterAction);
    }

    private void UpdateUI()
    {
      
    }

}
