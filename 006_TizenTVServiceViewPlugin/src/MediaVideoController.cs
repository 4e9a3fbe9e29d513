/*
 * Wraps one Tizen TV Player that draws into the application window, with calls meant to run in the
 * order Create, SetVideoUri, Play, Stop and Destroy. Create builds the player with its audio and
 * video streams switched off. Play prepares the source from VideoUri only when the player is Idle,
 * then starts it and switches both streams on. Stop brings the player back to Idle through Stop
 * and Unprepare, so the next Play reads VideoUri again; SetVideoUri depends on this. The player's
 * completion is passed on as OnPlaybackCompleted, and most methods return early when no player
 * exists.
 */
using Tizen.TV.Multimedia;
using Tizen.TV.NUI.VideoWindowControl;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Multimedia;
using Tizen.NUI;
using System;
using System.Threading.Tasks;
using Player = Tizen.TV.Multimedia.Player;
using Rotation = Tizen.Multimedia.Rotation;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// This has implemented media-player.
    /// </summary>
    internal class MediaVideoController
    {
        /// <summary>
        /// Prepare reads this value, so SetVideoUri must be called before the first Play.
        /// </summary>
        public string VideoUri { get; private set; } = null;
        /// <summary>
        /// Null until Create succeeds and again after Destroy; the other methods check it before
        /// touching the player.
        /// </summary>
        private Player player = null;

        internal event Action OnPlaybackCompleted;

        /// <summary>
        /// To create a player instance.
        /// </summary>
        internal void Create()
        {
            FSLogger.DebugC();
            try
            {
                // IsLooping is false so playback stops at the end of the media instead of
                // restarting.
                player = new Player()
                {
                    Display = new Display(Window.Instance),
                    IsLooping = false,
                };
                // Both streams start switched off, and Play switches them on only after Start.
                player.StreamControl.Audio.Deactivate();
                player.StreamControl.Video.Deactivate();
                player.PlaybackCompleted += PlayerOnPlaybackCompleted; ;
            }
            catch (Exception e)
            {
                // Errors are only logged; if the constructor throws, player stays null and later
                // calls return early.
                FSLogger.ErrorC("Exception : %s1", e.Message);
            }
        }
        /// <summary>
        /// To destroys the player.
        /// </summary>
        internal async Task Destroy()
        {
            FSLogger.DebugC();

            if (player == null)
            {
                return;
            }
            // Stop runs first so the player is unprepared before the handler is detached and the
            // player is disposed.
            await Stop();
            player.PlaybackCompleted -= PlayerOnPlaybackCompleted;
            player.Dispose();
            // Clearing the field makes later calls return early and lets Create build a new
            // player.
            player = null;
        }
        /// <summary>
        /// To update player window orientation.
        /// </summary>
        /// <param name="orientation"> The device orientation value.</param>
        /// <returns>Nothings.</returns>
        public void UpdatePlayerWindowOrientation(Window.WindowOrientation orientation)
        {
            FSLogger.DebugC();
            if (player == null)
            {
                FSLogger.ErrorC("Player Instance was null!");
                return;
            }
            try
            {
                // Portrait maps to Rotate270 and PortraitInverse to Rotate90; any value not listed
                // falls back to Rotate0, the same as Landscape.
                switch (orientation)
                {
                    case Window.WindowOrientation.Landscape:

                        player.DisplaySettings.Rotation = Rotation.Rotate0;
                        break;

                    case Window.WindowOrientation.Portrait:

                        player.DisplaySettings.Rotation = Rotation.Rotate270;
                        break;

                    case Window.WindowOrientation.LandscapeInverse:

                        player.DisplaySettings.Rotation = Rotation.Rotate180;
                        break;

                    case Window.WindowOrientation.PortraitInverse:

                        player.DisplaySettings.Rotation = Rotation.Rotate90;
                        break;

                    default:

                        player.DisplaySettings.Rotation = Rotation.Rotate0;
                        break;

                }
            }
            catch (InvalidOperationException ie)
            {
                FSLogger.ErrorC("Update Player Display Rotation >> InvalidOperationException %s1", ie.Message);
            }
        }
        /// <summary>
        /// Only an Idle player gets the source and is prepared; in any other state this does
        /// nothing, so a new URI takes effect only after Stop has unprepared the player.
        /// </summary>
        internal async Task Prepare()
        {
            FSLogger.DebugC();
            if (player == null)
            {
                return;
            }
            FSLogger.InfoC("video state: %s1", player.State.ToString());
            if (player.State == PlayerState.Idle)
            {
                player.SetSource(new MediaUriSource(VideoUri));
                await player.PrepareAsync();
            }
        }
        /// <summary>
        /// To play the media content.
        /// </summary>
        /// <returns>Retuns bool.</returns>
        internal async Task<bool> Play()
        {
            FSLogger.DebugC();
            try
            {
                // Prepare handles a null player itself, and the check below then makes Play return
                // false.
                await Prepare();
                if (player == null)
                {
                    return false;
                }
                FSLogger.InfoC("video state: %s1", player.State.ToString());
                // Start runs only from Ready (just prepared) or Paused; a player already Playing
                // falls through to false, so a second Play in a row returns false.
                switch (player.State)
                {
                    case PlayerState.Ready:
                    case PlayerState.Paused:
                        player.Start();
                        player.StreamControl.Audio.Activate();
                        player.StreamControl.Video.Activate();
                        return true;
                }
            }
            catch (Exception exception)
            {
                // Errors from preparing or starting are logged, and Play reports them as false.
                FSLogger.ErrorC("%s1", exception.Message);
            }
            return false;
        }
        /// <summary>
        /// To stop the media content.
        /// </summary>
        internal async Task Stop()
        {
            FSLogger.DebugC();
            try
            {
                if (player != null)
                {
                    // The local state is set to Ready after Stop, so one call takes Playing or
                    // Paused through Stop and then Unprepare to Idle, while a Ready player is only
                    // unprepared.
                    var state = player.State;
                    if ((state == PlayerState.Paused) || (state == PlayerState.Playing))
                    {
                        player.Stop();
                        state = PlayerState.Ready;
                    }

                    if (state == PlayerState.Ready)
                    {
                        player.Unprepare();
                    }
                }
            }
            catch (Exception exception)
            {
                FSLogger.ErrorC(" Exception : %s1", exception.Message);
            }
        }
        /// <summary>
        /// To set the URI path of the media.
        /// </summary>
        /// <param name="videoUri">The URI path of the media.</param>
        internal async void SetVideoUri(string videoUri)
        {
            FSLogger.DebugC("video uri : %s1", videoUri);
            if (VideoUri == videoUri)
            {
                FSLogger.DebugC("video uri is same");
                return;
            }
            VideoUri = videoUri;
            await Stop();
        }

        /// <summary>
        /// To get the VideoWindowControl of the player instance.
        /// </summary>
        /// <returns>Returns the VideoWindowControl of the player instance</returns>
        internal IVideoWindowControl GetVideoWindowControl()
        {
            FSLogger.DebugC();
            if (player == null)
            {
                FSLogger.ErrorC("Player Instance was null!");
                return null;
            }
            // Returns null rather than throwing when there is no player.
            return player.DisplaySettings.GetVideoWindowControl();
        }

        /// <summary>
        /// Attached in Create and detached in Destroy; passes the event on without its arguments.
        /// </summary>
        private void PlayerOnPlaybackCompleted(object o, EventArgs eventArgs)
        {
            FSLogger.DebugC();
            OnPlaybackCompleted?.Invoke();
        }
    }
}
