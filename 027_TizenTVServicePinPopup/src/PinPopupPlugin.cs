/*
 * Connects the SAF UI plugin lifecycle to the single shared PinPopupView. Init hands over the
 * parent view, caller ID and callback. SetData forwards JSON text updates, Show builds and
 * displays the popup from JSON, and Hide tears it down. Init must run before Show so that the view
 * has a parent layout and a callback. The other lifecycle hooks only log or do nothing.
 */
using Tizen.NUI.BaseComponents;

using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.FLUX;



namespace Tizen.TV.Service.PinPopup
{
  /// <summary>
  /// SAF UI plugin that shows the PIN popup.
  /// </summary>
  internal class PinPopupPlugin : UIPlugIn
  {
    public PinPopupPlugin()
    {
      PluginLogger.I("PinPopupPlugin constructor");
    }

    public override void Init(FluxView parentView, string callerID, UIPlugInEventHandler callback = null)
    {
      PluginLogger.I("");
      // Every plugin instance shares PinPopupView.Instance, so a later Init replaces the parent
      // view and callback stored by an earlier one.
      PinPopupView.Instance.Init(parentView, callerID, callback);
    }

    /// <summary>
    /// Set data for Component.
    /// mdata == Json string with the message and title to update
    /// </summary>
    /// <param name="mdata"></param>
    public override void SetData(object mdata)
    {
      PinPopupView.Instance.UpdateText(mdata);
    }

    /// <summary>
    /// Gets the data of the Component.
    /// </summary>
    public override object GetData()
    {
      // Always null, because PIN results reach the caller only through callback events.
      return null;
    }

    /// <summary>
    /// Shows the Component.
    /// </summary>
    /// <param name="viewinfo"></param>
    public override void Show(object viewinfo = null)
    {
      PluginLogger.I("");
      PinPopupView.Instance.Show(viewinfo);
    }

    /// <summary>
    /// Hides the Component.
    /// </summary>
    /// <param name="viewinfo"></param>
    public override void Hide(object viewinfo = null)
    {
      PluginLogger.I("");
      PinPopupView.Instance.HidePopup();
    }

    public override void Render(object viewinfo = null)
    {
    }

    public override void Destroy(object viewinfo = null)  
    {
    }
   
    public override void SetFocus(object viewinfo = null)  
    {
      PluginLogger.I("");
    }

    public override void Deactive(object viewinfo = null) 
    {
    }

    public override void Active(object viewinfo = null) 
    {
    }

    public override void Resume(object viewinfo = null) 
    {
    }

    public override void Pause(object viewinfo = null) 
    {
    }

  }
}
