/*
 * Holds the idle auto-tune delay value, starting at the shorter first value after a coldboot and
 * at the longer default value otherwise. The constructor subscribes to power state changes and to
 * changes of the SetupDone config value. Each switch to the Active power state can set the delay
 * back to the first value when AutoStart is 1, but a wake by the indicator button always ends on
 * the default value. Callers read the delay, test which of the two constants it equals, or switch
 * it to the default with SetToDefaultTime.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.System.Manager;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Manage idle autotune time
    /// </summary>
    public class AutoTuneTimeManager : Singleton<AutoTuneTimeManager>, FSPowerManager.IListener, IConfigIntListener
    {
        /// <summary>
        /// Shorter delay used after a coldboot start, or on waking to Active while the AutoStart
        /// config is 1.
        /// </summary>
        private static readonly uint FIRST_AUTO_TUNE_TIME = 15000;
        /// <summary>
        /// Longer delay used on a non-coldboot start, after SetToDefaultTime, or after a wake by
        /// the indicator button.
        /// </summary>
        private static readonly uint DEFAULT_AUTO_TUNE_TIME = 60000;

        private uint autoTuneTime = FIRST_AUTO_TUNE_TIME;
        private FSPowerManager powerManager = null;
        private bool firstEntryColdboot = true;

        private AutoTuneTimeManager()
        {
            // The power manager is created and given its listener on a worker task, so
            // powerManager can still be null right after construction; the finalizer checks for
            // that before removing the listener.
            FSParallelThread.Task(new WorkerTask((o) =>
            {
                powerManager = new FSPowerManager();
                powerManager.SetListener(this);
                return null;
            }));

            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.SetupDone, this);

            // Only a non-coldboot start replaces the field's initial first value with the default.
            if (CurrentState.ColdbootMode == false)
            {
                FSLogger.InfoC("ColdbootMode is false , set init auto tune time to default !");
                autoTuneTime = DEFAULT_AUTO_TUNE_TIME;
            }
        }

        ~AutoTuneTimeManager()
        {
            if (powerManager != null)
            {
                powerManager.RemoveListener(this);
                powerManager = null;
            }
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.SetupDone, this);
        }

        /// <summary>
        /// Only the two constants are ever assigned, so this returns one of them and exactly one of
        /// the two Is...AutoTuneTime checks is true.
        /// </summary>
        public uint GetAutoTuneTime()
        {
            return autoTuneTime;
        }

        public bool IsDefaultAutoTuneTime()
        {
            return autoTuneTime == DEFAULT_AUTO_TUNE_TIME;
        }

        public bool IsFirstAutoTuneTime()
        {
            return autoTuneTime == FIRST_AUTO_TUNE_TIME;
        }

        /// <summary>
        /// Reads CurrentState directly, so the result depends on the boot kind and not on the
        /// stored delay.
        /// </summary>
        public bool IsFirstEntryByColdboot()
        {
            return CurrentState.IsColdBoot || CurrentState.IsInstantOn;
        }

        public void SetToDefaultTime()
        {
            FSLogger.InfoC("Set DEFAULT_AUTO_TUNE_TIME");
            autoTuneTime = DEFAULT_AUTO_TUNE_TIME;
        }

        public void OnPowerChange(FSPowerManager.State current, FSPowerManager.State previous)
        {
            int autoStart = 0;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.AutoStart, out autoStart);
            FSLogger.InfoC ("[%s1 -> %s2] autoStart: %d1",
                            autoStart,
                            FSLogger.GetEnumName (previous),
                            FSLogger.GetEnumName (current));
            // Only the Active state is acted on; every other transition is just logged.
            switch (current)
            {
            case FSPowerManager.State.Active:
                {
                    var wakeupReason = Deviced.DevicePowerGetWakeupReason();
                    FSLogger.InfoC("[%s1 -> %s2] wakeupReason: %s3",
                                   FSLogger.GetEnumName(previous),
                                   FSLogger.GetEnumName(current),
                                   FSLogger.GetEnumName(wakeupReason));

                    // Sets the short first delay again on every return to Active while AutoStart
                    // is 1.
                    if (autoStart == 1)
                    {
                        autoTuneTime = FIRST_AUTO_TUNE_TIME;
                        FSLogger.InfoC ("when standby to on, it should do autotune!!");
                    }

                    // Checked after the AutoStart step, so a wake by the indicator button ends
                    // with the default delay even when AutoStart is 1.
                    if (wakeupReason == PowerWakeupReason.By_Indicator_Btn)
                    {
                        SetToDefaultTime();
                    }
                 }
                break;
            }
        }

        /// <summary>
        /// Only a SetupDone change to 0 has an effect, clearing firstEntryColdboot the first time
        /// it happens; later changes leave it false.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            if (key == FSConfigAdapter.IntKey.SetupDone)
            {
                if (changedValue == 0)
                {
                    if (firstEntryColdboot == true)
                    {
                        FSLogger.InfoC("Set firstEntryColdboot false");
                        firstEntryColdboot = false;
                    }
                }
            }
        }
    }
}
