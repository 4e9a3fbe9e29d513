/*
 * Watches the screen-mirroring play-status vconf key and forwards its integer value unchanged each
 * time the key changes. Init starts the watch and Dispose stops it; IsMirroring reads the key
 * directly for callers that need the current state without waiting for a change.
 */
using System;
using Tizen.TV.System;
using Logger = MultiControlApp.Common.Logger;

namespace MultiControlApp.ExternEvent
{
    internal class ScreenMirroringEventReceiver : ExternEventReceiver
    {
        const string VCONF_KEY_SCREEN_MIRROR_RUNNING = "memory/menu/network/screenmirroring/play_status";

        /// <summary>
        /// Last value read in the change handler; IsMirroring does not use it.
        /// </summary>
        private int isScreenMirrorRunning = 0;

        public ScreenMirroringEventReceiver(Action<EventType, int, string> income)
        {
            ExternEventType = EventType.SCREENMIRRORINGSTATUS;
            CallBack = delegate (int v, string s)
            {
                income(ExternEventType, v, s);
            };
        }

        protected override void Init()
        {
            Logger.Debug("+");
            Tizen.TV.System.Vconf.NotifyKeyChanged(VCONF_KEY_SCREEN_MIRROR_RUNNING, OnVconfChange, default(IntPtr));
        }

        void OnVconfChange(IntPtr node, IntPtr userData)
        {
            Logger.Start();
            // The value is read fresh from vconf on each notification rather than taken from the
            // notification node.
            int result = Tizen.TV.System.Vconf.GetInt(VCONF_KEY_SCREEN_MIRROR_RUNNING, out isScreenMirrorRunning);
            Logger.Info($"Screen Mirroring Vconf changed [Enabled] : {isScreenMirrorRunning}");

            try
            {
                int tempStatus = isScreenMirrorRunning;
                // Exceptions from the callback are caught and logged, so they do not leave the
                // vconf notification.
                CallBack.Invoke(tempStatus, string.Empty);
            }
            catch (Exception exp)
            {
                Logger.Error("Exception while parsing: " + exp.Message.ToString());
            }
        }

        public override void Dispose()
        {
            Tizen.TV.System.Vconf.IgnoreKeyChanged(VCONF_KEY_SCREEN_MIRROR_RUNNING, OnVconfChange);
        }

        public bool IsMirroring()
        {
            int running;
            Tizen.TV.System.Vconf.GetInt(VCONF_KEY_SCREEN_MIRROR_RUNNING, out running);
            // Any nonzero status counts as mirroring.
            return running != 0;
        }
    }
}
