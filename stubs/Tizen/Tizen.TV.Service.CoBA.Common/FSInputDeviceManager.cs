// Stand-in for the CoBA service library's input device watch: which kind of input (remote keys, mouse,
// touch) the user uses now; the keys of a run come from the remote.
using System;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.CoBA.Common
{
    public class FSInputDeviceManager
    {
        /// <summary>The one watch, the same that Singleton gives.</summary>
        public static FSInputDeviceManager GetInstance() => Singleton<FSInputDeviceManager>.GetInstance();

        private CursorMgrUtilExtension.DevClass current = CursorMgrUtilExtension.DevClass.DEV_CLASS_KEY;

        public event Action InputDeviceChanged;

        public CursorMgrUtilExtension.DevClass CurrentInputDevice
        {
            get => current;
            set
            {
                if (current == value) return;
                firstKey = value == CursorMgrUtilExtension.DevClass.DEV_CLASS_KEY;
                current = value;
                InputDeviceChanged?.Invoke();
            }
        }

        private bool firstKey;

        /// <summary>True once after the input turned to the remote's keys from another kind of input.</summary>
        public bool IsFocusGainedByFirstKey()
        {
            bool result = firstKey;
            firstKey = false;
            return result;
        }

        /// <summary>True while the input is the remote's keys.</summary>
        public bool CheckInputDeviceRemoteKey() => current == CursorMgrUtilExtension.DevClass.DEV_CLASS_KEY;
    }

    /// <summary>Stand-in for the cursor manager's kinds of input device.</summary>
    public static class CursorMgrUtilExtension
    {
        public enum DevClass
        {
            DEV_CLASS_KEY,
            MouseMove,
            MouseWheel,
            DEV_CLASS_TOUCH,
            INPUT_DEV_CONTROLLER_TP,
            INPUT_DEV_SMARTTHINGS_TP,
        }
    }
}
