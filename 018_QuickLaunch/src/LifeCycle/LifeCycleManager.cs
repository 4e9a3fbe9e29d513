/*
 * Relays show, hide and terminate requests as events. Callers use ShowApp, HideApp or Terminate,
 * and each one logs and then raises the matching event for its subscribers.
 */
using Tizen.TV.Service.CoBA.Common;

namespace QuickLaunch.LifeCycle
{
    internal class LifeCycleManager : Singleton<LifeCycleManager>
    {
        /// <summary>
        /// Both events start with an empty delegate, so raising them when nothing has subscribed
        /// does not throw.
        /// </summary>
        public event DelegateOnLifeCycleChanged OnLifeCycleChanged = delegate{};
        public event DelegateOnTerminated OnTerminated = delegate{};

        public LifeCycleManager()
        {

        }

        public void ShowApp()
        {
            Log.E("");

            OnLifeCycleChanged(QLLifeCycle.ShowApp, ExitReason.NotDefined, false);
        }

        public void HideApp(ExitReason exitReason = ExitReason.NotDefined, bool exitApp = true)
        {
            Log.E($"{exitReason}");

            OnLifeCycleChanged(QLLifeCycle.HideApp, exitReason, exitApp);
        }

        public void Terminate()
        {
            Log.E("");

            OnTerminated();
        }

        public delegate void DelegateOnLifeCycleChanged(QLLifeCycle lifeCycle, ExitReason exitReason, bool exitApp);
        public delegate void DelegateOnTerminated();
    }
}
