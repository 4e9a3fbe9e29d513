// Stand-in for the TV multimedia player: keeps its source and walks Idle, Ready, Playing as it is told.
// Nothing plays, so playback never completes on its own.
using System;
using System.Threading.Tasks;
using Tizen.Multimedia;
using Tizen.TV.NUI.VideoWindowControl;

namespace Tizen.TV.Multimedia
{
    public class Player : IDisposable
    {
        public Display Display { get; set; }
        public bool IsLooping { get; set; }
        public PlayerState State { get; private set; } = PlayerState.Idle;
        public MediaSource Source { get; private set; }
        public StreamControl StreamControl { get; } = new StreamControl();
        public PlayerDisplaySettings DisplaySettings { get; } = new PlayerDisplaySettings();

        public event EventHandler<EventArgs> PlaybackCompleted;

        public void SetSource(MediaSource source) => Source = source;

        public Task PrepareAsync()
        {
            State = PlayerState.Ready;
            return Task.CompletedTask;
        }

        public void Start() => State = PlayerState.Playing;

        public void Stop() => State = PlayerState.Ready;

        public void Unprepare() => State = PlayerState.Idle;

        public void Dispose()
        {
        }
    }

    public class StreamControl
    {
        public StreamTrack Audio { get; } = new StreamTrack();
        public StreamTrack Video { get; } = new StreamTrack();
    }

    public class StreamTrack
    {
        public bool Active { get; private set; } = true;

        public void Activate() => Active = true;

        public void Deactivate() => Active = false;
    }

    public class PlayerDisplaySettings
    {
        private readonly VideoWindow videoWindow = new VideoWindow();

        public Rotation Rotation { get; set; }

        public IVideoWindowControl GetVideoWindowControl() => videoWindow;

        private sealed class VideoWindow : IVideoWindowControl
        {
        }
    }
}
