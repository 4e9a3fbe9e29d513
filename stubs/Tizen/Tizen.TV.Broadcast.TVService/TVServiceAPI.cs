// Stand-in for the TV service: the current source is the device store's "tv/current_source" (a
// Types.Source name; TV when unset).
using System;

namespace Tizen.TV.Broadcast.TVService
{
    public static class Types
    {
        public enum Source
        {
            Error = -1,
            TV = 0,
            HDMI1 = 1,
            HDMI2 = 2,
            HDMI3 = 3,
            HDMI4 = 4,
        }

        public enum Profile
        {
            Host,
        }
    }

    public class SourceControl : IDisposable
    {
        public int GetCurrentSourceInfo(ref Types.Source source)
        {
            string value = DeviceStore.GetString("tv/current_source");
            source = value == "" ? Types.Source.TV : Enum.TryParse(value, out Types.Source s) ? s : Types.Source.Error;
            return 0;
        }

        public void Dispose()
        {
        }
    }

    public class TVServiceAPI
    {
        private static readonly TVServiceAPI instance = new TVServiceAPI();

        public static TVServiceAPI Instance() => instance;

        public SourceControl CreateSourceControl(Types.Profile profile, int index) => new SourceControl();
    }
}
