/*
 * Tracks which device holds focus. On each focus change it releases any held virtual key, records
 * the new target, stamps the change with the next sequence number and sends it to each device in
 * the MCF agent's connected list.
 */
using System;
using MultiControlApp.Common;
using MultiControlApp.Data;
using MultiControlApp.Input.Keyboard;
using MultiControlApp.MCF;

namespace MultiControlApp.MultiControl
{
    // singleton class
    internal sealed class FocusHandler
    {
        public const int FOCUS_SEQ_INI = 1;

        public string FocusedDevice { get; set; } = null;
        public string LastFocusedDevice { get; set; } = null;
        public int    focusedDeviceSequence { get; set; } = FOCUS_SEQ_INI;

        private static FocusHandler _instance;
        public static FocusHandler Instance
        {
          get
          {
              if (_instance == null)
              {
                  _instance = new FocusHandler();
              }
              return _instance;
          }
        }

        private FocusHandler() { }

        public void SendFocusDeviceChangedEvent(FocusDeviceChangedInfo focusInfo)
        {
            // Send virtual-key execution end when moving layout focus.
            KeyboardShare.Instance.ReleaseVirtualKey();

            FocusedDevice = focusInfo.TARGET;

            // The counter wraps from Int32.MaxValue back to FOCUS_SEQ_INI instead of overflowing
            // into negatives, so sequences stay within 1..Int32.MaxValue; e.g. MaxValue is
            // followed by 1.
            if (focusedDeviceSequence == Int32.MaxValue)
                focusedDeviceSequence = FOCUS_SEQ_INI;
            else
                focusedDeviceSequence++;

            // The same info object, with SEQ set once, goes to every connected device.
            focusInfo.SEQ = focusedDeviceSequence;

            // Broadcast Focused_Device_Changed to connected PM(Phones and MCC)s
            foreach (string mac in McfAgent.Instance.connectedDevices.Keys)
            {
                McfMultiControlMessage.Instance.SendMainchannelControl(focusInfo, mac, null);
            }
        }
    }
}
