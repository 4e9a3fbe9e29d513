/*
 * Fans BPI events out to OnBPIListener objects that are held only through weak references.
 * Register and unregister edit the shared list under a lock on that list. SendBpiEvent copies the
 * live targets under the same lock, then calls each one's OnBPIEvent outside it, in registration
 * order.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    class BPIStateManager : Singleton<BPIStateManager>
    {
        /// <summary>
        /// Weak references let a listener be collected without unregistering. Registering one
        /// listener twice makes it receive every event twice.
        /// </summary>
        private List<WeakReference<OnBPIListener>> listEvent = new List<WeakReference<OnBPIListener>>();

        public Action<BPIEvent>? BpiEvent = null;

        public void RegisterEvent(OnBPIListener listener)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: RegisterEvent");
            lock (listEvent)
            {
                listEvent.Add(new WeakReference<OnBPIListener>(listener));
            }
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: RegisterEvent END");
        }

        public void UnregisterEvent(OnBPIListener listener)
        {
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: UnregisterEvent");
            lock (listEvent)
            {
                // Also drops entries whose target was collected; SendBpiEvent skips dead entries
                // but never removes them.
                listEvent.RemoveAll(item => item.Get() == listener || item.Get() == null);
            }
            FSLogger.DebugC("%s1", "[PERFORMANCE_TEST]: UnregisterEvent END");
        }

        public void SendBpiEvent(BPIEvent e)
        {
            var listeners = new List<OnBPIListener>();

            // Copying first keeps a listener that registers or unregisters inside OnBPIEvent from
            // altering the list being enumerated.
            lock (listEvent)
            {
                foreach (var _listener in listEvent)
                {
                    _listener.TryGetTarget(out OnBPIListener? listener);
                    if (listener != null)
                    {
                        listeners.Add(listener);
                    }
                }
            }

            int index = 0;
            foreach (var listener in listeners)
            {

                index++;
                FSLogger.ErrorC("[%s1] Send -> %s2 (%d1/%d2)", index, listeners.Count, FSLogger.GetEnumName(e), listener.GetType().Name);
                listener.OnBPIEvent(e);
            }

            FSLogger.ErrorC("[%s1] Send Finished", FSLogger.GetEnumName(e));
        }
    }
}
