/*
 * Batches database change requests into a pending event list, applies them in one retried database
 * pass, and sends change notifications through IPCProxy. RequestDBChangeNotify queues each request
 * after pruning earlier queued events that it makes redundant. It then either flushes at once or
 * restarts a one-shot timer whose Elapsed handler posts CbNotifyChangeDB through FSEventManager,
 * which calls FlushNotifyEvent. FlushNotifyEvent hands each event to a per-type handler that
 * returns a notify type and parent, rewrites each touched parent's child list, and adjusts notify
 * types by whether that rewrite changed anything. NotifyDBChanged then groups the results by
 * parent and sends them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Timers;
using SQLite;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BusinessData;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    /// <summary>
    /// Shared notifier reached through Singleton&lt;DBNotifier&gt;; its fields are used both by
    /// request callers and by the timer-driven flush path.
    /// </summary>
    internal class DBNotifier : Singleton<DBNotifier>
    {
        /// <summary>
        /// Pending-event count that forces an immediate flush in RequestDBChangeNotify; set once in
        /// the constructor.
        /// </summary>
        private int eventListCntThreshold;

        /// <summary>
        /// Pending events; the list is also the lock object guarding itself and each flush pass.
        /// </summary>
        private List<DBBPIEvent> eventList = new List<DBBPIEvent>();

        /// <summary>
        /// One-shot timer (AutoReset is false), so it fires once per Start; created lazily under
        /// timerLock.
        /// </summary>
        private Timer? notifyChangeDBTimer = null;

        /// <summary>
        /// Normal debounce delay in milliseconds between the last request and a timer flush.
        /// </summary>
        private int notifyTimerInterval = 500;

        /// <summary>
        /// Longer delay in milliseconds used while a transaction is open.
        /// </summary>
        private int transactionTimerInterval = 10000;

        private object timerLock = new object();

        private ViewDB? viewDBControl = null;

        /// <summary>
        /// Parent UID mapped to the child UIDs stored in the DB for that parent when it is first
        /// seen in a flush pass; rebuilt on every flush.
        /// </summary>
        private Dictionary<int, List<int>> childListCache = new Dictionary<int, List<int>>();

        /// <summary>
        /// Set after a TransactionBegined request and cleared by every flush; while set,
        /// root-parent requests do not flush early and the timer uses the longer interval.
        /// </summary>
        private bool waitForTransactionEnd = false;

        /// <summary>
        /// Threshold comes from the performance model, checked low first, then mid: 30, 50 or 100,
        /// halved in debug mode (100 becomes 50).
        /// </summary>
        private DBNotifier()
        {
            viewDBControl = new ViewDB();
            if (CommonUtil.LOW_PERF_MODEL)
            {
                eventListCntThreshold = 30;
            }
            else if (CommonUtil.MID_PERF_MODEL)
            {
                eventListCntThreshold = 50;
            }
            else
            {
                eventListCntThreshold = 100;
            }

            if (FSSystemProperty.IsDebugMode)
            {
                eventListCntThreshold /= 2;
            }
        }

        /// <summary>
        /// Idempotent: creates the timer only when none exists; a failure is logged and not
        /// rethrown, so the field stays null.
        /// </summary>
        void InitNotifyTimer()
        {
            try
            {
                lock (timerLock)
                {
                    if (notifyChangeDBTimer == null)
                    {
                        notifyChangeDBTimer = new Timer();
                        notifyChangeDBTimer.Interval = notifyTimerInterval;
                        notifyChangeDBTimer.Elapsed += new ElapsedEventHandler(CbTimerElapsed);
                        notifyChangeDBTimer.AutoReset = false;
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("[Exception] Failed to initialize notify timer: Interval({%d1})", notifyTimerInterval);
                FSLogger.Exception(ex);
            }
        }

        internal void Init()
        {
            FSLogger.DebugC("");
            InitNotifyTimer();
        }

        /// <summary>
        /// Stops and drops the timer; a later RequestDBChangeNotify re-creates it through
        /// InitNotifyTimer.
        /// </summary>
        internal void Dispose()
        {
            FSLogger.DebugC("");
            lock (timerLock)
            {
                notifyChangeDBTimer?.Stop();
                notifyChangeDBTimer = null;
            }
        }

        /// <summary>
        /// Receives the object posted by CbTimerElapsed and flushes on the notifier carried in its
        /// userdata.
        /// </summary>
        void CbNotifyChangeDB(global::Tizen.TV.Service.CoBA.Common.FSEventManager.Object o)
        {
            if (o.userdata is DBNotifier notifier)
            {
                notifier.FlushNotifyEvent();
            }
        }

        /// <summary>
        /// Runs when the one-shot timer fires; it hands the flush to FSEventManager.Send instead of
        /// flushing on the timer callback itself.
        /// </summary>
        private void CbTimerElapsed(object source, ElapsedEventArgs e)
        {
            FSLogger.InfoC("DB Timer");
            FSEventManager.Send<FSEventManager.Object>(CbNotifyChangeDB, new FSEventManager.Object(this));
            FSLogger.InfoC("DB Timer END");
        }

        /// <summary>
        /// Returns false once ViewDB reports DB operations disabled; callers use it to skip all DB
        /// work.
        /// </summary>
        public bool IsEnableDB()
        {
            var status = true;
            if (viewDBControl!.IsDBDisable())
            {
                FSLogger.ErrorC("[Exception] Now, DB operations are disabled by SQLiteException");
                status = false;
            }
            return status;
        }

        /// <summary>
        /// Applies and notifies every pending event while holding the eventList lock, so no request
        /// can add or prune events mid-pass.
        /// </summary>
        internal void FlushNotifyEvent()
        {
            try
            {
                if (!IsEnableDB())
                {
                    FSLogger.ErrorC("The db is not enabled !");
                    return;
                }

                lock (eventList)
                {
                    // Transaction markers carry no DB work; removing them first makes the
                    // empty-list check count only real events.
                    eventList.RemoveAll(x => x.Type == DBBPIType.TransactionBegined || x.Type == DBBPIType.TransactionEnd);

                    waitForTransactionEnd = false;
                    if (eventList.Count == 0)
                    {
                        FSLogger.ErrorC("There is no event in the list !");
                        return;
                    }

                    FSLogger.InfoC("Start FlushNotifyEvent , event count %d1", eventList.Count);
                    // The list is cleared only after this block returns; if it throws, the catch
                    // below logs and the events stay queued for the next flush.
                    viewDBControl!.ExecuteDBWithRetry(() =>
                    {
                        using (var dbHandler = new ControlDBHandler())
                        {
                            // Parent entity mapped to whether any child rows were removed, synced
                            // or cleared under it; the flag is passed to UpdateDBEntityChildList.
                            var parentData = new Dictionary<ImplEntity, bool>();
                            childListCache.Clear();
                            for (int index = 0; index < eventList.Count; index++)
                            {
                                var dbevent = eventList[index];
                                if (dbevent.Entity == null || dbevent.Entity.entity == null)
                                {
                                    FSLogger.Exception(new Exception("Entity or entity is null"));
                                    continue;
                                }

                                switch (dbevent.Type)
                                {
                                    case DBBPIType.Component:
                                    case DBBPIType.Combination:
                                        // Loads a parent's stored child list once per pass, before
                                        // any add under it rewrites that list, so AddorInsertItem
                                        // can compare against the stored state.
                                        if (dbevent.ParentEntity != null && dbevent.ParentEntity.UID != -1 && !childListCache.ContainsKey(dbevent.ParentEntity.UID))
                                        {
                                            var entity = viewDBControl.GetEntity(dbHandler, dbevent.ParentEntity.UID);
                                            var chilList = CommonUtil.StringToList(entity?.childEntityList);
                                            childListCache.Add(dbevent.ParentEntity.UID, chilList);
                                        }
                                        dbevent.result = AddorInsertItem(dbevent, dbHandler);
                                        break;
                                    case DBBPIType.MoveItem:
                                        dbevent.result = MoveItem(dbevent, dbHandler);
                                        break;
                                    case DBBPIType.RemoveItem:
                                        dbevent.result = RemoveItem(dbevent, dbHandler);
                                        break;
                                    case DBBPIType.UpdateItem:
                                        dbevent.result = UpdateItem(dbevent, dbHandler);
                                        break;
                                    case DBBPIType.ClearChild:
                                        dbevent.result = ClearChild(dbevent, dbHandler);
                                        break;
                                    case DBBPIType.SyncChildList:
                                        dbevent.result = SyncChildList(dbevent, dbHandler);
                                        break;
                                    default:
                                        FSLogger.ErrorC("%s1, %d1", FSLogger.GetEnumName(dbevent.Type), dbevent.Entity.UID);
                                        break;
                                }
                                // UpdateItem results leave child lists alone, so their parents are
                                // not rewritten. Example: a Component and a RemoveItem under
                                // parent P give parentData[P] = true.
                                if (dbevent.Type != DBBPIType.UpdateItem && dbevent.result.ParentEntity != null)
                                {
                                    if (!parentData.ContainsKey(dbevent.result.ParentEntity))
                                    {
                                        parentData.Add(dbevent.result.ParentEntity, false);
                                    }
                                    if (dbevent.Type == DBBPIType.RemoveItem || dbevent.Type == DBBPIType.SyncChildList || dbevent.Type == DBBPIType.ClearChild)
                                    {
                                        parentData[dbevent.result.ParentEntity] = true;
                                    }
                                }
                            }

                            // For each touched parent, builds the child ID string from its
                            // in-memory Children (skipping UID -1) and writes it back.
                            foreach (var (parentEntity, childUpdate) in parentData)
                            {
                                var childIDs = default(string);
                                foreach (var child in parentEntity.Children.Where(child => child.UID != -1))
                                {
                                    viewDBControl.MakeChildList(child.UID, ref childIDs);
                                }
                                var isUpdated = viewDBControl!.UpdateDBEntityChildList(dbHandler, parentEntity, childIDs, childUpdate);
                                // The stored list changed, so adds that reported None still need
                                // their parent re-listed; they are promoted to UpdateChild.
                                if (isUpdated)
                                {
                                    eventList.ForEach(x =>
                                    {
                                        if (x.result.ParentEntity == parentEntity &&
                                            (x.Type == DBBPIType.Component || x.Type == DBBPIType.Combination) &&
                                            x.result.NotifyType == DBBPIType.None)
                                        {
                                            FSLogger.DebugC(("change [%d1][%s1]'s notifyType to UpdateChild"), parentEntity.UID, parentEntity.entity?.ID);
                                            x.result.NotifyType = DBBPIType.UpdateChild;
                                        }
                                    });
                                }
                                else
                                {
                                    // The stored list did not change, so SyncChildList or
                                    // ClearChild results that claimed UpdateChild are lowered to
                                    // None to avoid a redundant notification.
                                    eventList.ForEach(x =>
                                    {
                                        if (x.result.ParentEntity == parentEntity &&
                                            (x.Type == DBBPIType.SyncChildList || x.Type == DBBPIType.ClearChild) &&
                                            x.result.NotifyType == DBBPIType.UpdateChild)
                                        {
                                            FSLogger.DebugC(("change [%d1][%s1]'s notifyType to None"), parentEntity.UID, parentEntity.entity?.ID);
                                            x.result.NotifyType = DBBPIType.None;
                                        }
                                    });
                                }
                            }

                            // Notifications are built inside the retried block with the same
                            // handler, before the transaction is marked successful.
                            NotifyDBChanged(dbHandler);

                            dbHandler.UpdateTransactionStatus(ControlDBHandler.Result.SUCCESS);
                        }
                    });

                    eventList.Clear();
                }
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }
        }

        /// <summary>
        /// A new entity changes its parent's child list (UpdateChild); an existing one that changed
        /// needs only an item refresh (UpdateItem); otherwise None.
        /// </summary>
        private DBBPIEventHandleResult AddorInsertItem(DBBPIEvent e, ControlDBHandler handler)
        {
            var (isNew, isUpdated) = viewDBControl!.CreateOrUpdateEntity(handler, e.Entity!, e.ParentEntity!);
            FSLogger.ErrorC("[%s1] create: %s2, updated:%s3", e.Entity.entity.ID, isNew ? "T" : "F", isUpdated ? "T" : "F");
            var resultType = DBBPIType.None;
            if (isNew)
            {
                resultType = DBBPIType.UpdateChild;
            }
            else if (isUpdated)
            {
                resultType = DBBPIType.UpdateItem;
            }
            else
            {
                resultType = DBBPIType.None;
            }

            // An existing entity missing from its parent's stored list has its own child list
            // reset. Example: parent 7 stores "3_4" and existing entity 5 is added under 7; 5 is
            // not in [3, 4], so 5's childEntityList is set to null and its cached list emptied.
            if (e.ParentEntity != null && e.ParentEntity.UID != -1 && childListCache.ContainsKey(e.ParentEntity.UID) &&
                !isNew && !childListCache[e.ParentEntity.UID].Contains(e.Entity.UID))
            {
                FSLogger.InfoC("Force Reset [%d1][%s1] childEntityList", e.Entity.UID, e.Entity.entity.ID);
                viewDBControl!.UpdateDBEntityChildList(handler, e.Entity, null, false);
                if (childListCache.ContainsKey(e.Entity.UID))
                {
                    childListCache[e.Entity.UID].Clear();
                }
            }
            return new DBBPIEventHandleResult(resultType, e.ParentEntity);
        }
        /// <summary>
        /// Writes nothing itself: compares the child string built from the in-memory order with the
        /// stored one and reports UpdateChild if they differ. The parent rewrite happens in
        /// FlushNotifyEvent because the result carries the parent.
        /// </summary>
        private DBBPIEventHandleResult MoveItem(DBBPIEvent e, ControlDBHandler handler)
        {
            FSLogger.ErrorC("MoveItem [%s1]", e.ParentEntity!.entity.ID);
            var newCustomChildEntityList = default(string);
            foreach (var child in e.ParentEntity.Children.Where(child => child.UID != -1))
            {
                viewDBControl!.MakeChildList(child.UID, ref newCustomChildEntityList);
            }
            var oldCustomChildData = viewDBControl!.GetEntity(handler, e.ParentEntity.UID);
            var oldCustomChildEntityList = oldCustomChildData?.childEntityList;
            if (oldCustomChildEntityList != newCustomChildEntityList)
            {
                return new DBBPIEventHandleResult(DBBPIType.UpdateChild, e.ParentEntity);
            }
            else
            {
                return new DBBPIEventHandleResult(DBBPIType.None, e.ParentEntity);
            }
        }
        /// <summary>
        /// Deletes only entities with a known UID, and reports UpdateChild only when DeleteDBEntity
        /// returns true; the parent is still returned so FlushNotifyEvent marks its child list as
        /// needing an update.
        /// </summary>
        private DBBPIEventHandleResult RemoveItem(DBBPIEvent e, ControlDBHandler handler)
        {
            FSLogger.ErrorC("RemoveItem [%s1]", e.Entity!.entity.ID);
            if (e.Entity.UID != -1 && viewDBControl!.DeleteDBEntity(handler, e.Entity.UID))
            {
                return new DBBPIEventHandleResult(DBBPIType.UpdateChild, e.ParentEntity);
            }
            else
            {
                return new DBBPIEventHandleResult(DBBPIType.None, e.ParentEntity);
            }
        }

        /// <summary>
        /// A missing row is thrown as BusinessDBException rather than reported as None; otherwise
        /// UpdateItem is reported only when UpdateDBEntity returns true.
        /// </summary>
        private DBBPIEventHandleResult UpdateItem(DBBPIEvent e, ControlDBHandler handler)
        {
            FSLogger.ErrorC("UpdateItem [%s1]", e.Entity!.entity.ID);

            var entity = viewDBControl!.GetEntity(handler, e.Entity.UID);
            var ret = false;
            if (entity == null)
            {
                throw BusinessDBException.New(SQLite3.Result.NotFound, $"The entity [{e.Entity.UID}]/[{e.Entity.entity.ID}] can't be found in sqlite db!");
            }
            ret = viewDBControl!.UpdateDBEntity(handler, e.Entity, entity);
            return new DBBPIEventHandleResult(ret ? DBBPIType.UpdateItem : DBBPIType.None, e.ParentEntity);
        }

        /// <summary>
        /// The result's parent is the entity itself, because its own child list is what changes.
        /// </summary>
        private DBBPIEventHandleResult ClearChild(DBBPIEvent e, ControlDBHandler handler)
        {
            FSLogger.ErrorC("ClearChild [UID:%d1|ID:%s1]", e.Entity!.UID, e.Entity.entity.ID);
            var entity = viewDBControl!.GetEntity(handler, e.Entity.UID);
            var curChildList = entity?.childEntityList?.ToString();
            // The stored list is '_'-separated UIDs, e.g. "12_15" becomes [12, 15] and both rows
            // are deleted; a missing entity or list gives null and a None result.
            var tmpChildList = curChildList?.Split('_');
            FSLogger.InfoC("ClearChild [UID:%d1] curChild(%d2): %s1", e.Entity.UID, curChildList);
            if (tmpChildList == null || tmpChildList.Length <= 0)
            {
                return new DBBPIEventHandleResult(DBBPIType.None, e.Entity);
            }
            else
            {
                var childUIDs = tmpChildList.ToList().ConvertAll(x => int.Parse(x, NumberStyles.Any, CultureInfo.InvariantCulture));
                viewDBControl!.DeleteDBEntities(handler, childUIDs);

                return new DBBPIEventHandleResult(DBBPIType.UpdateChild, e.Entity);
            }
        }

        /// <summary>
        /// Always reports UpdateChild for the entity; FlushNotifyEvent lowers it to None if
        /// rewriting the child list changes nothing.
        /// </summary>
        private DBBPIEventHandleResult SyncChildList(DBBPIEvent e, ControlDBHandler handler)
        {
            FSLogger.DebugC("SyncChildList [UID:%d1|ID:%s1]", e.Entity!.UID, e.Entity.entity.ID);
            viewDBControl!.SyncChildList(handler, e.Entity);
            return new DBBPIEventHandleResult(DBBPIType.UpdateChild, e.Entity);
        }

        /// <summary>
        /// Per-parent notification aggregate: Type starts as UpdateItem and is raised to
        /// UpdateChild by any other non-None result; UpdatedList collects distinct UIDs from
        /// UpdateItem results.
        /// </summary>
        private class NotifyInfo
        {
            public DBBPIType Type { get;set;}
            public List<int> UpdatedList { get; }
            public NotifyInfo(DBBPIType type)
            {
                Type = type;
                UpdatedList = new List<int>();
            }
        }

        /// <summary>
        /// Groups flushed results by parent and sends one notification per parent, plus one per
        /// root entity.
        /// </summary>
        private void NotifyDBChanged(ControlDBHandler handler)
        {
            var tmpMap = new Dictionary<ImplEntity, NotifyInfo>();
            for(int i = 0; i < eventList.Count; ++i)
            {
                var evt = eventList[i];
                if (evt.result.NotifyType == DBBPIType.None)
                {
                    FSLogger.DebugC("Ignore [%s1][%s2][%s3]", FSLogger.GetEnumName(evt.Type), evt.ParentEntity?.entity?.ID, evt.Entity?.entity?.ID);
                    continue;
                }
                // A result with no parent is treated as a root entity and sent at once as
                // UpdateChild with parent UID -1 and its own UID as the item string.
                if (evt.result.ParentEntity == null)
                {
                    // root - entity
                    var entityData = viewDBControl!.LoadEntityData(handler, evt.Entity.UID);
                    Singleton<IPCProxy>.GetInstance().NotifyDBChanged(DBBPIType.UpdateChild, -1, entityData.entityData.UID.ToString(), new List<EntityData>() { entityData });
                    continue;
                }

                var parent = evt.result.ParentEntity;
                if (!tmpMap.ContainsKey(parent))
                {
                    tmpMap.Add(parent, new NotifyInfo(DBBPIType.UpdateItem));
                }
                // Any non-UpdateItem result forces a full child reload for this parent, so its UID
                // is not added to UpdatedList.
                if (evt.result.NotifyType != DBBPIType.UpdateItem)
                {
                    tmpMap[parent].Type = DBBPIType.UpdateChild;
                    continue;
                }

                if (!tmpMap[parent].UpdatedList.Contains(evt.Entity.UID))
                {
                    tmpMap[parent].UpdatedList.Add(evt.Entity.UID);
                }
            }

            var parentList = tmpMap.Keys.ToList();
            // Order: UpdateChild parents first, then smaller Depth, then smaller UID. Example: P
            // (depth 2, UpdateItem), Q (depth 3, UpdateChild), R (depth 1, UpdateChild) are sent
            // R, Q, P.
            parentList.Sort((x1, x2) =>
            {
                if (tmpMap[x1].Type != tmpMap[x2].Type)
                {
                    return tmpMap[x1].Type == DBBPIType.UpdateChild ? -1 : 1; // UpdateChild > UpdateItem
                }
                if (x1.Depth != x2.Depth)
                {
                    return x1.Depth - x2.Depth;
                }
                return x1.UID - x2.UID;
            });

            for (int i = 0; i < parentList.Count; ++i)
            {
                var parent = parentList[i];
                FSLogger.ErrorC("The depth of [%d1] is %d2", parent.UID, parent.Depth);
                var entityDatas = default(List<EntityData>?);

                // UpdateItem loads only the changed entities; UpdateChild reloads the parent's
                // whole child list, with null treated as empty.
                if (tmpMap[parent].Type == DBBPIType.UpdateItem)
                {
                    entityDatas = new List<EntityData>();
                    foreach (var updateUID in tmpMap[parent].UpdatedList)
                    {
                        entityDatas.Add(viewDBControl!.LoadEntityData(handler, updateUID));
                    }
                }
                else
                {
                    entityDatas = viewDBControl!.LoadEntityDataList(handler, parent.UID) ?? new List<EntityData>();
                }

                // An item-only notification with nothing loaded is logged and skipped.
                if (tmpMap[parent].Type == DBBPIType.UpdateItem && entityDatas.Count == 0)
                {
                    FSLogger.Exception(new Exception($"The event type of {parent.UID} is UpdateItem but there is no list"));
                    continue;
                }

                // Joins the UIDs with '_', e.g. [4, 9] gives "4_9"; empty when the parent only had
                // child-list changes.
                var updatedItemsStr = string.Join("_", tmpMap[parent].UpdatedList);
                Singleton<IPCProxy>.GetInstance().NotifyDBChanged(tmpMap[parent].Type, parent.UID, updatedItemsStr, entityDatas);
            }
        }
        /// <summary>
        /// Parses the UID with NumberStyles.Any and the invariant culture; text that is not a
        /// number makes int.Parse throw.
        /// </summary>
        internal string? GetEntityComponentID(string entityUID)
        {
            return GetEntityComponentID(int.Parse(entityUID, NumberStyles.Any, CultureInfo.InvariantCulture));
        }
        /// <summary>
        /// Returns null without touching the DB once DB operations are disabled.
        /// </summary>
        internal string? GetEntityComponentID(int entityUID)
        {
            if (IsEnableDB())
            {
                return viewDBControl!.GetEntityComponentID(entityUID, 5);
            }
            else
            {
                FSLogger.ErrorC("[Exception] GetEntityComponentID() is not called by DB Disable Exception");
                return null;
            }
        }

        /// <summary>
        /// Entry point for each change request: may flush earlier events first, queues this one
        /// after pruning, then flushes or restarts the timer.
        /// </summary>
        internal void RequestDBChangeNotify(DBBPIType requestBPIType, ImplEntity? requestParent, ImplEntity? requestCurr)
        {
            try
            {
                FSLogger.InfoC("[%s1] Parent[%s2] Curr[%s3]", FSLogger.GetEnumName(requestBPIType), requestParent?.entity?.ID, requestCurr?.entity?.ID);
                // Creates the timer if Init has not run or Dispose dropped it.
                if (notifyChangeDBTimer == null)
                {
                    FSLogger.ErrorC("notifyChangeDBTimer");
                    InitNotifyTimer();
                }
                // Stopping on every request restarts the debounce window, so a burst of requests
                // ends in a single timer flush.
                notifyChangeDBTimer!.Stop();
                // Outside a transaction, a request whose parent UID is -1 flushes the earlier
                // events before this one is queued.
                if (!waitForTransactionEnd && requestParent != null && requestParent.UID == -1)
                {
                    FlushNotifyEvent();
                }
                else if (requestBPIType == DBBPIType.TransactionBegined)
                {
                    FlushNotifyEvent();
                    waitForTransactionEnd = true;
                }

                var currentEventCount = 0;
                lock (eventList)
                {
                    int removedCount = 0;
                    // Remove pending and unnecessary event
                    if (requestBPIType == DBBPIType.RemoveItem && requestCurr != null)
                    {
                        removedCount = eventList.RemoveAll(x => x.Entity == requestCurr || requestCurr.IsAncestorOf(x.Entity)); // covered by remove
                    }
                    else if ((requestBPIType == DBBPIType.SyncChildList || requestBPIType == DBBPIType.UpdateItem) && requestCurr != null)
                    {
                        // SyncChildList and UpdateItem drop earlier events of the same type on the
                        // same entity, keeping only the newest.
                        removedCount = eventList.RemoveAll(x => x.Type == requestBPIType && x.Entity == requestCurr); // covered by same event
                    }
                    else if (requestBPIType == DBBPIType.ClearChild && requestCurr != null)
                    {
                        // ClearChild drops queued events on descendants but keeps events on the
                        // entity itself.
                        removedCount = eventList.RemoveAll(x => requestCurr.IsAncestorOf(x.Entity)); // covered by clear
                    }

                    if (removedCount > 0)
                    {
                        FSLogger.InfoC("[%s1]remove %d1 unnecessary bpi event", removedCount, FSLogger.GetEnumName(requestBPIType));
                    }
                    eventList.Add(new DBBPIEvent(requestBPIType, requestParent, requestCurr));
                    currentEventCount = eventList.Count;
                }

                // TransactionEnd flushes everything, which also clears the wait flag, then creates
                // the DB ready file.
                if (requestBPIType == DBBPIType.TransactionEnd)
                {
                    FlushNotifyEvent();
                    CommonUtil.CreateDBReadyFile();
                }
                else if (currentEventCount >= eventListCntThreshold)
                {
                    FlushNotifyEvent();
                }
                else if (currentEventCount == 1 && requestBPIType == DBBPIType.UpdateItem)
                {
                    FlushNotifyEvent();
                }
                else if (waitForTransactionEnd &&
                    notifyChangeDBTimer.Enabled == false)
                {
                    notifyChangeDBTimer.Interval = transactionTimerInterval;
                    notifyChangeDBTimer.Start();
                }
                else if (notifyChangeDBTimer.Enabled == false)
                {
                    notifyChangeDBTimer.Interval = notifyTimerInterval;
                    notifyChangeDBTimer.Start();
                }
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }
        }
    }
}
