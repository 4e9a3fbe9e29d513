// Stand-in for the TV's audio manager, over the stand-in host's DeviceStore: the speaker selection
// is "audio/speaker_selection" (a route number); setting it raises speakerChanged on the main loop.
using System;

namespace Tizen.TV.Multimedia
{
    public class SpeakerSelectionChangeEvent : EventArgs
    {
        public SoundTvOutputRoute Route { get; internal set; }
    }

    public static class Audio
    {
        private const string SpeakerKey = "audio/speaker_selection";
        private static EventHandler<SpeakerSelectionChangeEvent> changed;

        public static event EventHandler<SpeakerSelectionChangeEvent> speakerChanged
        {
            add
            {
                if (changed == null) DeviceStore.Watch(SpeakerKey, OnStore);
                changed += value;
            }
            remove
            {
                changed -= value;
                if (changed == null) DeviceStore.Unwatch(SpeakerKey, OnStore);
            }
        }

        public static int SoundManagerSetSpeakerSelection(SoundTvOutputRoute route)
        {
            DeviceStore.Set(SpeakerKey, (int)route);
            return 0;
        }

        public static int SoundManagerSetMasterMute(bool mute)
        {
            DeviceStore.Set("audio/master_mute", mute);
            return 0;
        }

        private static void OnStore(string key)
        {
            changed?.Invoke(null, new SpeakerSelectionChangeEvent { Route = (SoundTvOutputRoute)DeviceStore.GetInt(key) });
        }
    }
}
