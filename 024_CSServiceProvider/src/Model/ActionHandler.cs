/*
 * Declares three view-callback delegate types and a helper that turns pointer mode always on and
 * attaches or detaches one Execute handler on FLUX components. Only subscribers present in
 * mouseExecute when SetMouseEvent runs are hooked up, because += copies the event's current
 * invocation list.
 */
using System;

using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.FLUX.Component;

using CSServiceProvider.Model;
using CSServiceProvider.Common;

#pragma warning disable CS0612

namespace CSServiceProvider.Model
{
    public class ActionHandler
    {
        public delegate void ClickHandler(View obj);
        public delegate void CloseHandler(View obj);
        public delegate void FocusHandler(View obj);

    }

    public class WidgetMouseSupport
    {
        public event EventHandler<Tizen.TV.FLUX.Component.Component.ExecuteEventArgs> mouseExecute;
        private DateTime returnClickTime = DateTime.MinValue;

        public static void AddWidgetMouseSupport()
        {
            UIConfig.SupportPointingMode = UIConfig.PointingMode.AlwaysOn;
            return;
        }

        public void SetMouseEvent(Tizen.TV.FLUX.Component.Component com)
        {
            SPLog.Start("");
            if (com != null)
            {
                com.Execute += mouseExecute;

                // Pointer behavior is set only for non-null components, together with the
                // subscription.
                com.PointingBehavior = PointingBehaviorMode.Top;
            }
        }

        public void RemoveMouseEvent(Tizen.TV.FLUX.Component.Component com)
        {
            if (com != null)
            {
                // Detaching works only if mouseExecute still holds the handlers that were
                // attached.
                com.Execute -= mouseExecute;
            }
        }
    }
}
