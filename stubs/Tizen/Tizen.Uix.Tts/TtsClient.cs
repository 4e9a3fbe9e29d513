// Stand-in for the platform's TTS client: Prepare reaches Ready on the main loop; Play speaks the
// queued text into the log (tag TTS) and returns to Ready.
using System;
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.Uix.Tts
{
    public enum State
    {
        Created,
        Ready,
        Playing,
        Paused,
        Unavailable,
    }

    public enum Mode
    {
        Default,
        Notification,
        ScreenReader,
    }

    public class StateChangedEventArgs : EventArgs
    {
        public State Previous { get; internal set; }
        public State Current { get; internal set; }
    }

    public class ErrorOccurredEventArgs : EventArgs
    {
        public string ErrorMessage { get; internal set; }
    }

    public class TtsClient : IDisposable
    {
        private readonly List<string> queue = new List<string>();
        private int nextId;

        public event EventHandler<StateChangedEventArgs> StateChanged;
        public event EventHandler<ErrorOccurredEventArgs> ErrorOccurred;

        public State CurrentState { get; private set; } = State.Created;
        public Mode CurrentMode { get; set; }
        public uint MaxTextSize => 2000;

        /// <summary>The screen reader is on when the device store says "db/setting/accessibility/tts=true".</summary>
        public bool IsScreenReaderOn => DeviceStore.GetBool("db/setting/accessibility/tts");

        private void Move(State next)
        {
            State previous = CurrentState;
            CurrentState = next;
            StateChanged?.Invoke(this, new StateChangedEventArgs { Previous = previous, Current = next });
        }

        public void Prepare()
        {
            MainLoop.Post(() => { if (CurrentState == State.Created) Move(State.Ready); });
        }

        public void Unprepare()
        {
            CurrentState = State.Created;
        }

        public int AddText(string text) => AddText(text, "", 0, 0);

        /// <summary>
        /// Language, voice type and speed are ignored here, and text is queued in any state; the
        /// platform's TtsClient uses them and throws InvalidOperationException in the Created
        /// state.
        /// </summary>
        public int AddText(string text, string language, int voiceType, int speed)
        {
            queue.Add(text);
            return ++nextId;
        }

        public void Play()
        {
            Move(State.Playing);
            foreach (string text in queue)
            {
                Log.Write("I", "TTS", "speak " + text);
            }
            queue.Clear();
            MainLoop.Post(() => { if (CurrentState == State.Playing) Move(State.Ready); });
        }

        public void Stop()
        {
            queue.Clear();
            if (CurrentState == State.Playing || CurrentState == State.Paused) Move(State.Ready);
        }

        /// <summary>
        /// Empty here, whereas the platform's TtsClient releases its native TTS handle on Dispose.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
