/*
 * Provides a process-wide publish and subscribe hub keyed by event name strings, with Events
 * holding the names in use. Handlers for a name are combined into one multicast delegate.
 * TriggerEvent calls each handler separately with an optional userdata object. UnListenEvent drops
 * a name from the table once its last handler is removed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Tizen.Applications;

namespace Tizen.TV.Service.CNCapsule
{
    public static class Events
    {
        public static readonly string EVENT_EXIT_PROGRAM = "EVENT_EXIT_PROGRAM";
        public static readonly string EVENT_INIT_HANDLE_WAKEUP_FLAG = "EVENT_INIT_HANDLE_WAKEUP_FLAG";
        public static readonly string IOT_VOICE_NAVIGATION = "VIF_VOICE_NAVIGATION";
        public static readonly string IOT_VOICE_SELECTION = "VIF_VOICE_SELECTION";
        public static readonly string IOT_SHOW_RESULT_INDEX = "IOT_SHOW_RESULT_INDEX";        
        public static readonly string LLM_QA_SLIDE_DOWN = "LLM_QA_SLIDE_DOWN";
        public static readonly string LLM_QA_STOP_TTS = "LLM_QA_STOP_TTS";
    }
    public static class EventMediator
    {
        /// <summary>
        /// Holds one combined delegate per event name; entries are added on the first listen and
        /// removed when unsubscribing empties them.
        /// </summary>
        private static Dictionary<string, _EventHandler> eventTable = new Dictionary<string, _EventHandler>();
        public static void ListenEvent(string eventName, _EventHandler eh)
        {
            if (eventTable.ContainsKey(eventName))
            {
                // Adding the same handler twice puts it in the invocation list twice, so it runs
                // twice per trigger.
                eventTable[eventName] += eh;
            }
            else
            {
                Logger.I("Register new event: " + eventName);
                eventTable.Add(eventName, eh);
            }
        }
        public static void UnListenEvent(string eventName, _EventHandler eh)
        {
            if (eventTable.ContainsKey(eventName))
            {
                eventTable[eventName] -= eh;
                if (eventTable[eventName] == null)
                {
                    Logger.I(String.Format("Empty handler, remove event: {0} ", eventName));
                    eventTable.Remove(eventName);
                }
            }
            else
            {
                Logger.E("Can not find event: " + eventName);
            }
        }
        public static void TriggerEvent(string eventName, object? userdata = null)
        {
            Logger.I("Trigger event: " + eventName);
            if (eventTable.ContainsKey(eventName) && eventTable[eventName] != null)
            {
                // Invoke one by one instead of Invoke directly 
                var stubs = eventTable[eventName].GetInvocationList();
                Logger.I("Find handler count: " + stubs.Length);
                // A handler that throws is logged and skipped, so later handlers in the list still
                // run.
                foreach (var stub in stubs)
                {
                    try
                    {
                        ((_EventHandler)stub).Invoke(userdata);
                    }
                    catch (Exception e)
                    {
                        Logger.I("Invoke exception: " + e.Message);
                        Logger.I("trace: " + e.StackTrace);
                        continue;
                    }
                }
            }
            else
            {
                // Triggering a name that nobody listens to only logs an error.
                Logger.E("Can not find event: " + eventName);
            }
        }

    }





}
