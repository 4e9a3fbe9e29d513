/*
 * Singleton that grabs a fixed set of remote-control keys for the main NUI window on Initialize
 * and releases them on Terminate. Grabbing and releasing both rebuild the list from
 * GetGrabKeyList, so a key added there is grabbed and released alike.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;
using Tizen.NUI;

using static QuickLaunch.Main.MainFactory;
using QuickLaunch.System;
using Tizen.Applications;

namespace QuickLaunch.Common.System.Key
{
    internal class KeyMonitor : Singleton<KeyMonitor>
    {
        public KeyMonitor()
        {
        }

        public void Initialize()
        {
            GrabKeysForMainWindow();
        }

        public void Terminate()
        {
            UnGrabKeysForMainWindow();
        }

        /// <summary>
        /// Builds a new list on each call: eight keys (Back, Exit, Return, the four arrows, More)
        /// use exclusive grabs, and five (Home, channel up, Android menu, BT voice, channel guide)
        /// use shared grabs.
        /// </summary>
        private List<KeyValuePair<string, TVKeyGrabModes>> GetGrabKeyList()
        {
            var keyList = new List<KeyValuePair<string, TVKeyGrabModes>>();

            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>("XF86Back", TVKeyGrabModes.TV_KEY_EXCLUSIVE_GRAB));
            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>("XF86Exit", TVKeyGrabModes.TV_KEY_EXCLUSIVE_GRAB));
            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>("Return", TVKeyGrabModes.TV_KEY_EXCLUSIVE_GRAB));
            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>("Left", TVKeyGrabModes.TV_KEY_EXCLUSIVE_GRAB));
            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>("Right", TVKeyGrabModes.TV_KEY_EXCLUSIVE_GRAB));
            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>("Up", TVKeyGrabModes.TV_KEY_EXCLUSIVE_GRAB));
            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>("Down", TVKeyGrabModes.TV_KEY_EXCLUSIVE_GRAB));
            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>("XF86More", TVKeyGrabModes.TV_KEY_EXCLUSIVE_GRAB));
            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>("XF86Home", TVKeyGrabModes.TV_KEY_SHARED_GRAB));
            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>("XF86RaiseChannel", TVKeyGrabModes.TV_KEY_SHARED_GRAB));
            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>("XF86AndroidMenu", TVKeyGrabModes.TV_KEY_SHARED_GRAB));
            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>("XF86BTVoice", TVKeyGrabModes.TV_KEY_SHARED_GRAB));
            keyList.Add(new KeyValuePair<string, TVKeyGrabModes>("XF86ChannelGuide", TVKeyGrabModes.TV_KEY_SHARED_GRAB));

            return keyList;
        }

        /// <summary>
        /// Public, so it can be called outside Initialize.
        /// </summary>
        public void GrabKeysForMainWindow()
        {
            Log.E("GrabKeysForMainWindow START");

            var keyList = GetGrabKeyList();

            TVWindow.GrabKeyList(Tizen.NUI.Window.Instance, keyList);

            Log.E("GrabKeysForMainWindow END");
        }

        private void UnGrabKeysForMainWindow()
        {
            Log.E("UnGrabKeysForMainWindow START");

            var keyList = GetGrabKeyList();

            TVWindow.UnGrabKeyList(Tizen.NUI.Window.Instance, keyList);

            Log.E("UnGrabKeysForMainWindow END");
        }
    }
}
