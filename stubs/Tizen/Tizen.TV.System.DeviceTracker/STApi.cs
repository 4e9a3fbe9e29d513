// Stand-in for the device tracker's operation API: an operation is written to standard error and succeeds (0).
namespace Tizen.TV.System.DeviceTracker
{
    public static class STApi
    {
        public static int OperationCall(string operation)
        {
            global::System.Console.Error.WriteLine($"DEVICETRACKER {operation}");
            return 0;
        }
    }
}
