/*
 * Shares keyboard events between this device and connected devices through a lazily created
 * singleton. Locally hooked keys and delivered key events become key-down or key-up messages, sent
 * only while the proxy reports a connected device. Incoming events go through SetKeyEvent, which
 * replays them on the virtual keyboard. keyDownList records held keys, so only keys that were
 * pressed get a key-up, and ReleaseVirtualKey can lift every held key at once.
 */
using Tizen.TV.Application.Window;
using System.Runtime.InteropServices;
using static Tizen.TV.Application.Window.VirtualKey;
using MultiControlApp.MCF;
using System.Collections.Generic;
using MultiControlApp.Common;
using Tizen.System;

namespace MultiControlApp.Input.Keyboard
{
    /*
     * Class to control share keyboard event between smartphone and TV
     */
    public class KeyboardShare
    {
        /// <summary>
        /// List.Contains and Remove compare these structs by value across all three fields; type is
        /// left 0 here, so entries match by their codes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct KeyboardShareKeyEvent
        {
            public uint vkCode;
            public uint scanCode;
            public uint type;
        }

        private readonly KeyboardHelper helper;

        private McfProxy mcfProxy;
        private McfMultiControlMessage mcfMultiControlMessage;

        /* Singleton instance */
        private static KeyboardShare _instance;
        public static KeyboardShare Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new KeyboardShare();

                return _instance;
            }
        }

        private KeyCode tizenKeyCode = null;
        private List<KeyboardShareKeyEvent> keyDownList = new List<KeyboardShareKeyEvent>();

        private KeyboardShare()
        {
            tizenKeyCode = KeyCode.Instance();
            // Creating the helper ensures the shared virtual keyboard exists before SetKeyEvent or
            // ReleaseVirtualKey sends through it.
            helper = new KeyboardHelper();
            mcfProxy = McfProxy.Instance;
            mcfMultiControlMessage = McfMultiControlMessage.Instance;
        }

        /// <summary>
        /// Start KeyboardShare
        /// </summary>
        public void Start()
        {
            Logger.Info("");
        }

        /// <summary>
        /// Stop KeyboardShare
        /// </summary>
        public void Stop()
        {
            Logger.Info("");
            ClearKeyDownList();
        }

        /// <summary>
        /// Returns true after forwarding, whether or not a device was connected to receive the
        /// message.
        /// </summary>
        public bool KeyboardHook_KeyDown(int scanCode)
        {
            Logger.Info("scanCode : " + scanCode.ToString());

            SendKeyDown(scanCode);

            return true;
        }

        public bool KeyboardHook_KeyUp(int scanCode)
        {
            Logger.Info("ScanCode : " + ((ScanCodeMap)scanCode).ToString());

            SendKeyUp(scanCode);

            return true;
        }

        private bool HasNoScanCode(int scanCode)
        {
            return scanCode == 0;
        }

        private bool IsNumberPad(int scanCode)
        {
            return (scanCode >= 71 && scanCode <= 83);
        }

        private bool IsAltKey(int scanCode)
        {
            return scanCode == 56 || scanCode == 100;
        }

        private bool IsLanguageKey(int scanCode)
        {
            return scanCode == 122;
        }

        private bool IsHanjaKey(int scanCode)
        {
            return scanCode == 123;
        }

        private bool IsEscapeKey(int scanCode)
        {
            return scanCode == 1;
        }

        public void SetKeyEvent(int scanCode, KeyMotionType eventType)
        {
            if (eventType == KeyMotionType.KeyDown)
            {
                KeyboardShareKeyEvent keyEvent = default(KeyboardShareKeyEvent);
                // The virtual key code is the scan code plus 8; scan code 30 becomes 38. Key-up
                // uses the same mapping, so list lookups match.
                keyEvent.vkCode = (uint)(scanCode + 8);
                keyEvent.scanCode = (uint)scanCode;

                // A repeated key-down is not added twice, but it is still sent again to the
                // virtual keyboard.
                if (!keyDownList.Contains(keyEvent))
                {
                    keyDownList.Add(keyEvent);
                    Logger.Info("Add key - keyDownList.Count = " + keyDownList.Count.ToString());
                }

                KeyboardHelper.SendVirtualKey(keyEvent.vkCode, ActionType.KeyDown);
            }
            else if (eventType == KeyMotionType.KeyUp)
            {
                KeyboardShareKeyEvent keyEvent = default(KeyboardShareKeyEvent);
                keyEvent.vkCode = (uint)(scanCode + 8);
                keyEvent.scanCode = (uint)scanCode;

                // A key-up for a key not recorded as held is dropped, so the virtual keyboard
                // never gets a key-up without a matching down.
                if (!keyDownList.Contains(keyEvent))
                {
                    return;
                }

                keyDownList.Remove(keyEvent);
                Logger.Info("Remove key - keyDownList.Count = " + keyDownList.Count.ToString());

                KeyboardHelper.SendVirtualKey(keyEvent.vkCode, ActionType.KeyUp);
            }
        }

        public void DeliverKeyBoardKeyEvent(int key, int keyType)
        {
            // Only 0 means key-down; every other keyType value is treated as key-up.
            if (keyType == 0) // Down
            {
                SendKeyDown(key);
            }
            else
            {
                SendKeyUp(key);
            }
        }

        public void SendKeyDown(int key)
        {
            // With no connected device the key is dropped without error.
            if (mcfProxy.AnyConnectedDevice())
            {
                mcfMultiControlMessage.SendKeyDownMessage(key);
            }
        }

        public void SendKeyUp(int key)
        {
            if (mcfProxy.AnyConnectedDevice())
            {
                mcfMultiControlMessage.SendKeyUpMessage(key);
            }
        }

        public void ClearKeyDownList()
        {
            Logger.Info("");
            // Empties the list without sending key-ups, unlike ReleaseVirtualKey, so any keys
            // still held stay down on the virtual keyboard.
            helper.SetKeyEventAtPC(true);

            keyDownList.Clear();
        }

        public void ReleaseVirtualKey()
        {
            // Sends a key-up for each held key in press order, then empties the list, so a second
            // call sends nothing.
            foreach (KeyboardShareKeyEvent keyEvent in keyDownList)
            {
                Logger.Info($"Release Virtual Key = {keyEvent.vkCode}, {(ScanCodeMap)keyEvent.scanCode}");
                KeyboardHelper.SendVirtualKey(keyEvent.vkCode, ActionType.KeyUp);
            }
            keyDownList?.Clear();
        }
    }
}
