using System;
using System.Collections.Generic;
using System.Diagnostics;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// EventMediator is used to provide eventName implicit specify ns and classType.Eg, input eventBaseName:EvtA,in fact eventName is ns.classType.EvtA
    /// and handle the repeated register/remove event.(eventname+callbackmethodname+belongwho(object's Hashcode for maybe different object exist same class name)
    /// to see it is reregister same method of the same event)
    /// </summary>
    public static class EventMediator
    {
        /// <summary>
        /// seperater for namespace and classtype
        /// </summary>
        private static char separator = '_';

        /// <summary>
        /// Scope of event is only namespace where they are registered,default as true.
        /// eg.EvtA register in nsA,EvtA register in nsB is different.
        /// if is "false", Global scope is allowed,eg.EvtA register in nsA,EvtA register in nsB means same event,
        /// must specify ns when triger event
        /// </summary>
        private static bool isScopeInCurNamespace = true;

        /// <summary>
        /// Each key is the full name built by concatEventName, mapped to a multicast delegate. An
        /// entry is dropped once its last handler is removed.
        /// </summary>
        private static Dictionary<string, _EventHandler> eventTable = new Dictionary<string, _EventHandler>();

        /// <summary>
        /// setting EventMeditor work scope
        /// </summary>
        /// <param name="isOnlyInCurNS">True - only in current namespace \ False is global.since Eg. Entrance.scoreChanged events is different from Platform brightnessChanged event,default is true</param>
        public static void SetEventScopeInCurNS(bool isOnlyInCurNS = true)
        {
            AppsCommonLogger.Error("event name only used in current namespace : " + isOnlyInCurNS);
            // This is process-wide. Keys built after a change differ from those built before it,
            // so handlers registered under the old scope are no longer found.
            isScopeInCurNamespace = isOnlyInCurNS;
        }

        /// <summary>
        /// Register a event.
        /// </summary>
        /// <param name="eventBaseName">event's name without namespace and classtype</param>
        /// <param name="eh">callbacks for event,param type is object</param>
        public static void On(string eventBaseName, _EventHandler eh)
        {
            // In namespace scope the key is the caller's namespace, then '_', then the base name:
            // EvtA called from ns.a gives "ns.a_EvtA". The same base name used from two namespaces
            // makes two separate events.
            string newEventName = concatEventName(eventBaseName);

            if (eventTable.ContainsKey(newEventName))
            {
                // Delegate += appends without checking. Registering the same handler twice means
                // Trigger calls it twice, and one Remove takes out only one copy.
                eventTable[newEventName] += eh;
            }
            else
            {
                eventTable.Add(newEventName, eh);
            }
        }

        /// <summary>
        /// Remove a event's callbacks or  one callback
        /// </summary>
        /// <param name="eventBaseName">event's name without namespace and classtype</param>
        /// <param name="eh">specify of an callback of an event,if NULL to remove all callbacks of the event</param>
        public static void Remove(string eventBaseName, _EventHandler? eh = null)
        {
            string newEventName = concatEventName(eventBaseName);
            if (eventTable.ContainsKey(newEventName) && eventTable[newEventName] != null)
            {
                if (eh == null)
                {
                    AppsCommonLogger.Error("CB is null, remove all of CBS for event = " + newEventName);
                    // The invocation list is a snapshot, so removing entries while looping over it
                    // is allowed.
                    var tmpObj = eventTable[newEventName].GetInvocationList();
                    AppsCommonLogger.Error(newEventName + "'s dgts.count=" + tmpObj.Length);

                    foreach (_EventHandler x in tmpObj)
                    {
                        eventTable[newEventName] -= x;
                    }
                }
                else
                {
                    // Delegate -= removes the last matching occurrence. The delegate becomes null
                    // once nothing is left.
                    eventTable[newEventName] -= eh;
                }

                // A null delegate means no handlers remain. Dropping the key keeps ContainsKey
                // meaningful for Trigger and Remove.
                if (eventTable[newEventName] == null)
                {
                    AppsCommonLogger.Error(newEventName + " not any Handler, remove the reigster event ");
                    eventTable.Remove(newEventName);
                }
            }
            else
            {
                AppsCommonLogger.Error("Can not find event: " + newEventName);
            }
        }

        /// <summary>
        /// Trigger a event whith param
        /// </summary>
        /// <param name="eventBaseName">event's name without namespace and classtype</param>
        /// <param name="para">param to call callback</param>
        public static void Trigger(string eventBaseName, object? para = null)
        {
            string newEventName = concatEventName(eventBaseName);
            if (eventTable.ContainsKey(newEventName) && eventTable[newEventName] != null)
            {
                // Handlers added or removed by a callback during this loop do not affect the
                // current round.
                var tmpObj = eventTable[newEventName].GetInvocationList();
                AppsCommonLogger.Error(newEventName + "'s dgts.count = " + tmpObj.Length);
                foreach (_EventHandler x in tmpObj)
                {
                    // Each handler runs in its own try, so one throwing handler does not stop the
                    // rest. Exceptions are only logged.
                    try
                    {
                        AppsCommonLogger.Error("Exe Event:" + newEventName + "'s callback = " + x.Method.Name + "()");
                        x(para);
                    }
                    catch (Exception e)
                    {
                        AppsCommonLogger.Error("Fatal!!! event:" + newEventName + "'s callback[" + x.Method.Name + "()] throw exception = " + e.Message);
                    }
                }
            }
            else
            {
                AppsCommonLogger.Error("can not find event:" + newEventName);
            }
        }

        /// <summary>
        /// Get the caller's namespace.like calc.Namespace
        /// </summary>
        /// <param name="depth">Indicates how many methods up the call stack skip.0 is getEventCallerNamespace,1 is On()</param>
        /// <returns>Return the namespace.Eg,do not consider static class. For object of class calc,calc.Namespace returns "ns",calc.Gettype.Namespace return "ns"</returns>
        private static string getEventCallerNamespace(int depth = 1)
        {
            string returnInfo = string.Empty;

            // Get the stack tracke.
            var stackTrace = new StackTrace(true);

            // The +1 skips this method's own frame. Coming from concatEventName with depth 2,
            // frame 3 is the code that called On, Remove or Trigger.
            returnInfo = stackTrace.GetFrame(depth + 1).GetMethod().DeclaringType.Namespace;

            return returnInfo;
        }

        /// <summary>
        /// concat the name to fulfill event name. like "ns.classname.eventname" if scoolInCUrNS else "eventname"
        /// </summary>
        /// <param name="eventBaseName">event's name without namespace and classtype</param>
        /// <returns>the name to fulfill event name</returns>
        private static string concatEventName(string eventBaseName)
        {
            if (!isScopeInCurNamespace)
            {
                return eventBaseName;
            }
            else
            {
                //+1 means ignore getEventCallerNamespace
                return getEventCallerNamespace(2) + separator + eventBaseName;
            }
        }

        /// <summary>
        /// split the newEventName to fulfill event name. like "ns.classname.eventname"
        /// </summary>
        /// <param name="newEventName">full event name</param>
        /// <returns>the parts of the event name</returns>
        private static string[] splitEventName(string newEventName)
        {
            return newEventName.Split(separator);
        }
    }
}
