/*
 * Speaks text through the platform TTS client in screen-reader mode, gated by a configuration
 * flag, and can join a two-part announcement whose front and back pieces arrive in separate calls.
 * Play merges or parks the pieces in shared fields, creates and prepares the client on first use
 * once the system bus is ready, then hands the text to Run. Run stops or prepares the client and,
 * through WaitFlag, polls until it is Ready before queuing and playing the text. A 500 ms timer,
 * started when a back piece arrives alone, speaks that piece by itself if no front piece follows.
 * Dispose releases the timer and client; the finalizer path releases nothing.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Tizen.Uix.Tts;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;
using static Tizen.TV.System.SysEvent.SysEvent;
using Tizen.TV.Service.CoBA.Common;
using static Log;
using static Log.Level;
namespace QuickLaunch.TTS
{
    public class TTSWraper : IDisposable
    {
        /// <summary>
        /// combine with others,input position type.
        /// </summary>
        public enum ContentPosition
        {
            /// <summary>
            /// Spoken first; parked until a back piece is pending.
            /// </summary>
            Front,
            /// <summary>
            /// Spoken last; parked and timed while no front piece is pending.
            /// </summary>
            Back,
            /// <summary>
            /// Spoken as given without pairing, and discards any parked piece.
            /// </summary>
            Total
        }

        /// <summary>
        /// Null until the first Play that passes the gate; stays set even if Prepare threw, so Run
        /// must cope with an unprepared client.
        /// </summary>
        private TtsClient client;
        private Tizen.NUI.Timer waitFrontContentTimer;
        /// <summary>
        /// Pending halves of a split announcement; both are reset to null before any speech starts.
        /// </summary>
        private string frontContent;
        private string backContent;

        /// <summary>
        /// Construct of TTSWraper
        /// </summary>
        public TTSWraper()
        {
            // 500 ms is how long a lone back piece waits for its front piece.
            waitFrontContentTimer = new Tizen.NUI.Timer(500);
            waitFrontContentTimer.Tick += WaitFrontContentTimerTick;
        }

        /// <summary>
        /// Disconstruct of TTSWraper
        /// </summary>
        ~TTSWraper()
        {
            $"Destruct TTSWraper".ErrorLog();
            Dispose(false);
        }

        /// <summary>
        /// dispose
        /// </summary>
        public void Dispose()
        {
            $"Dispose".ErrorLog();
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// dispose
        /// </summary>
        /// <param name="disposing"> disposing </param>
        protected virtual void Dispose(bool disposing)
        {
            $"Dispose TTSWraper disposing : {disposing}".ErrorLog();
            if (disposing)
            {
                if (waitFrontContentTimer != null)
                {
                    waitFrontContentTimer.Tick -= WaitFrontContentTimerTick;
                    waitFrontContentTimer.Dispose();
                    waitFrontContentTimer = null;
                }

                if (client != null)
                {
                    // Unprepare is skipped in Created and Unavailable, where the client has no
                    // connection to release.
                    if (client.CurrentState != State.Created && client.CurrentState != State.Unavailable)
                    {
                        $"client.CurrentState: {client.CurrentState}".ErrorLog();
                        client.Unprepare();
                    }
                    client.Dispose();
                    client = null;
                }
            }

        }
        /// <summary>
        /// Check tts on or off
        /// </summary>
        /// <returns> on or off</returns>
        public bool FlagEnable()
        {
            // The lookup's own result is ignored, so ttsOn keeps whatever the out call left in it.
            FSConfigAdapter.GetInstance().GetConfigBool(BoolKey.CommonScreenReaderInQuickLaunchEnable, out bool ttsOn);
            return ttsOn;
        }

        /// <summary>
        /// play for tts
        /// </summary>
        /// <param name="contents"> tts contents</param>
        /// <param name="position"> position of contents should be play</param>
        public async void Play(string contents, ContentPosition position = ContentPosition.Total)
        {
            if (!FlagEnable())
            {
                "ttsOn is false do nothing".ErrorLog();
                return;
            }
            else
            {
                if (string.IsNullOrEmpty(contents))
                {
                    // A single space marks "nothing to say": the pairing logic still runs, but
                    // speech is skipped further down.
                    contents = " ";
                }

                if (position == ContentPosition.Front)
                {
                    if (backContent == null)
                    {
                        $"Wait back content, current content is {contents}".ErrorLog();
                        frontContent = contents;
                        return;
                    }
                    else
                    {
                        // With "Volume" as front and "10" pending as back, this yields "Volume,
                        // 10".
                        contents = $"{contents}, {backContent}";
                    }
                }
                else if (position == ContentPosition.Back)
                {
                    // When a back piece is already pending, the new piece falls through and is
                    // spoken alone, and the pending one is cleared below.
                    if (backContent == null)
                    {
                        if (frontContent == null)
                        {
                            $"Wait front content, current content is {contents}".ErrorLog();
                            backContent = contents;
                            // If no front piece arrives within 500 ms, the tick handler speaks the
                            // parked back piece by itself.
                            waitFrontContentTimer.Start();
                            return;
                        }
                        else
                        {
                            contents = $"{frontContent}, {contents}";
                        }
                    }
                }
                else
                {
                    $"Current call plays total content = {contents}".ErrorLog();
                }

                // Pending pieces and the timer are cleared before any await, so a later call
                // starts pairing afresh.
                frontContent = null;
                backContent = null;
                waitFrontContentTimer.Stop();
                if (client == null)
                {
                    using (CheckTime ct = new CheckTime($"CT:Wait SESSION_BUS ready"))
                    {
                        // A result other than 1 means the bus did not come up within the 10000
                        // limit; the client is not created and this text is dropped.
                        if (WaitDbusReady(BusType.SystemBus, 10000) != 1)
                        {
                            "SESSION_BUS is not ready".ErrorLog();
                            return;
                        }
                    }

                    try
                    {
                        // Failures here are only logged, so the next Play does not retry creation
                        // if the client object already exists.
                        client = new TtsClient();
                        client.CurrentMode = Mode.ScreenReader;
                        client.Prepare();
                    }
                    catch (InvalidOperationException e)
                    {
                        if (e.Message == "AudioPolicyBlocked")
                        {
                            "AudioPolicyBlocked do nothing".ErrorLog();
                        }
                        else
                        {
                            e.Message.ErrorLog();
                        }
                    }
                    catch (Exception e)
                    {
                        e.Message.ErrorLog();
                    }
                }

                // Joined pieces such as " , 10" differ from the marker and are still spoken.
                if (contents != " ")
                {
                    await Run(contents);
                }
                else
                {
                    "Contents is Null".ErrorLog();
                }
            }
        }

        private async Task Run(string contents)
        {
            try
            {
                $"Contents : {contents}".ErrorLog();
                $"currentState: {client?.CurrentState}".ErrorLog();
                // Prepare moves a fresh client toward Ready, and Stop cancels speech in progress
                // so the new text replaces it rather than queuing behind it.
                switch (client?.CurrentState)
                {
                    case null:
                        break;

                    case State.Created:
                        client.Prepare();
                        break;

                    case State.Playing:
                    case State.Paused:
                        client.Stop();
                        break;

                    default:
                        break;
                }

                // Prepare and Stop finish asynchronously, so the state is polled for up to about
                // ten seconds.
                if (client?.CurrentState != State.Ready)
                {
                    await WaitFlag(10);
                }

                // A false screen-reader setting blocks speech even when the client is Ready; a
                // null client reaches the final else branch.
                if (client?.IsScreenReaderOn == false)
                {
                    "ScreenReaderOn is off".ErrorLog();
                }
                else if (client?.CurrentState == State.Ready)
                {
                    client.AddText(contents, null, 0, 0);
                    client.Play();
                }
                else
                {
                    $"tts is not played current state: {client?.CurrentState}".ErrorLog();
                }
            }
            catch (InvalidOperationException e)
            {
                if (e.Message == "AudioPolicyBlocked")
                {
                    "AudioPolicyBlocked do nothing".ErrorLog();
                }
                else
                {
                    e.Message.ErrorLog();
                }
            }
            catch (Exception e)
            {
                e.Message.ErrorLog();
            }
        }

        /// <summary>
        /// Waits one second before each check, so even an already Ready client costs one second.
        /// </summary>
        private async Task WaitFlag(int times)
        {
            int count = 0;
            while (true)
            {
                $"Wait currentState: {client?.CurrentState} /count: {count}".ErrorLog();
                await Task.Delay(1000);

                count++;
                if (client?.CurrentState == State.Ready)
                {
                    "Ready".ErrorLog();
                    break;
                }
                else
                {
                    // Count is tested only after incrementing, so a times of zero or less is never
                    // matched and the loop then ends only on Ready.
                    if (count == times)
                    {
                        $"count : {times}   expired".ErrorLog();
                        break;
                    }
                }
            }
        }

        private bool WaitFrontContentTimerTick(object o, EventArgs args)
        {
            // Position defaults to Total, so the parked piece is spoken alone and the pending
            // fields are cleared.
            Play(backContent);
            // Returning false keeps the timer from firing again until the next Start.
            return false;
        }
    }
}
