/*
 * Holds one remote type value, readable and settable anywhere within this assembly.
 */
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    static class RemoteUtil
    {
        internal static RemoteType remoteType { get; set; }
    }
}
