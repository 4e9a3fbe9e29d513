/*
 * Opens an external number pad through an app control and follows its visibility through a vconf
 * key. RenderView saves and clears the parent view's four directional focus links, then sends the
 * launch request. When the key later holds any value other than 1, the links are restored and
 * InputBackEvent is raised. The listener is registered in the constructor and removed in Dispose,
 * which first hides the pad if it is reported shown.
 */
using System;
using Tizen.Applications;
using Tizen.NUI.BaseComponents;
using Tizen.TV.System;
using com.quavilor.tv.CSBilling.Core;

namespace com.quavilor.tv.CSBilling.FluxView
{
    /// <summary>
    /// As raised by BillingNumberPadView, both the sender and UserData are null.
    /// </summary>
    public class InputBackEventArgs : EventArgs
    {
        public object UserData { get; set; }
        public InputBackEventArgs(object userData)
        {
            this.UserData = userData;
        }
    }

    public class BillingNumberPadView
    {

        public event EventHandler<InputBackEventArgs> InputBackEvent;

        /// <summary>
        /// Written only by the vconf callback, so Dispose hides the pad only after that callback
        /// has reported it shown.
        /// </summary>
        private bool isNumberPadShow;

        private readonly AppControl appControl = new()
        {
            ApplicationId = "org.tizen.function-osd"
        };

        // Backup and restore
        private View parentView;
        /// <summary>
        /// Focus links saved by SaveAndBlockFocus; each RenderView call overwrites them.
        /// </summary>
        private View LeftFocusableView;
        private View RightFocusableView;
        private View UpFocusableView;
        private View DownFocusableView;
        public BillingNumberPadView()
        {
            SetVconfListener();
        }

        public void Dispose()
        {
            BillingLogger.Info();
            if (isNumberPadShow)
            {
                HideView();
            }


            // Dropping subscribers before removing the listener keeps a late vconf change from
            // reaching old handlers.
            InputBackEvent = null;

            UnsetVconfListener();
        }

        public void RenderView(View view)
        {
            BillingLogger.Info();

            parentView = view;
            SaveAndBlockFocus(parentView);
            // Launch failures are logged and swallowed, so the parent stays without focus links
            // until the vconf key reports the pad hidden.
            try
            {
                appControl.ExtraData?.Add("type", "NUM_ZIP");
                appControl.ExtraData?.Add("launch_mode", "launch_no_toggle");
                appControl.ExtraData?.Add("skipdone", "skip");
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                BillingLogger.Err($"Exception: {e.Message}");
            }
        }

        /// <summary>
        /// Clearing every link stops arrow keys from moving focus out of the parent while the pad
        /// is open.
        /// </summary>
        private void SaveAndBlockFocus(View view)
        {
            if (view == null)
                return;
            LeftFocusableView = view.LeftFocusableView;
            RightFocusableView = view.RightFocusableView;
            UpFocusableView = view.UpFocusableView;
            DownFocusableView = view.DownFocusableView;
            view.LeftFocusableView = null;
            view.RightFocusableView = null;
            view.DownFocusableView = null;
            view.UpFocusableView = null;
        }
        private void ResaveOldFocusRule(View view)
        {
            if (view == null)
                return;
            view.LeftFocusableView = LeftFocusableView;
            view.RightFocusableView = RightFocusableView;
            view.DownFocusableView = DownFocusableView;
            view.UpFocusableView = UpFocusableView;
        }
        /// <summary>
        /// Sends a hide command through the same app control, and exceptions are logged, not
        /// rethrown.
        /// </summary>
        public void HideView()
        {
            try
            {
                appControl.ExtraData?.Add("cmd", "hide");
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                BillingLogger.Err($"Exception: {e.Message}");
            }
        }

        private void SetVconfListener()
        {
            BillingLogger.Info();
            Vconf.NotifyKeyChanged("memory/function-osd/number_pad_show", OnNumberPadStatusChanged, IntPtr.Zero);
        }

        private void UnsetVconfListener()
        {
            BillingLogger.Info();
            Vconf.IgnoreKeyChanged("memory/function-osd/number_pad_show", OnNumberPadStatusChanged);
        }

        private void OnNumberPadStatusChanged(IntPtr node, IntPtr userData)
        {
            BillingLogger.Info();
            Vconf.GetInt("memory/function-osd/number_pad_show", out int data);
            BillingLogger.Info($"Number pad vconf status: {data} ");
            // A value of 1 means shown. Any other value, 0 included, is treated as hidden,
            // restores focus and raises InputBackEvent.
            if (1 != data)
            {
                isNumberPadShow = false;
                ResaveOldFocusRule(parentView);
               InputBackEvent?.Invoke(null, new InputBackEventArgs(null));
            }
            else
            {
                isNumberPadShow = true;
            }
        }
    }
   
}
