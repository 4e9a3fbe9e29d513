// Stand-in for the TV service: the scanned channels come from the device store
// ("tvservice/services": "serviceId,major-minor,programSourceId" entries separated by ';'); a source
// change is written to the device store ("tvservice/source", "tvservice/service_id").
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService
{
    public class TVServiceAPI
    {
        private static readonly TVServiceAPI instance = new TVServiceAPI();

        public static TVServiceAPI Instance() => instance;

        public ISourceControl CreateSourceControl(Profile profile, int index) => new SourceControl();

        public IServiceList CreateServiceList(Profile profile, int index) => new ServiceList();

        private sealed class SourceControl : ISourceControl
        {
            public int SetSource(Source source, string option) => SetSource(source, 0, option);

            public int SetSource(Source source, ulong serviceId, string option)
            {
                DeviceStore.Set("tvservice/source", (int)source);
                if (serviceId != 0) DeviceStore.Set("tvservice/service_id", serviceId);
                return 0;
            }

            public void Dispose()
            {
            }
        }

        private sealed class ServiceList : IServiceList
        {
            public int GetServiceList(out List<ServiceInfo> services)
            {
                services = new List<ServiceInfo>();
                foreach (string entry in DeviceStore.GetString("tvservice/services").Split(';'))
                {
                    string[] parts = entry.Split(',');
                    if (parts.Length < 2 || !ulong.TryParse(parts[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out ulong id)) continue;
                    string[] number = parts[1].Trim().Split('-');
                    int.TryParse(number[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out int major);
                    int minor = 0;
                    if (number.Length > 1) int.TryParse(number[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out minor);
                    services.Add(new ServiceInfo { ServiceId = id, Major = major, Minor = minor, ProgramSourceId = parts.Length > 2 ? parts[2].Trim() : "" });
                }
                return 0;
            }
        }
    }
}
