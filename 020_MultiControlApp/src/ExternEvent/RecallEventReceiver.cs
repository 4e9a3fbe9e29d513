/*
 * Init grabs the key for the application window and attaches a key handler; Dispose releases the
 * grab and detaches the handler. Dispose ungrabs whatever list Init last stored, so the two are
 * meant to be paired.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.Application.Window;
using Tizen.TV.FLUX;
using Logger = MultiControlApp.Common.Logger;

namespace MultiControlApp.ExternEvent
{
    /// <summary>
    /// Grabs the blue key exclusively for the NUI window and forwards its releases as RECALL with
    /// value 0.
    /// </summary>
    internal class RecallEventReceiver : ExternEventReceiver
    {
        /// <summary>
        /// Holds the grab list set in Init so Dispose can release the same keys.
        /// </summary>
        private List<KeyValuePair<string, GrabModes>> keyGrabList = new List<KeyValuePair<string, GrabModes>>();

        public RecallEventReceiver(Action<EventType, int, string> income)
        {
            ExternEventType = EventType.RECALL;
            CallBack = delegate (int v, string s)
            {
                income(ExternEventType, v, s);
            };
        }

        public override void Dispose()
        {
            // The window handle is looked up again rather than stored; both lookups use the NUI
            // window singleton.
            IntPtr windowHandle = Tizen.TV.FLUX.TVWindow.GetWindowHandle(Tizen.NUI.Window.Instance);
            KeyGrabUtilVd.Instance.UnSetGrabKeyListAsync(windowHandle, keyGrabList);
            Tizen.NUI.Window.Instance.KeyEvent -= Instance_KeyEvent;
        }

        protected override void Init()
        {
            IntPtr windowHandle = Tizen.TV.FLUX.TVWindow.GetWindowHandle(Tizen.NUI.Window.Instance);

            // Clearing first keeps a repeated Init from adding the key twice.
            keyGrabList.Clear();
            keyGrabList.Add(new KeyValuePair<string, GrabModes>("XF86Blue", GrabModes.EXCLUSIVE));
            KeyGrabUtilVd.Instance.SetGrabKeyListAsync(windowHandle, keyGrabList);

            Tizen.NUI.Window.Instance.KeyEvent += Instance_KeyEvent;
        }

        private void Instance_KeyEvent(object? sender, Tizen.NUI.Window.KeyEventArgs e)
        {
            // Every key event is logged at debug level with its state, device and key details
            // before the filter below.
            Logger.Debug($"{(int)e.Key.State} dn:{e.Key.DeviceName} kn:{e.Key.KeyPressedName} kc:{e.Key.KeyCode} cls:{e.Key.DeviceClass.ToString()} sub:{e.Key.DeviceSubClass.ToString()}");
            // Only the grabbed key's key-up is forwarded, so one press gives one callback.
            if (e.Key.State == Tizen.NUI.Key.StateType.Up && e.Key.KeyPressedName == "XF86Blue")
                CallBack(0, string.Empty);
        }
    }
}
