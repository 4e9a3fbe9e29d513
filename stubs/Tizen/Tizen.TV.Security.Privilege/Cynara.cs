// Stand-in for the Cynara privilege checker: a privilege is granted only when the device store holds
// "cynara/<privilege>=true"; otherwise every check answers denied.
namespace Tizen.TV.Security.Privilege
{
    public static class Cynara
    {
        public static int CynaraInitialize(bool async) => (int)CynaraResult.CYNARA_API_SUCCESS;

        public static void CynaraFinish() { }

        public static string GetUid() => DeviceStore.GetString("cynara/uid");

        public static int CynaraCheck(string client, string clientSession, string user, string privilege)
        {
            return DeviceStore.GetBool("cynara/" + privilege) ? (int)CynaraResult.CYNARA_API_ACCESS_ALLOWED : (int)CynaraResult.CYNARA_API_ACCESS_DENIED;
        }
    }

    public enum CynaraResult
    {
        CYNARA_API_ACCESS_DENIED = 0,
        CYNARA_API_SUCCESS = 0,
        CYNARA_API_ACCESS_ALLOWED = 2,
    }

    public enum CynaraError
    {
        CynaraErrorNone = 0,
    }

    public enum CynaraCheckResult
    {
        CynaraCheckAccessDenied = 0,
        CynaraCheckAccessAllowed = 2,
    }
}
