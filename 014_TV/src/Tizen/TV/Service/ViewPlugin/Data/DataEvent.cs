/*
 * Delivers data events to registered listeners in registration order, until one listener claims
 * the event by returning true. A single, eagerly created handler is shared, and each event carries
 * up to four untyped parameters.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Data
{
    public class DataEventArgs
    {
        public object param1;
        public object param2;
        public object param3;
        public object param4;
        /// <summary>
        /// Only param1 is required, and the other three default to null.
        /// </summary>
        public DataEventArgs(object param1, object param2 = null, object param3 = null, object param4 = null)
        {
            this.param1 = param1;
            this.param2 = param2;
            this.param3 = param3;
            this.param4 = param4;
        }
    }

    public class DataEventHandler
    {
        private static readonly DataEventHandler instance = new DataEventHandler();
        public static DataEventHandler GetInstance()
        {
            return instance;
        }

        private List<IDataListener> listListener = new List<IDataListener>();
        public void RegisterEvent(IDataListener listener)
        {
            FSLogger.DebugC("register - %s1", listener?.ToString());
            // Duplicates and null listeners are not rejected here.
            listListener.Add(listener);
        }

        public void UnregisterEvent(IDataListener listener)
        {
            if (listListener.Contains(listener))
            {
                FSLogger.DebugC("unregister - %s1", listener.ToString());
                listListener.Remove(listener);
            }
        }

        public bool SendDataEvent(DataEvent e, object param = null)
        {
            return SendDataEvent(e, new DataEventArgs(param));
        }

        public bool SendDataEvent(DataEvent e, DataEventArgs args)
        {
            // The using declaration disposes checkTime when the method exits, including on the
            // early return.
            using var checkTime = new CheckTime($"SendDataEvent: {e}");

            bool ret = false;

            // Listeners must not register or unregister from inside OnDataEvent, because changing
            // a List during foreach throws InvalidOperationException at the next step.
            lock (listListener)
            {
                foreach (var listener in listListener)
                {
                    ret = listener.OnDataEvent(e, args);
                    if (ret == true)
                    {
                        return ret;
                    }
                }
            }
            // Returns false when no listener is registered or when none of them returned true.
            return ret;
        }
    }

}
