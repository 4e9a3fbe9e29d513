// Stand-in for the broadcast programme guide: the present programme of a service is
// "tvservice/service/<serviceId>/program" in the device store (empty when unknown).
using System.Globalization;

namespace Tizen.TV.Broadcast.ItvsHybridInfo
{
    public class ProgramData
    {
        private readonly string title;

        internal ProgramData(string title)
        {
            this.title = title;
        }

        public string Title() => title;
    }

    public class HCProgramAPI
    {
        public (bool, ProgramData) GetPresentProgram(ulong serviceId)
        {
            string key = "tvservice/service/" + serviceId.ToString(CultureInfo.InvariantCulture) + "/program";
            return (DeviceStore.Contains(key), new ProgramData(DeviceStore.GetString(key)));
        }
    }
}
