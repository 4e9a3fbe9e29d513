// Stand-in for the TV's sound output routes.
namespace Tizen.TV.Multimedia
{
    public enum SoundTvOutputRoute
    {
        TvOutputSpeaker = 0,
        TvOutputExternalOut,
        TvOutputReceiver,
        TvOutputBluetooth,
        TvOutputSoundShare,
        TvOutputHeadphone,
        TvOutputConnectWithExternalAudio,
        TvOutputUsbsound,
        TvOutputSymphony1Hdmi,
        TvOutputSymphony1Spdif,
        TvOutputSymphony1Wifi,
        TvOutputSoundShareHdmi,
        TvOutputSoundShareSpdif,
        TvOutputSoundShareWifi,
    }
}
