/*
 * Routes named events to handlers through one static table that maps each event name to a combined
 * delegate, shared by all callers for the life of the process. On adds a handler to an event's
 * chain, and OnlyOn replaces the whole chain with one handler. Remove takes one handler out and
 * drops the name once none remain. Trigger calls each registered handler with one optional
 * argument.
 */
using System.Collections.Generic;

namespace com.quavilor.tv.CSBilling.Core
{
    public static class EventMediator
    {
        private static Dictionary<string, _EventHandler> eventTable = new Dictionary<string, _EventHandler>();

        public static void On(string eventName, _EventHandler eh)
        {
            if (eventTable.ContainsKey(eventName))
            {
                eventTable[eventName] += eh;
            }
            else
            {
                BillingLogger.Info("Register new event: " + eventName);
                eventTable.Add(eventName, eh);
            }

        }

        public static void OnlyOn(string eventName, _EventHandler eh)
        {
            if (eventTable.ContainsKey(eventName))
            {
                // Each handler is detached and the key is removed, so the Add below creates a
                // fresh entry holding only the new handler.
                foreach (_EventHandler eventHanlder in eventTable[eventName].GetInvocationList())
                {
                    eventTable[eventName] -= eventHanlder;
                }
                eventTable.Remove(eventName);
            }

            eventTable.Add(eventName, eh);
        }

        public static void Remove(string eventName, _EventHandler eh)
        {
            if (eventTable.ContainsKey(eventName))
            {
                eventTable[eventName] -= eh;

                // Subtracting the last handler leaves null, and dropping the key then keeps
                // Trigger from finding an empty entry.
                if (null == eventTable[eventName])
                {
                    BillingLogger.Info(string.Format("Empty handler, remove event: {0} ", eventName));
                    eventTable.Remove(eventName);
                }
            }
            else
            {
                BillingLogger.Err("Can not find event: " + eventName);
            }
        }

        public static void Trigger(string eventName, object o = null)
        {
            BillingLogger.Info("Trigger event: " + eventName);

            if (eventTable.ContainsKey(eventName) && null != eventTable[eventName])
            {
                // The invocation list is copied before any call, so handlers that register or
                // remove handlers while running do not change who is invoked in this pass.
                System.Delegate[] eventHandlers = eventTable[eventName].GetInvocationList();
                BillingLogger.Info("Find handler count: " + eventHandlers.Length);

                foreach (_EventHandler eventHandler in eventHandlers)
                {
                    try
                    {
                        eventHandler(o);
                    }
                    catch (System.Exception e)
                    {
                        // A throwing handler is logged and the loop moves on, so later handlers
                        // still run and Trigger does not rethrow.
                        BillingLogger.Info("Invoke exception: " + e.Message);
                        BillingLogger.Info("trace: " + e.StackTrace);
                    }
                }
            }
            else
            {
                BillingLogger.Err("Can not find event: " + eventName);
            }
        }
    }
}
