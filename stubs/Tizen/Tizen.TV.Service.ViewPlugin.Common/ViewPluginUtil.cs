// Stand-in for the view-plug-in framework's helpers: the detailed check log (a debug line with the caller's name).
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public static class ViewPluginUtil
    {
        public static void DETAIL_CHECK_LOG(string message = "", [CallerMemberName] string caller = "")
        {
            Log.Write("D", "VIEWPLUGIN", caller + " " + message);
        }
    }
}
