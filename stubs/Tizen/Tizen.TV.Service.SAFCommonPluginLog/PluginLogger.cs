// Stand-in for the SAF common plug-in logger: "L/SAFCommonPlugin: Member: message" on standard error.
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.SAFCommonPluginLog
{
    public static class PluginLogger
    {
        private const string TAG = "SAFCommonPlugin";

        public static void I(string message = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => global::Tizen.Log.Write("I", TAG, func + ": " + message);
        public static void E(string message = "", [CallerMemberName] string func = "", [CallerLineNumber] int line = 0) => global::Tizen.Log.Write("E", TAG, func + ": " + message);
    }
}
