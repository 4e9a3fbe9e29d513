// Stand-in for the CoBA service library's AV mute control of the home (AV output control daemon):
// each request is written to the log; the current source is kept.
namespace Tizen.TV.Service.CoBA.Common
{
    public class FSAVMuteControl
    {
        public string CurrentSource { get; set; }

        public void AvocSettingByColdboot() => Log.Write("I", "AVMUTE", "AvocSettingByColdboot");

        public void ResigterEventForAvoc(bool register, bool byStandby) => Log.Write("I", "AVMUTE", "ResigterEventForAvoc " + register + " " + byStandby);

        public void ExitFullHome(bool byPause) => Log.Write("I", "AVMUTE", "ExitFullHome " + byPause);

        public void ExitStandbyFullHome() => Log.Write("I", "AVMUTE", "ExitStandbyFullHome");
    }
}
