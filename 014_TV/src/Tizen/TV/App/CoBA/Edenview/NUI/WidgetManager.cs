using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// The business plug-ins' widgets, message boxes and toasts on the home. A message box asked
    /// for while the home is hidden waits until the home shows.
    /// </summary>
    public class WidgetManager
    {
        private readonly List<ExternalWidget> widgets = new List<ExternalWidget>();
        private MessageBox delayedMessageBox = null;
        private bool widgetLoaderReady = false;

        public void InitWidgetLoader()
        {
            if (widgetLoaderReady)
            {
                return;
            }
            widgetLoaderReady = true;
            FSLogger.InfoC($"InitWidgetLoader widgets={widgets.Count}");
        }

        public void RegisterWidget(ExternalWidget widget)
        {
            if (widget != null && !widgets.Contains(widget))
            {
                widgets.Add(widget);
            }
        }

        public void UnregisterWidget(ExternalWidget widget)
        {
            widgets.Remove(widget);
        }

        public void ShowMessageBox(MessageBox msgBox)
        {
            if (!CurrentState.Shown)
            {
                delayedMessageBox = msgBox;
                return;
            }
            FSLogger.InfoC($"MessageBox {msgBox?.Title()}: {msgBox?.Contents()}");
        }

        public void CheckDelayedMessageBox()
        {
            var msgBox = delayedMessageBox;
            delayedMessageBox = null;
            if (msgBox != null)
            {
                ShowMessageBox(msgBox);
            }
        }

        public void ShowToastPopup(ToastPopup toastPopup)
        {
            BPIFactory.GetInstance().ShowToastPopup(toastPopup);
        }

        public void ShowToastDebugPopup(ToastPopup toastPopup)
        {
            if (FSSystemProperty.IsDebugMode)
            {
                ShowToastPopup(toastPopup);
            }
        }
    }
}
