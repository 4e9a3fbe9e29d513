/*
 * Extension methods that translate raw values into the app's enums: a StatusInfo status code into
 * DeviceStatus, and a key name string into KeyCommand.
 */
using MultiControlApp.Data;
using Tizen.TV.Broadcast.TVService;

namespace MultiControlApp.Common
{
    internal static class StatusInfoEx
    {
        internal static DeviceStatus GetDeviceStatus(this StatusInfo info)
        {
            // Both SCREEN_ON and any unrecognised code map to None, so IsScreenOn also returns
            // true for an unknown status value.
            return info.STATUS switch
            {
                (int)DeviceStatusEx.SCREEN_ON => DeviceStatus.None,
                (int)DeviceStatusEx.FLIP_FOLD => DeviceStatus.FlipFolded,
                (int)DeviceStatusEx.COVER_CLOSED => DeviceStatus.CoverClosed,
                (int)DeviceStatusEx.PC_SLEEP => DeviceStatus.PcSleep,
                (int)DeviceStatusEx.BY_PROXIMITY => DeviceStatus.ByProximity,
                (int)DeviceStatusEx.WAKEUP_PREVENTION => DeviceStatus.WakeUpPrevention,
                (int)DeviceStatusEx.SCREEN_OFF => DeviceStatus.ScreenOff,
                _ => DeviceStatus.None,
            };
        }

        internal static bool IsScreenOn(this StatusInfo info)
        {
            return info.GetDeviceStatus() == DeviceStatus.None;
        }
    }

    public static class EnumExtension
    {
        /// <summary>
        /// Exact, case-sensitive match: "Return" becomes Click and "XF86Back" becomes BackPress.
        /// Null or any other string falls to the discard arm and yields Invalid.
        /// </summary>
        public static KeyCommand GetKeyCommand(this string key)
        {
            return key switch
            {
                "Up"=> KeyCommand.Up,
                "Down"=> KeyCommand.Down,
                "Left" => KeyCommand.Left,
                "Right" => KeyCommand.Right,
                "Return"=> KeyCommand.Click,
                "XF86Back" => KeyCommand.BackPress,
                _ => KeyCommand.Invalid,
            };
        }
    }
}
