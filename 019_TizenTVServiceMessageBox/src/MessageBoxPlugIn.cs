/*
 * Adapts the message box to the UIPlugIn contract by forwarding Init, Show and Hide to the shared
 * MessageBoxView.Instance. Init must run first so the view has a parent and a callback. The other
 * lifecycle, data and focus hooks do nothing.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.Service.SAFSdk;


namespace Tizen.TV.Service.MessageBox
{
    class MessageBoxPlugin : UIPlugIn
    {
        public MessageBoxPlugin() {
            PluginLogger.I("MessageBoxPlugin constructor");
        }
        public override void Init(FluxView parentView, string callerID, UIPlugInEventHandler callback = null)
        {
            PluginLogger.I("");
            MessageBoxView.Instance.Init(parentView, callerID, callback);
        }

        public override void Show(object viewinfo = null)
        {
            PluginLogger.I("");
            MessageBoxView.Instance.Show(viewinfo);
        }

        public override void Hide(object viewinfo = null)
        {
            PluginLogger.I("");
            // The viewinfo argument is not passed on, so hiding always removes the current popup
            // and clears the caller's callback.
            MessageBoxView.Instance.Hide();
        }

        public override void Render(object viewinfo = null)
        {
           
        }

        public override void Pause(object viewinfo = null)
        {
          
        }

        public override void Destroy(object viewinfo = null)
        {
          
        }

        public override void Resume(object viewinfo = null)
        {
            
        }

        public override void Active(object viewinfo = null)
        {
        }

        public override void Deactive(object viewinfo = null)
        {
        }

        public override void SetData(object mdata)
        {
        }

        public override object GetData()
        {
            // The plugin keeps no data of its own, so there is nothing to return.
            return null;
        }

        public override void SetFocus(object viewinfo = null)
        {
        }

    }
}
