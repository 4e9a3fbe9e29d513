/*
 * Gives the plugin one place to read the device power state and to attach or detach power
 * listeners. Calls go through a single FSPowerManager, created lazily under a lock on first use
 * and then kept. In cold boot mode GetPowerState does not use that manager; it reads the state
 * from Deviced and maps it to FSPowerManager.State. Listener changes run on a background task by
 * default, so they may take effect after the call returns.
 */
using Tizen.TV.Service.CoBA.Common;


using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.System.Manager;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class DevicePowerUtil
    {
        private static FSPowerManager pmgr = null;      // power manager
        private static readonly object pmgrLock = new object();
        /// <summary>
        /// The null check and the assignment sit inside one lock, so concurrent first callers
        /// create only one manager.
        /// </summary>
        private static FSPowerManager powerManager
        {
            get
            {
                lock (pmgrLock)
                {
                    if (null == pmgr )
                    {
                        using (new CheckTime("Create PowerManager"))
                        {
                            pmgr = new FSPowerManager();
                        }
                    }

                    return pmgr;
                }
            }
        }


        /// <summary>
        /// Collapses raw Deviced values into three states: Low counts as Normal, AlwaysOnState
        /// counts as Suspend, and any value not listed becomes Unknown.
        /// </summary>
        private static FSPowerManager.State ConvertPowerState(int powerState)
        {
            switch(powerState)
            {
                case (int)PowerState.Normal:
                case (int)PowerState.Low:
                    return FSPowerManager.State.Normal;

                case (int)PowerState.Suspend:
                case (int)PowerState.AlwaysOnState:
                    return FSPowerManager.State.Suspend;

                case (int)PowerState.Unknown:
                default:
                    return FSPowerManager.State.Unknown;
            }
        }

        public static FSPowerManager.State GetPowerState()
        {
            using (new CheckTime("GetPowerState"))
            {
                // This branch never touches powerManager, so a cold-boot query does not create the
                // manager.
                if (CurrentState.ColdbootMode)
                {
                    FSLogger.InfoC("GetBootInfo to DevicePowerGetState");
                    PowerState state = Deviced.DevicePowerGetState();
                    return ConvertPowerState((int)state);
                }

                return powerManager.PowerState();
            }
        }

        public static void RegisterPowerListener(FSPowerManager.IListener listener, bool async = true)
        {
            // Pass async as false when the listener must be attached before this method returns.
            if (false == async)
            {
                powerManager.SetListener(listener);
            }
            else
            {
                FSParallelThread.Task((o) =>
                {
                    powerManager.SetListener(listener);
                    return null;
                });
            }
        }

        public static void UnregisterPowerListener(FSPowerManager.IListener listener, bool async = true)
        {
            if (false == async)
            {
                powerManager.RemoveListener(listener);
            }
            else
            {
                FSParallelThread.Task((o) =>
                {
                    powerManager.RemoveListener(listener);
                    return null;
                });
            }
        }

    }
}
