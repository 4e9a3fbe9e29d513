// Stand-in for the CoBA service library's debug print: written to the log.
namespace Tizen.TV.Service.CoBA.Common
{
    public static class QDebug
    {
        public static void print(string message)
        {
            Log.Write("D", "QDEBUG", message);
        }
    }
}
