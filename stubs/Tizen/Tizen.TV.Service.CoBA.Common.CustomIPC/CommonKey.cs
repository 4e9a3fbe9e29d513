// Stand-in for the CoBA custom IPC's bundle keys of call parameters and return values.
namespace Tizen.TV.Service.CoBA.Common.CustomIPC
{
    public static class CommonKey
    {
        public const string KEY_FIRST_PARAM = "KEY_FIRST_PARAM";
        public const string KEY_SECOND_PARAM = "KEY_SECOND_PARAM";
        public const string KEY_THIRD_PARAM = "KEY_THIRD_PARAM";
        public const string KEY_RETURN_VALUE = "KEY_RETURN_VALUE";
    }
}
