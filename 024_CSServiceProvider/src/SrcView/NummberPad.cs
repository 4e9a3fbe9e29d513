/*
 * Shows an external number pad application through AppControl and follows its visibility through a
 * vconf key. RenderView stores the caller's view, saves and clears its four directional focus
 * links, then sends a launch request. The constructor registers OnNumberPadStatusChanged, which
 * runs when the key changes. Any status other than 1 counts as hidden and writes the saved focus
 * links back. Every change is passed to InputBackEvent as a NumPadStatus. Dispose sends the hide
 * request, drops subscribers and unregisters the vconf listener.
 */
using CSServiceProvider.Common;
using System;
using Tizen.Applications;
using Tizen.NUI.BaseComponents;
using Tizen.TV.System;

namespace CSServiceProvider.SrcView
{
    public class InputBackEventArgs : EventArgs
    {
        public InputBackEventArgs(object userData)
        {
            UserData = userData;
        }

        public object UserData { get; set; }
    }

    public class NumberPadView
    {
        public event EventHandler<NumPadStatus> InputBackEvent = null;
        /// <summary>
        /// RenderView and HideView send this one instance, so its ExtraData keeps every entry
        /// either of them has added.
        /// </summary>
        private AppControl appControl = new AppControl();
        private bool isNumberPadShow = false;
        private View parentView = null;
        /// <summary>
        /// Focus links of parentView, saved by SaveAndBlockFocus and written back by
        /// ResaveOldFocusRule.
        /// </summary>
        private View LeftFocusableView = null;
        private View RightFocusableView = null;
        private View UpFocusableView = null;
        private View DownFocusableView = null;



        public NumberPadView()
        {
            appControl.ApplicationId = "org.tizen.function-osd";
            SetVconfListener();
        }
        public void Dispose()
        {
            CSServiceProvider.Common.SPLog.Info();
            HideView();
            InputBackEvent = null;
            UnsetVconfListener();

        }

        public void RenderView(View view)
        {
            CSServiceProvider.Common.SPLog.Info();
            parentView = view;
            // Clearing the links before launching stops directional keys from moving focus off the
            // view while the pad is up. They come back only through the vconf callback.
            SaveAndBlockFocus(parentView);
            
            try
            {
                appControl.ExtraData?.Add("launch_mode", "launch_no_toggle");
                appControl.ExtraData?.Add("skipdone", "skip");
                appControl.ExtraData?.Add("type", "NUM_ZIP");
                appControl.ExtraData?.Add("__K_EX_FORCE_BOOST", "enable");
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception exc)
            {
                // Launch errors are logged and swallowed. The focus links stay cleared until the
                // vconf status changes.
                SPLog.Err("Exception: " + exc.Message);
            }

            return;
        }

        /// <summary>
        /// A null view returns early, so whatever links were saved before stay in the fields.
        /// </summary>
        private void SaveAndBlockFocus(View view)
        {
            if (null == view)
                return;
            //save old focus rule
            LeftFocusableView = view.LeftFocusableView;
            RightFocusableView = view.RightFocusableView;
            UpFocusableView = view.UpFocusableView;
            DownFocusableView = view.DownFocusableView;

            //clear focus rule
            view.LeftFocusableView = null;
            view.RightFocusableView = null;
            view.DownFocusableView = null;
            view.UpFocusableView = null;
        }
        private void ResaveOldFocusRule(View view)
        {
            if (null == view)
                return;
            view.LeftFocusableView = LeftFocusableView;
            view.RightFocusableView = RightFocusableView;
            view.DownFocusableView = DownFocusableView;
            view.UpFocusableView = UpFocusableView;
        }

        public void HideView()
        {
            try
            {
                // The hide command is added to the same ExtraData, so this request also carries
                // any launch extras added earlier.
                appControl.ExtraData?.Add("cmd", "hide");
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception exc)
            {
                SPLog.Err("Exception: " + exc.Message);
            }
        }

        private void SetVconfListener()
        {
            CSServiceProvider.Common.SPLog.Info();
            // Pairs with UnsetVconfListener, which must pass the same key and handler to stop the
            // callbacks.
            Vconf.NotifyKeyChanged(CSServiceProvider.Common.CommonDefines.NUMBERPAD_STATUS, OnNumberPadStatusChanged, IntPtr.Zero);
        }

        private void UnsetVconfListener()
        {
            CSServiceProvider.Common.SPLog.Info();
            Vconf.IgnoreKeyChanged(CSServiceProvider.Common.CommonDefines.NUMBERPAD_STATUS, OnNumberPadStatusChanged);
        }

        private void OnNumberPadStatusChanged(IntPtr node, IntPtr userData)
        {
            CSServiceProvider.Common.SPLog.Info();
            int status;
            Vconf.GetInt(CSServiceProvider.Common.CommonDefines.NUMBERPAD_STATUS, out status);
            CSServiceProvider.Common.SPLog.Info($"Number pad vconf status: {status} ");

            // Only 1 means shown. For example, 0 or any other value marks the pad hidden and
            // restores parentView's focus links.
            if (1 == status)
            {
                isNumberPadShow = true;
            }
            else
            {
                isNumberPadShow = false;
                ResaveOldFocusRule(parentView);
            }

            // The raw vconf integer is cast straight to NumPadStatus without a range check.
            InputBackEvent?.Invoke(this, (NumPadStatus)status);
        }
    }
}
