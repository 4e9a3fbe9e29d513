// Stand-in for the CoBA core's guide messages (nudge popups) shown before an action: a message of a
// type is shown when the device store says "message/<type>=true"; showing it is logged, and Show then
// returns true so the caller stops its action.
namespace Tizen.TV.Service.CoBA.Core.Util
{
    public static class Message
    {
        public enum Type
        {
            Nudge,
            AppsStoreNudgePopup,
            B2B_Network_Check,
            HOSPITALITY_LOCK,
        }

        public static bool Show(Type type, string caller, bool sync = false)
        {
            if (!DeviceStore.GetBool("message/" + type)) return false;
            Log.Write("I", "MESSAGE", "show " + type + " for " + caller);
            return true;
        }
    }
}
