/*
 * Keeps the single process-wide quick-launch mode and notifies subscribers only when the mode
 * actually changes. Initialize and Terminate both go through ChangeMode to return to AppsOnly, so
 * the same no-op rule applies to them.
 */
namespace QuickLaunch
{
    internal class QLModeController : Tizen.TV.Service.CoBA.Common.Singleton<QLModeController>
    {
        public delegate void DelegateOnModeChanged(QLMode previousMode, QLMode currentMode);

        private QLMode mode;
        /// <summary>
        /// Starting with an empty handler lets ChangeMode raise the event without a null check,
        /// even when nothing has subscribed.
        /// </summary>
        public event DelegateOnModeChanged OnModeChanged = new DelegateOnModeChanged((QLMode e, QLMode o) => { });

        public QLModeController()
        {
        }

        public void Initialize()
        {
            ChangeMode(QLMode.AppsOnly);
        }

        public void Terminate()
        {
            ChangeMode(QLMode.AppsOnly);
        }

        public QLMode GetCurrentMode()
        {
            Log.E($"{mode}");
            return mode;
        }

        public void ChangeMode(QLMode mode)
        {
            // Setting the mode that is already current returns early and raises no event. Because
            // the field starts at QLMode's default value, Initialize fires nothing if that default
            // is AppsOnly.
            if (this.mode == mode) {
                Log.E($"{mode} is already set.");
                return;
            }

            QLMode prev = this.mode;
            Log.E($"Mode {prev} is changed to {mode}");

            // The field is updated before handlers run, so a handler that calls GetCurrentMode
            // sees the new mode.
            this.mode = mode;
            OnModeChanged(prev, mode);
        }
    }
}
