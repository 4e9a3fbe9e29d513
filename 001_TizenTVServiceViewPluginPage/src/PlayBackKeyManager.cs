/*
 * Grabs and releases the six media playback keys for the app window through one lazily created
 * instance. The key list is built once, with each key in non-exclusive mode, and reused for both
 * grab and ungrab. A boolean flag makes repeated grabs or ungrabs no-ops, so only the first call
 * after a state change reaches KeyGrabUtilVd.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.TV.Application.Window;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    class PlayBackKeyManager
    {
        private readonly List<string> playbackKeyNameList = new List<string>() {
                    "XF86PlayBack", "XF86AudioPlay", "XF86AudioPause", "XF86AudioStop", "XF86AudioRewind", "XF86AudioNext"};
        private List<KeyValuePair<string, GrabModes>> playbackKeys = null;

        static private PlayBackKeyManager instance;
        /// <summary>
        /// Creates the shared instance on first use and returns it afterwards.
        /// </summary>
        static internal PlayBackKeyManager GetInstance()
        {
            if (instance == null)
            {
                instance = new PlayBackKeyManager();
            }

            return instance;
        }

        private List<KeyValuePair<string, GrabModes>> GetPlaybackKeyList()
        {
            if (playbackKeys == null)
            {
                playbackKeys = new List<KeyValuePair<string, GrabModes>>();
                playbackKeyNameList.ForEach(key => playbackKeys.Add(new KeyValuePair<string, GrabModes>(key, GrabModes.NON_EXCLUSIVE)));
            }
            return playbackKeys;
        }

        /// <summary>
        /// Set as soon as the asynchronous grab is issued, not when it completes.
        /// UnGrabPlaybackKeyList acts only while it is true.
        /// </summary>
        bool grab = false;

        internal void GrabPlaybackKeyList()
        {

            if (grab == false)
            {
                using (new CheckTime())
                {
                    KeyGrabUtilVd.Instance.SetGrabKeyListAsync(TVWindow.GetWindowHandle(Window.Instance), GetPlaybackKeyList());
                    grab = true;
                }
            }

        }

        internal void UnGrabPlaybackKeyList()
        {
            if (grab == true)
            {
                using (new CheckTime())
                {
                    KeyGrabUtilVd.Instance.UnSetGrabKeyListAsync(TVWindow.GetWindowHandle(Window.Instance), GetPlaybackKeyList());
                    grab = false;
                }
            }
        }
        /// <summary>
        /// Exact, case-sensitive match against the six key names.
        /// </summary>
        internal bool IsPlayBackKey(string key)
        {
            return playbackKeyNameList.Contains(key);
        }
    }
}
