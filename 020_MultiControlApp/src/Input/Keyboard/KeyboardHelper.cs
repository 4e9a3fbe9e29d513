/*
 * Wraps one virtual keyboard device shared by all instances through a static field. The first
 * constructed instance creates it, and the static SendVirtualKey sends key codes and actions to
 * it.
 */
using static Tizen.TV.Application.Window.VirtualKey;
using Tizen.TV.Application.Window;
using MultiControlApp.Common;

namespace MultiControlApp.Input.Keyboard
{
    public class KeyboardHelper
    {
        private static VirtualKey virtualKey;
        private readonly string KEYBOARD_NAME = "MULTI_CONTROL_KEYBOARD";
        private bool _KeyEventAtPC = false;

        public KeyboardHelper()
        {
            if (virtualKey == null)
            {
                virtualKey = new VirtualKey(KEYBOARD_NAME);
            }
        }

        /// <summary>
        /// Clearing the shared static on finalization means later sends need a newly constructed
        /// instance.
        /// </summary>
        ~KeyboardHelper()
        {
            virtualKey = null;
        }

        public static void SendVirtualKey(uint code, ActionType type)
        {
            Logger.Info($"Sending Virtual Key : [{code}], Action : [{type}]");
            // Requires that an instance exists; before construction, virtualKey is still null.
            virtualKey.Send(code, type);
        }

        public void SetKeyEventAtPC(bool bSetAvailable)
        {
            Logger.Info("bSetAvailable = " + bSetAvailable.ToString());
            _KeyEventAtPC = bSetAvailable;
        }
    }
}
