// Stand-in for the device tracker's operation API: an operation is written to the log and succeeds (0).
namespace Tizen.TV.System.DeviceTracker
{
    public static class STApi
    {
        public static int OperationCall(string operation)
        {
            Log.Write("I", "DEVICETRACKER", operation);
            return 0;
        }
    }
}
