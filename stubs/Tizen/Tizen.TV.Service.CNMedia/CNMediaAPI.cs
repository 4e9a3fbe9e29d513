// Stand-in for the CN media service's API: a request to it is written to the log.
namespace Tizen.TV.Service.CNMedia
{
    public class CNMediaAPI
    {
        private static readonly CNMediaAPI instance = new CNMediaAPI();

        public static CNMediaAPI Instance() => instance;

        public void InvokeTVAuthWidget()
        {
            Log.Write("I", "CNMEDIA", "InvokeTVAuthWidget");
        }
    }
}
