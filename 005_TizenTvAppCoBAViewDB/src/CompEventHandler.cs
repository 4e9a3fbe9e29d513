/*
 * Receives batches of component events as JSON, queues them, and handles them on a dedicated
 * worker thread started by the singleton's constructor. SetCompEvent appends events under a lock
 * and signals a semaphore. The worker wakes, drains the queue in arrival order, and for each event
 * looks up the entity by UID in EntityCache. Events for entities already cached are sent through
 * FSEventManager to InvokeEvent, while events for unknown UIDs are parked per UID until
 * CheckForAddEntity is called for that UID, which replays them the same way. Two separate locks
 * guard the incoming queue and the parked events.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    internal class CompEventHandler : Singleton<CompEventHandler>
    {
        /// <summary>
        /// Shape of one deserialized event; both indexes stay strings and are parsed only for
        /// OnFocused.
        /// </summary>
        class CompEvent
        {
            public string type { get; set; } = "";
            public string UID { get; set; } = "";
            public string layerIndex { get; set; } = "-1";
            public string ItemIndex { get; set; } = "-1";

            public CompEvent(string UID, string type, string layerIndex, string itemIndex)
            {
                this.UID = UID;
                this.type = type;
                this.layerIndex = layerIndex;
                this.ItemIndex = itemIndex;
            }
        }

        Thread thread = null;
        private List<CompEvent> compEventList = new List<CompEvent>();
        private Dictionary<int, List<CompEvent>> storedEvents = new Dictionary<int, List<CompEvent>>();
        private object autolock = new object();
        private object storedEventsLock = new object();
        private bool escape = false;
        /// <summary>
        /// Counts pending SetCompEvent signals, starting at 0 with a ceiling of 500.
        /// </summary>
        private Semaphore sem = new Semaphore(0, 500);

        private CompEventHandler()
        {
            if (thread == null)
            {
                thread = new Thread((unused) => EventThread());
                thread.Start();
            }
        }

        /// <summary>
        /// Setting escape and releasing the semaphore wakes a waiting worker so it sees the flag
        /// and returns.
        /// </summary>
        ~CompEventHandler()
        {
            escape = true;
            sem.Release();
        }

        /// <summary>
        /// Releases once per call, however many events the batch holds; the worker drains the whole
        /// list on each wake-up.
        /// </summary>
        internal void SetCompEvent(string data)
        {
            lock (autolock)
            {
                compEventList.AddRange(JsonMap.Deserialize<List<CompEvent>>(data));
            }
            sem.Release();
        }
        
        private void EventThread()
        {
            while (!escape)
            {
                sem.WaitOne();
                // Checked right after waking, so a release from the finalizer ends the thread
                // instead of processing events.
                if (escape) return;

                while (true)
                {
                    CompEvent compEvent = null;
                    lock (autolock)
                    {
                        if (compEventList != null && compEventList.Count > 0)
                        {
                            compEvent = compEventList[0];
                            compEventList.RemoveAt(0);

                            if(compEventList.Count > 0)
                            {
                                // A zero-timeout wait takes back one pending signal without
                                // blocking when items remain, since this inner loop handles them
                                // anyway, so fewer later wake-ups find the list already empty.
                                sem.WaitOne(0);
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                    // Runs outside the queue lock so SetCompEvent can keep adding while an event
                    // is handled.
                    CheckCompEvent(compEvent.UID, compEvent);
                }
            }
        }

        private void CheckCompEvent(string strUID, CompEvent compEvent)
        {
            FSLogger.DebugC("%s1, %s2", strUID, compEvent.type);
            // The UID arrives as text and is parsed with the invariant culture.
            int UID = int.Parse(strUID, NumberStyles.Any, CultureInfo.InvariantCulture);
            ImplEntity entity = EntityCache.GetInstance().GetEntity(UID);
            // With no cached entity yet, the event is kept in storedEvents in arrival order, to be
            // replayed by CheckForAddEntity.
            if(entity == null)
            {
                lock(storedEventsLock)
                {
                    if (storedEvents.ContainsKey(UID))
                    {
                        storedEvents[UID].Add(compEvent);
                    }
                    else
                    {
                        storedEvents.Add(UID, new List<CompEvent>());
                        storedEvents[UID].Add(compEvent);
                    }
                }
                FSLogger.DebugC("Add %s1, %s2", strUID, compEvent.type);
            }
            else
            {
                // The lookup happens on the worker thread, but InvokeEvent itself is handed to
                // FSEventManager.Send.
                FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(o =>
                {
                    InvokeEvent(UID, compEvent);
                }));
            }
        }

        internal void CheckForAddEntity(int UID)
        {
            List<CompEvent> events = null;
            // The parked list is copied and removed under the lock, then dispatched outside it, so
            // the worker can keep parking events in the meantime.
            lock (storedEventsLock)
            {
                if (storedEvents.ContainsKey(UID) && storedEvents[UID] != null)
                {
                    events = new List<CompEvent>(storedEvents[UID]);
                    storedEvents.Remove(UID);
                }
            }
            if(events == null)
            {
                return;
            }

            foreach (var compEvent in events)
            {
                FSLogger.DebugC("Event: %d1, %s1", (long)UID, compEvent.type);
                FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(o =>
                {
                    InvokeEvent(UID, compEvent);
                }));
            }

            // Events parked for this UID while the batch was dispatched are picked up by repeating
            // the call until none remain.
            bool storedMore;
            lock (storedEventsLock)
            {
                storedMore = storedEvents.ContainsKey(UID);
            }
            if (storedMore)
            {
                CheckForAddEntity(UID);
            }
        }

        private void InvokeEvent(int UID, CompEvent compEvent)
        {
            FSLogger.DebugC("%d1, %s2", (long)UID, compEvent.type);
            // Event types other than the four listed are ignored.
            switch (compEvent.type)
            {
                case "OnShow":
                    {
                        EntityCache.GetInstance().OnShow(UID);
                        break;
                    }
                case "OnHide":
                    {
                        EntityCache.GetInstance().OnHide(UID);
                        break;
                    }
                case "OnFocused":
                    {
                        try
                        {
                            // For UID 7 with indexes "2" and "3", position (2, 3) is stored before
                            // 7 becomes the focused ID and OnFocused runs. A parse failure logs
                            // both raw strings and skips all three calls.
                            int layerIndex = int.Parse(compEvent.layerIndex, NumberStyles.Any, CultureInfo.InvariantCulture);
                            int itemIndex = int.Parse(compEvent.ItemIndex, NumberStyles.Any, CultureInfo.InvariantCulture);

                            FSLogger.DebugC("%d1, %d2, %d3", UID, layerIndex, itemIndex);

                            EntityCache cache = EntityCache.GetInstance();
                            cache.SetPosInfo(UID, layerIndex, itemIndex);
                            cache.SetFocusedID(UID);
                            cache.OnFocused(UID, true);
                        }
                        catch (Exception)
                        {
                            FSLogger.ErrorC("%s1, %s2", compEvent.layerIndex, compEvent.ItemIndex);
                            FSLogger.Exception(new Exception("Position parsing error"));
                        }
                        break;
                    }
                case "OnUnfocused":
                    {
                        // The focused ID is cleared to -1 before OnUnfocused is called for the
                        // UID.
                        EntityCache.GetInstance().SetFocusedID(-1);
                        EntityCache.GetInstance().OnUnfocused(UID);
                        break;
                    }
            }
        }
    }
}
