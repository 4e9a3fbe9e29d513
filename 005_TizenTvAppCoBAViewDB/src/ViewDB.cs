using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SQLite;
using Tizen.TV.Service.CoBA.BusinessData;
using Tizen.TV.Service.CoBA.Common;
using BPI = Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    /// <summary>
    /// Stateful wrapper around one IBusinessData back end; callers hold one instance and pass their
    /// own handler into every public read or write except GetEntityComponentID.
    /// </summary>
    class ViewDB
    {
        /// <summary>
        /// Back end for every query and write in this class; it is assigned only inside the
        /// constructor's retry action, so it stays null if no attempt ever reaches the assignment.
        /// </summary>
        private IBusinessData businessData = null;
        /// <summary>
        /// Sticky flag set by HandleDBException when a BusinessDBException asks for the DB to be
        /// disabled; nothing in this class clears it, and it is read here only through IsDBDisable.
        /// </summary>
        private bool dbDisable = false;

        /// <summary>
        /// Builds the back end inside ExecuteDBWithRetry with isReadOnly true, so a failed attempt
        /// never triggers the cache clear-and-reload step of the retry loop; a SQLiteException
        /// anywhere in the action reruns both the back-end construction and the cache preload.
        /// </summary>
        public ViewDB()
        {
            // Decided once before the retry loop and captured by the lambda, so every attempt uses
            // the same cache setting.
            bool useCache = false;
            FSLogger.InfoC($"CCDB Path : {CCDB.PATH}");
            if (IsCacheEnable())
            {
                useCache = true;
            }

            // Uses the default of five attempts; the bool result is not checked, so construction
            // completes even when every attempt fails.
            ExecuteDBWithRetry(() =>
            {
                businessData = new SQLiteBusinessDB(useCache);
                if (useCache)
                {
                    using ControlDBHandler handler = new ControlDBHandler();
                    // The handler is scoped by using to this lambda, and
                    // UpdateTransactionStatus(RSLT_OK) runs only if LoadAllCache returned without
                    // throwing.
                    businessData.LoadAllCache(handler);
                    handler.UpdateTransactionStatus(ControlDBHandler.Result.RSLT_OK);
                }
            }, true);

        }

        /// <summary>
        /// Caching is turned on only when both conditions hold: the platform property reports
        /// Android TV and CCDB.PATH contains the substring "home.media". ExecuteDBWithRetry asks
        /// again on each retry to decide whether to rebuild the cache.
        /// </summary>
        private static bool IsCacheEnable()
        {
            if (FSSystemProperty.IsAndroidTV && CCDB.PATH.Contains("home.media"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reached only from ExecuteDBWithRetry's outer catch. It logs the result code by enum
        /// name, then lets the exception decide through its out parameter whether the whole DB
        /// should be switched off from now on.
        /// </summary>
        private void HandleDBException(in BusinessDBException dbex)
        {
            FSLogger.ErrorC($"[Exception] {FSLogger.GetEnumName(dbex.Result)}({dbex.Message})");

            dbex.HandleDBException(out bool toDisable);
            // Once set, the flag is never cleared by this class, so a single disabling error
            // persists for the life of the instance.
            if (toDisable)
            {
                dbDisable = true;
                FSLogger.ErrorC($"[Exception] DB Disable Flag({(dbDisable ? "T" : "F")}) is Set. All DB Operations will be disabled");
            }
        }

        /// <summary>
        /// Called for each failed attempt with the zero-based attempt index i. It first hands the
        /// error to BusinessDBException.RetryDBException. Then, if IsInvalidTableException
        /// classifies the error as a table problem, it creates the table named in the error
        /// message, so the next attempt can run against it.
        /// </summary>
        private void RetryDBException(in SQLite.SQLiteException dbex, in int i, in int retryCount)
        {
            BusinessDBException.RetryDBException(in dbex, in i, in retryCount);
            if (BusinessDBException.IsInvalidTableException(dbex.Result, dbex.Message))
            {
                FSLogger.ErrorC($"[Exception] Start try to create table({i} / {retryCount}): {dbex.Message}");
                // Uses the table name parsed from the message text, so the repair only works when
                // the message carries a name GetTableName can extract.
                businessData.CreateTables(BusinessDBException.GetTableName(dbex.Message));
            }
        }

        /// <summary>
        /// Reports the sticky disable flag; callers decide whether to skip DB work, since this
        /// class never checks it.
        /// </summary>
        public bool IsDBDisable()
        {
            return dbDisable;
        }

        /// <summary>
        /// Appends a UID to an underscore-separated list held in the caller's string variable,
        /// passed by ref because strings are immutable. Example: starting from null, adding 7 gives
        /// "7", then adding 12 gives "7_12".
        /// </summary>
        public void MakeChildList(int UID, ref string childList)
        {
            // Both null and "" start the list without a separator; appending to null works because
            // string concatenation treats null as empty.
            if (childList == null || childList.Length == 0)
            {
                childList += UID.ToString();
            }
            else
            {
                // Every later UID is prefixed with "_", so the stored format has no leading or
                // trailing separator.
                childList += ("_" + UID.ToString());
            }
        }

        /// <summary>
        /// Joins a UID list into the same underscore format, e.g. [3, 5, 9] becomes "3_5_9". A null
        /// or empty list returns null rather than "", and DeleteDBEntities uses the result only for
        /// its log line.
        /// </summary>
        public string GetEntityUIDList(List<int> entityUIDList)
        {
            if (entityUIDList == null || entityUIDList.Count == 0)
            {
                return null;
            }

            string entityUIDListStr = null;
            foreach (var UID in entityUIDList)
            {
                MakeChildList(UID, ref entityUIDListStr);
            }

            return entityUIDListStr;
        }

        /// <summary>
        /// Depth-first, pre-order walk that appends every stored descendant of entityUID to the
        /// caller's list. Example: if entity 1 has children 2 and 3, and 2 has child 4, the list
        /// grows by 2, 4, 3. The entityUID itself is not added; DeleteDBEntities adds it before
        /// calling.
        /// </summary>
        private void GetDBChildEntityUIDList(ControlDBHandler handler, ref List<int> entityUIDList, int entityUID)
        {
            try
            {
                // GetSiblingEntityListOfParent is called with entityUID as the parent, so the rows
                // returned are the direct children of this entity.
                var dbChildEntities = businessData.GetSiblingEntityListOfParent(handler, entityUID);
                if (dbChildEntities == null || dbChildEntities.Count == 0)
                {
                    // Leaves the list untouched when there are no children; "?? -1" only keeps the
                    // log line readable if the list reference is null.
                    FSLogger.InfoC($"No DB Child Entities of EntityUID({entityUID}): List Count({entityUIDList?.Count ?? -1})");
                    return;
                }

                foreach (var dbChildEntity in dbChildEntities)
                {
                    entityUIDList.Add(dbChildEntity.UID);
                    // Descent into a child happens only when that child's stored childEntityList
                    // text is non-empty, so the walk stops at any row whose list is null or "".
                    if (!String.IsNullOrEmpty(dbChildEntity.childEntityList))
                    {
                        GetDBChildEntityUIDList(handler, ref entityUIDList, dbChildEntity.UID);
                    }
                }

                FSLogger.DebugC($"Child Entity List of EntityUID({entityUID}): List Count({entityUIDList?.Count ?? -1})");
            }
            catch (SQLite.SQLiteException)
            {
                FSLogger.ErrorC($"[SQLite Exception] Failed to get Child Entity UID List of EntityUID({entityUID}): List Count({entityUIDList?.Count ?? -1})");
                throw;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC($"[SQLite] Failed to get Child Entity UID List of EntityUID({entityUID}): List Count({entityUIDList?.Count ?? -1})");
                FSLogger.Exception(ex);
            }
        }

        /// <summary>
        /// True only when the entity, its Elements array and at least one element all exist;
        /// CreateDBEntity uses it to skip element creation.
        /// </summary>
        private bool HasElements(BPI.Entity entity)
        {
            if (entity == null || entity.Elements == null || entity.Elements.Length == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True only when the element has a non-null, non-empty Menu list; CreateDBElement uses it
        /// to skip menu item creation.
        /// </summary>
        private bool HasMenuItems(BPI.Element element)
        {
            if (element == null || element.Menu == null || element.Menu.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Opens its own handler inside ExecuteDBWithRetry as a read-only action, so retries never
        /// rebuild the cache. Returns null when the row is missing or when every attempt fails,
        /// because dbEntityValue then keeps its initial null.
        /// </summary>
        public string GetEntityComponentID(int entityUID, int retryCount = 5)
        {
            BPI.TableEntity dbEntityValue = null;
            ExecuteDBWithRetry(() =>
            {
                using ControlDBHandler handler = new ControlDBHandler();
                // The lambda overwrites the captured variable on each attempt, so only the result
                // of the successful attempt is returned.
                dbEntityValue = businessData.GetEntity(handler, entityUID);
                handler.UpdateTransactionStatus(ControlDBHandler.Result.RSLT_OK);
            }, true, retryCount);
            return dbEntityValue?.componentID;
        }

        /// <summary>
        /// Thin pass-through with no retry, logging or exception handling; the caller owns the
        /// handler and any retry.
        /// </summary>
        public BPI.TableEntity GetEntity(ControlDBHandler handler, int UID)
        {
            return businessData.GetEntity(handler, UID);
        }

        /// <summary>
        /// Reads one entity row and assembles its sorted elements and each element's sorted menu
        /// items into an EntityData. When the stored counts disagree with what the child queries
        /// return, it drops the children instead of returning a partial set. SQLiteException is
        /// rethrown and anything else yields null.
        /// </summary>
        public EntityData LoadEntityData(ControlDBHandler handler, int UID)
        {
            try
            {
                FSLogger.InfoC($"[START] EntityUID({UID})");

                BPI.TableEntity dbEntity = businessData.GetEntity(handler, UID);
                // A missing row is turned into a BusinessDBException carrying
                // SQLite3.Result.NotFound instead of returning an EntityData with a null entity.
                if (dbEntity == null)
                {
                    throw BusinessDBException.New(SQLite3.Result.NotFound, "Failed to get entity data from DB");
                }

                var dbEntityData = new EntityData
                {
                    entityData = dbEntity,
                    elementDataList = null,
                };

                // The child query runs only when the stored elementCount is positive; a row with
                // count 0 comes back with elementDataList null even if element rows exist.
                if (dbEntity.elementCount > 0)
                {
                    var dbElements = businessData.GetSortedChildElementList(handler, dbEntity);
                    if (dbElements == null || dbElements.Count == 0)
                    {
                        FSLogger.ErrorC($"[Exception] No Element Data in Current DB of EntityUID({dbEntity.UID})");
                        FSLogger.Exception(new Exception("LoadEntityData: No Element Data in Current DB"));

                        // These resets change only the in-memory row handed back to the caller;
                        // this method never calls UpdateEntity, so the DB keeps its values unless
                        // a caller writes the object back.
                        dbEntity.elementCount = 0;
                        dbEntity.elementIndex = 0;
                        dbEntity.childElementList = null;
                    }
                    else
                    {
                        // The stored count must match the query exactly. Example: elementCount 3
                        // with only 2 rows found drops both rows and resets the counts, leaving
                        // elementDataList null.
                        if (dbEntity.elementCount != dbElements.Count)
                        {
                            FSLogger.ErrorC($"[Exception] Mismatch ElementCount: {dbEntity.elementCount} != {dbElements.Count}");
                            FSLogger.Exception(new Exception("LoadEntityData: Mismatch ElementCount"));

                            dbEntity.elementCount = 0;
                            dbEntity.elementIndex = 0;
                            dbEntity.childElementList = null;
                        }
                        else
                        {
                            // The list is created only on this consistent path, so callers can
                            // treat a null elementDataList as "no usable elements".
                            dbEntityData.elementDataList = new List<ElementData>();

                            foreach (var dbElement in dbElements)
                            {
                                var dbElementData = new ElementData
                                {
                                    elementData = dbElement,
                                    menuItemDataList = null,
                                };

                                // Menu items are loaded only when the element row claims some; a
                                // null result counts as a failure, but an empty list is kept as
                                // returned.
                                if (dbElement.menuItemCount > 0)
                                {
                                    dbElementData.menuItemDataList = businessData.GetSortedChildMenuItemList(handler, dbEntity, dbElement.UID);
                                    if (dbElementData.menuItemDataList == null)
                                    {
                                        FSLogger.ErrorC($"[Exception] Failed to load menuItem datas: EntityUID({dbEntity.UID}), ElementUID({dbElement.UID}), MenuItemCount({dbElement.menuItemCount})");
                                        FSLogger.Exception(new Exception("LoadEntityData: Failed to load menuItem datas"));

                                        // As with the entity counts, the reset applies to the
                                        // in-memory element only, and the element is still added
                                        // to the list without menu items.
                                        dbElement.menuItemCount = 0;
                                        dbElement.childMenuItemList = null;
                                    }
                                    else
                                    {
                                        FSLogger.DebugC($"MenuItemData of EntityUID({dbEntity.UID}), ElementUID({dbElement.UID}) is added: MenuItem List Count({dbElementData.menuItemDataList?.Count ?? -1})");
                                    }
                                }

                                dbEntityData.elementDataList.Add(dbElementData);
                                FSLogger.DebugC($"ElementUID({dbElement.UID}) of EntityUID({dbElement.UID}) is added: ElementCount({dbEntityData.elementDataList.Count})");
                            }
                        }
                    }
                }

                // The "?? -1" logs -1 when no element list was built.
                FSLogger.InfoC($"[END] ParentUID({dbEntityData.entityData.parentUID}), EntityUID({dbEntityData.entityData.UID}), ElementCount({dbEntityData.elementDataList?.Count ?? -1})");
                return dbEntityData;
            }
            catch (SQLite.SQLiteException)
            {
                // SQLite errors are rethrown so an outer ExecuteDBWithRetry can retry the whole
                // load; any other exception falls through to the null return below.
                FSLogger.ErrorC($"[SQLite Exception] EntityUID({UID})");
                throw;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC($"[Exception] EntityUID({UID})");
                FSLogger.Exception(ex);
            }

            return null;
        }

        /// <summary>
        /// Same assembly as LoadEntityData, applied to every child of parentUID in the order
        /// returned by GetSortedSiblingEntityList. Returns null when the parent has no children,
        /// when any row in the list is null, or on a non-SQLite failure; SQLiteException is
        /// rethrown.
        /// </summary>
        internal List<EntityData> LoadEntityDataList(ControlDBHandler handler, int parentUID)
        {
            try
            {
                FSLogger.InfoC($"[START] ParentUID({parentUID})");

                var dbEntities = businessData.GetSortedSiblingEntityList(handler, parentUID);
                // Null and empty are treated alike and both return null, not an empty list.
                if (dbEntities == null || dbEntities.Count == 0)
                {
                    FSLogger.InfoC($"No child entity data list of ParentUID({parentUID})");
                    return null;
                }

                var entityDataList = new List<EntityData>();
                foreach (var dbEntity in dbEntities)
                {
                    var dbEntityData = new EntityData
                    {
                        entityData = dbEntity,
                        elementDataList = null,
                    };

                    // A single null row aborts the whole call with null, discarding the entries
                    // already gathered, rather than skipping that row.
                    if (dbEntity == null)
                    {
                        FSLogger.InfoC($"dbEntity is null");
                        return null;
                    }

                    if (dbEntity.elementCount > 0)
                    {
                        var dbElements = businessData.GetSortedChildElementList(handler, dbEntity);
                        // Element consistency rules are identical to LoadEntityData: missing or
                        // miscounted elements reset the in-memory counts and leave elementDataList
                        // null for this entity only.
                        if (dbElements == null || dbElements.Count == 0)
                        {
                            FSLogger.ErrorC($"[Exception] No Element Data in DB of EntityUID({dbEntity.UID})");
                            FSLogger.Exception(new Exception("LoadEntityDataList: No Element Data in current DB"));

                            dbEntity.elementCount = 0;
                            dbEntity.elementIndex = 0;
                            dbEntity.childElementList = null;
                        }
                        else
                        {
                            if (dbEntity.elementCount != dbElements.Count)
                            {
                                FSLogger.ErrorC($"[Exception] Mismatch ElementCount: {dbEntity.elementCount} != {dbElements.Count}");
                                FSLogger.Exception(new Exception("LoadEntityDataList: Mismatch element count"));

                                dbEntity.elementCount = 0;
                                dbEntity.elementIndex = 0;
                                dbEntity.childElementList = null;
                            }
                            else
                            {
                                dbEntityData.elementDataList = new List<ElementData>();

                                foreach (var dbElement in dbElements)
                                {
                                    var dbElementData = new ElementData
                                    {
                                        elementData = dbElement,
                                        menuItemDataList = null,
                                    };

                                    if (dbElement.menuItemCount > 0)
                                    {
                                        // A null menu item result resets only this element's
                                        // in-memory count and list; the element is still kept.
                                        dbElementData.menuItemDataList = businessData.GetSortedChildMenuItemList(handler, dbEntity, dbElement.UID);
                                        if (dbElementData.menuItemDataList == null)
                                        {
                                            FSLogger.ErrorC($"[Exception] Failed to load menuItem datas: ParentUID({parentUID}), EntityUID({dbEntity.UID}), ElementUID({dbElement.UID}), MenuItemCount({dbElement.menuItemCount})");
                                            FSLogger.Exception(new Exception("LoadEntityDataList: Failed to load menuItem datas"));

                                            dbElement.menuItemCount = 0;
                                            dbElement.childMenuItemList = null;
                                        }
                                        else
                                        {
                                            FSLogger.DebugC($"MenuItemData of ParentUID({parentUID}), EntityUID({dbEntity.UID}), ElementUID({dbElement.UID}) is added: MenuItem List Count({dbElementData.menuItemDataList.Count})");
                                        }
                                    }

                                    dbEntityData.elementDataList.Add(dbElementData);
                                    FSLogger.DebugC($"ElementUID({dbElement.UID}) of ParentUID({parentUID}), EntityUID({dbEntity.UID}) is added: ElementCount({dbEntityData.elementDataList.Count})");
                                }
                            }
                        }
                    }

                    // Entities are appended in query order, so the returned list keeps the sorted
                    // order of GetSortedSiblingEntityList.
                    entityDataList.Add(dbEntityData);
                    FSLogger.DebugC($"EntityUID({dbEntityData.entityData.UID}) of ParentUID({dbEntityData.entityData.parentUID}) is added: EntityData List Count({entityDataList.Count})");
                }

                FSLogger.InfoC($"[END] ParentUID({parentUID}), EntityDataCount({entityDataList.Count})");
                return entityDataList;
            }
            catch (SQLite.SQLiteException)
            {
                FSLogger.ErrorC($"[SQLite Exception] ParentUID({parentUID})");
                throw;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC($"[Exception] ParentUID({parentUID})");
                FSLogger.Exception(ex);
            }

            return null;
        }

        /// <summary>
        /// Binds the root ImplEntity to exactly one DB row, creating it if needed or updating it.
        /// Preconditions: the root is non-null, has no Parent, and has UID -1, meaning it is not
        /// yet bound. Returns true when a row was created, or when UpdateDBEntity reports a change;
        /// throws if no UID could be bound.
        /// </summary>
        public bool UpdateRootViewDB(ControlDBHandler handler, ImplEntity rootImplEntity)
        {
            // The same exception covers a null root and a root that already has a parent.
            if (rootImplEntity == null || rootImplEntity.Parent != null)
            {
                throw new Exception("Invalid ChildEntity - Parent Entity is not null");
            }

            // A UID other than -1 means the root was already bound to a row, and rebinding is
            // refused.
            if (rootImplEntity.UID != -1)
            {
                throw new Exception("Root ImplEntity UID is invalid");
            }

            FSLogger.InfoC($"[START] Root Entity({rootImplEntity.UID}:{rootImplEntity.entity.ID}-{rootImplEntity.Children?.Count ?? -1})");

            // Remove all sibling DB entities of the new root entity
            var result = false;
            // Looks up rows by the root's component ID; more than one match means duplicate roots
            // that must be collapsed.
            var dbEntities = businessData.GetEntityList(handler, rootImplEntity.entity.ID);
            if (dbEntities == null)
            {
                dbEntities = new List<BPI.TableEntity>();
            }
            else
            {
                // Keeps the first row returned and deletes the rest together with their stored
                // descendants. Example: rows with UIDs [10, 14, 20] queue 14 and 20 for deletion
                // and leave 10; which row survives depends on the order GetEntityList returns.
                if (dbEntities.Count > 1)
                {
                    int i = 0;
                    List<int> deleteEntityIDList = new List<int>();
                    foreach (var dbEntity in dbEntities)
                    {
                        if (i > 0)
                        {
                            FSLogger.ErrorC($"[Index:{i}-Count:{dbEntities.Count}] Delete Invalid Root Entities: Entity({dbEntity.UID}:{dbEntity.componentID})");
                            deleteEntityIDList.Add(dbEntity.UID);
                        }
                        i++;
                    }

                    DeleteDBEntities(handler, deleteEntityIDList);
                    FSLogger.ErrorC($"[Index:{i}-Count:{dbEntities.Count}] Invalid Root Entities are removed: Range(1 ~ {dbEntities.Count - 1})");

                    // Trims the in-memory list to match the DB, so the code below sees at most one
                    // row.
                    dbEntities.RemoveRange(1, dbEntities.Count - 1);
                }
            }

            if (dbEntities.Count == 0)
            {
                // With no Parent, CreateDBEntity stores parent UID 0 for the new root row and
                // writes the new UID into rootImplEntity.
                result = CreateDBEntity(handler, rootImplEntity);
                FSLogger.DebugC($"[UpdateFlag({(result ? "T" : "F")})] New Root Entity is created: Root Entity({rootImplEntity.UID}:{rootImplEntity.entity.ID})");
            }
            else
            {
                var dbEntity = dbEntities[0];
                // The UID must be bound before UpdateDBEntity, which throws unless implEntity.UID
                // equals the row's UID.
                rootImplEntity.UID = dbEntity.UID;
                result = UpdateDBEntity(handler, rootImplEntity, dbEntity);
            }

            // CreateDBEntity can return false without having set a UID when a non-SQLite exception
            // hits before the insert; that case is turned into an exception here.
            if (rootImplEntity.UID == -1)
            {
                throw new Exception($"DB UID is not created of Root Entity");
            }

            if (!result)
            {
                FSLogger.InfoC($"[END][Update:{(result ? "T" : "F")}] ViewDB NOT Updated: Root Entity({rootImplEntity.UID}:{rootImplEntity.entity.ID})");
            }
            else
            {
                FSLogger.InfoC($"[END][Update:{(result ? "T" : "F")}] ViewDB Updated: Root Entity({rootImplEntity.UID}:{rootImplEntity.entity.ID})");
            }
            return result;
        }

        /// <summary>
        /// Inserts one entity row and then, top-down, its elements and their menu items, and
        /// registers the entity in EntityCache under its new UID. Returns true even when element
        /// creation reports failure, which is only logged. SQLiteException is rethrown, and any
        /// other exception returns false.
        /// </summary>
        public bool CreateDBEntity(ControlDBHandler handler, ImplEntity implEntity, ImplEntity parentImplEntity = null)
        {
            try
            {
                // An existing Parent wins over the parentImplEntity argument, which is used only
                // to fill in a missing one.
                if (implEntity.Parent == null)
                {
                    implEntity.Parent = parentImplEntity;
                }

                // A parent that has not been bound to a row (UID -1) is rejected; a null Parent
                // yields null here, so roots pass this check.
                if (implEntity.Parent?.UID == -1)
                {
                    throw new Exception("Invalid Parent ImplEntity");
                }

                FSLogger.InfoC($"[START] Parent({implEntity.Parent?.UID ?? 0}:{implEntity.Parent?.entity?.ID}-{implEntity.Parent?.Children?.Count ?? -1}), Entity({implEntity.entity?.ID})");

                // Create new DB Entity
                var dbEntity = businessData.CreateEntityData(handler, implEntity.Parent?.UID ?? 0, implEntity.entity);
                // The new UID must be stored before the cache registration and
                // CreateDBElementList, which throws when the entity UID is still -1.
                implEntity.UID = dbEntity.UID;

                // Register entity to Cache
                Singleton<EntityCache>.GetInstance().AddEntity(implEntity.UID, implEntity.entity);

                // Create DB Elements and MenuItems
                if (HasElements(implEntity.entity))
                {
                    // Passing true makes CreateDBElementList write the entity row's elementCount
                    // and childElementList after the elements are inserted.
                    if (!CreateDBElementList(handler, dbEntity, implEntity, true))
                    {
                        FSLogger.ErrorC($"[Exception] Elements are not created: Parent({implEntity.Parent?.UID ?? 0}:{implEntity.Parent?.entity?.ID}-{implEntity.Parent?.Children?.Count ?? -1}), Entity({dbEntity.UID}:{dbEntity.componentID}), Element Count({implEntity?.entity?.Elements?.Length ?? 0})");
                    }
                }
                else
                {
                    FSLogger.InfoC($"No Elements: EntityUID({dbEntity.UID}), Parent({implEntity.Parent?.UID ?? 0}:{implEntity.Parent?.entity?.ID}-{implEntity.Parent?.Children?.Count ?? -1})");
                }

                FSLogger.InfoC($"[END] DB Entity({dbEntity.UID}:{dbEntity.componentID}) is created: Parent({implEntity.Parent?.UID ?? 0}:{implEntity.Parent?.entity?.ID}-{implEntity.Parent?.Children?.Count ?? -1})");
                return true;
            }
            catch (SQLite.SQLiteException)
            {
                FSLogger.ErrorC($"[SQLite Exception] Parent({implEntity?.Parent?.UID ?? -1}:{implEntity?.Parent?.entity?.ID}-{implEntity?.Parent?.Children?.Count ?? -1}), ChildEntity({implEntity?.UID ?? -1}:{implEntity?.entity?.ID})");
                throw;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC($"[Exception] Parent({implEntity?.Parent?.UID ?? -1}:{implEntity?.Parent?.entity?.ID}-{implEntity?.Parent?.Children?.Count ?? -1}), ChildEntity({implEntity?.UID ?? -1}:{implEntity?.entity?.ID})");
                FSLogger.Exception(ex);
            }

            return false;
        }

        /// <summary>
        /// Returns (created, updated) for one entity under its parent. Without a parent argument it
        /// takes the root path: an unbound root (UID -1) goes to UpdateRootViewDB and reports
        /// (true, false), and an already bound root returns (false, false) without touching the DB.
        /// With a parent, rows matching the component ID under that parent are collapsed to one and
        /// then created or updated.
        /// </summary>
        public (bool, bool) CreateOrUpdateEntity(ControlDBHandler handler, ImplEntity implEntity, ImplEntity parentImplEntity = null)
        {
            try
            {
                bool bCreate = false;
                bool bUpdate = false;

                // Update RootEntity: Root doesn't have ParentEntity
                if (parentImplEntity == null)
                {
                    // UpdateRootViewDB's own result is not used; (true, false) is returned
                    // whenever the root call completes without throwing.
                    if (implEntity.UID == -1)
                    {
                        UpdateRootViewDB(handler, implEntity);
                        return (true, false);
                    }

                    return (false, false);
                }

                // Remove all sibling DB entities of the new entity
                var dbEntities = businessData.GetEntityList(handler, implEntity.entity.ID);
                // A null lookup is normalised to an empty list so the filter and count below need
                // no null checks.
                if (dbEntities == null)
                {
                    dbEntities = new List<BPI.TableEntity>();
                }

                // Keeps only rows whose parentUID equals this parent's UID; matching rows under
                // other parents are neither deleted nor reused. Example: rows with parentUID 5, 8,
                // 5 under a parent with UID 5 leave two rows, and the second becomes a duplicate.
                dbEntities.RemoveAll(x => !(x.parentUID == parentImplEntity.UID));
                if (dbEntities.Count == 0)
                {
                    // CreateDBEntity's bool result is not consulted here; bCreate reports that the
                    // create path was taken.
                    CreateDBEntity(handler, implEntity, parentImplEntity);
                    bCreate = true;
                    bUpdate = false;
                }
                else
                {
                    // Duplicate handling matches UpdateRootViewDB: index 0 is kept and every later
                    // row is deleted with its descendants.
                    int i = 0;
                    List<int> deleteEntityIDList = new List<int>();
                    foreach (var dbEntity in dbEntities)
                    {
                        if (i > 0)
                        {
                            FSLogger.ErrorC($"[Index:{i}-Count:{dbEntities.Count}] Delete Invalid Entities: Entity({dbEntity.UID}:{dbEntity.componentID})");
                            deleteEntityIDList.Add(dbEntity.UID);
                        }
                        i++;
                    }

                    // With a single row the delete list is empty, and DeleteDBEntities returns
                    // without any DB work.
                    DeleteDBEntities(handler, deleteEntityIDList);
                    dbEntities.RemoveRange(1, dbEntities.Count - 1);

                    var dbCurrentEntity = dbEntities[0];
                    // Binds the surviving row's UID before UpdateDBEntity, which requires the two
                    // UIDs to be equal.
                    implEntity.UID = dbCurrentEntity.UID;
                    bCreate = false;
                    bUpdate = UpdateDBEntity(handler, implEntity, dbCurrentEntity);
                }

                return (bCreate, bUpdate);
            }
            catch (SQLite.SQLiteException)
            {
                FSLogger.ErrorC($"[SQLite Exception] Parent({implEntity?.Parent?.UID ?? -1}:{implEntity?.Parent?.entity?.ID}-{implEntity?.Parent?.Children?.Count ?? -1}), ChildEntity({implEntity?.UID ?? -1}:{implEntity?.entity?.ID})");
                throw;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC($"[Exception] Parent({implEntity?.Parent?.UID ?? -1}:{implEntity?.Parent?.entity?.ID}-{implEntity?.Parent?.Children?.Count ?? -1}), ChildEntity({implEntity?.UID ?? -1}:{implEntity?.entity?.ID})");
                FSLogger.Exception(ex);
            }

            return (false, false);
        }

        /// <summary>
        /// Inserts every element of a bound entity, writes the resulting count and
        /// underscore-joined UID list onto the entity row when updateElementList is true, and
        /// reports whether anything was written. Example: elements A, B, C where B fails and A and
        /// C get UIDs 31 and 33 give count 2 and list "31_33". Non-SQLite failures return false.
        /// </summary>
        private bool CreateDBElementList(ControlDBHandler handler, BPI.TableEntity dbEntity, ImplEntity implEntity, bool updateElementList)
        {
            try
            {
                // Elements need the parent entity UID, so an unbound entity is refused before any
                // insert.
                if (implEntity.UID == -1)
                {
                    FSLogger.ErrorC($"[Exception] UID of Entity(UID[-1], ID[{implEntity.entity.ID}]) is not created");
                    throw new Exception("UID of Entity is not created");
                }

                FSLogger.InfoC($"[START] ParentUID({dbEntity.parentUID}), Entity(UID[{dbEntity.UID}], ID[{dbEntity.componentID}]), Element Count({implEntity?.entity?.Elements?.Length ?? 0})");

                bool existElement = false;
                // A null Elements array is treated as zero elements.
                int elementCount = implEntity.entity.Elements?.Length ?? 0;
                if (elementCount == 0)
                {
                    FSLogger.InfoC($"No child elements: Entity(UID[{implEntity.UID}], ID[{implEntity.entity.ID}])");

                    // remove unused existing elements
                    if (dbEntity.elementCount != 0 || !string.IsNullOrEmpty(dbEntity.childElementList))
                    {
                        // With no elements, only a row that still carries a count or list is
                        // rewritten to count 0 and a null list; the return value says whether that
                        // write happened.
                        FSLogger.ErrorC($"[Exception] Element Info is not matched: {elementCount} <=> {dbEntity.elementCount}, {dbEntity.childElementList?.Length ?? -1}");
                        FSLogger.Exception(new Exception("CreateDBElementList: Element Info is not matched"));
                        existElement = UpdateElementChildList(handler, dbEntity, 0, null);
                    }

                    return existElement;
                }

                // elementIndex counts successful inserts, not positions, so it can be lower than
                // the array length after failures.
                int elementIndex = 0;
                string childElementList = null;
                foreach (var element in implEntity.entity.Elements)
                {
                    var uid = CreateDBElement(handler, implEntity, dbEntity, element);
                    // CreateDBElement returns -1 on a non-SQLite failure; such elements are
                    // skipped, and the loop carries on with the next element.
                    if (uid == -1)
                    {
                        FSLogger.ErrorC($"[Exception] Failed to create DB Element({elementIndex} / {implEntity.entity.Elements.Length})");
                    }
                    else
                    {
                        // A returned UID of 0 is counted in elementIndex but left out of the list,
                        // so count and list length can differ.
                        if (uid != 0)
                        {
                            MakeChildList(uid, ref childElementList);
                        }

                        elementIndex++;
                        if (!existElement)
                        {
                            existElement = true;
                        }

                        FSLogger.DebugC($"DB Element is created: EntityUID({dbEntity.UID}), Element(Order[{elementIndex}], UID[{uid}], List[{childElementList}])");
                    }
                }

                // When false, the entity row keeps its previous count and list, and only the
                // inserted elements change.
                if (updateElementList)
                {
                    if (UpdateElementChildList(handler, dbEntity, elementIndex, childElementList))
                    {
                        existElement = true;
                        FSLogger.InfoC($"Child Element List is updated: EntityUID({dbEntity.UID}), Element(Count[{elementIndex}], List[{childElementList}])");
                    }
                }

                FSLogger.InfoC($"[END][Update:{(existElement ? "T" : "F")}] ParentUID({dbEntity.parentUID}), Entity(UID[{dbEntity.UID}], ID[{dbEntity.componentID}]), Element(Count[{elementIndex}], List[{childElementList}])");
                return existElement;
            }
            catch (SQLite.SQLiteException)
            {
                FSLogger.ErrorC($"[SQLite Exception] ParentUID({dbEntity.parentUID}), Entity(UID[{dbEntity.UID}], ID[{dbEntity.componentID}]), Element Count({implEntity?.entity?.Elements?.Length ?? 0})");
                throw;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC($"[Exception] ParentUID({dbEntity.parentUID}), Entity(UID[{dbEntity.UID}], ID[{dbEntity.componentID}]), Element Count({implEntity?.entity?.Elements?.Length ?? 0})");
                FSLogger.Exception(ex);
            }

            return false;
        }

        /// <summary>
        /// Inserts one element row for a bound entity, then inserts its menu items and records
        /// their count and list on the element row. Returns the new element UID, or -1 on a
        /// non-SQLite failure; a menu item failure is only logged and the UID is still returned.
        /// </summary>
        private int CreateDBElement(ControlDBHandler handler, ImplEntity implEntity, BPI.TableEntity dbEntity, BPI.Element element)
        {
            try
            {
                if (implEntity.UID == -1)
                {
                    throw new Exception("UID of Entity(UID[-1]) is not created");
                }

                FSLogger.InfoC($"[START] Entity(UID[{implEntity.UID}], ID[{implEntity.entity.ID}]), Element(ID[{element.ElementID}], MenuItem Count[{element.Menu?.Count ?? 0}])");

                // The element row must exist before its menu items, because CreateDBMenuItems
                // rejects an element whose UID is -1.
                var dbElement = businessData.CreateElementData(handler, dbEntity, element);
                if (HasMenuItems(element))
                {
                    // Passing true makes CreateDBMenuItems write the count and UID list back onto
                    // the element row.
                    if (!CreateDBMenuItems(handler, dbEntity, dbElement, element, true))
                    {
                        FSLogger.ErrorC($"[Exception] DB MenuItems of EntityUID({dbElement.entityUID}), Element(UID[{dbElement.UID}], ID[{dbElement.elementID}], MenuItem Count[{element.Menu.Count}]) are not created:");
                    }
                }
                else
                {
                    FSLogger.InfoC($"No MenuItems: EntityUID({implEntity.UID}), Element(UID[{dbElement.UID}], ID[{dbElement.elementID}])");
                }

                FSLogger.InfoC($"[END] EntityUID({dbElement.entityUID}), Element(UID[{dbElement.UID}], ID[{dbElement.elementID}]), MenuItem(Count[{dbElement.menuItemCount}], List[{dbElement.childMenuItemList}])");
                return dbElement.UID;
            }
            catch (SQLite.SQLiteException)
            {
                FSLogger.ErrorC($"[SQLite Exception] Entity(UID[{implEntity?.UID ?? -1}], ID[{implEntity?.entity?.ID}]), Element(ID[{element?.ElementID}], MenuItem Count[{element?.Menu?.Count ?? 0}])");
                throw;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC($"[Exception] Entity(UID[{implEntity?.UID ?? -1}], ID[{implEntity?.entity?.ID}]), Element(ID[{element?.ElementID}], MenuItem Count[{element?.Menu?.Count ?? 0}])");
                FSLogger.Exception(ex);
            }

            return -1;
        }

        /// <summary>
        /// Same shape as CreateDBElementList one level down: each menu item is inserted, successful
        /// UIDs are joined with "_", and the count and list are written to the element row when
        /// updateMenuItemList is true. Returns whether any item was created or the element row
        /// changed.
        /// </summary>
        private bool CreateDBMenuItems(ControlDBHandler handler, BPI.TableEntity dbEntity, BPI.TableElement dbElement, BPI.Element element, bool updateMenuItemList)
        {
            try
            {
                // Both the owning entity UID and the element UID must be bound, since every
                // inserted menu item stores both.
                if (dbElement.entityUID == -1 || dbElement.UID == -1)
                {
                    throw new Exception("Failed to CreateDBMenuItems: Invalid UID");
                }

                FSLogger.InfoC($"[START] EntityUID({dbElement.entityUID}), Element(UID[{dbElement.UID}], ID[{dbElement.elementID}], Count[{element.Menu?.Count ?? 0}])");

                // Update MenuItems for the element
                bool existMenuItem = false;
                int menuItemCount = element.Menu?.Count ?? 0;
                if (menuItemCount == 0)
                {
                    // An element with no menu items has stale data cleared only when the row still
                    // has a count or a non-empty list; otherwise nothing is written and false is
                    // returned.
                    if (dbElement.menuItemCount != 0 || !string.IsNullOrEmpty(dbElement.childMenuItemList))
                    {
                        FSLogger.ErrorC($"[Exception] Invalid MenuItem Info: MenuItem(Count[{dbElement.menuItemCount}], LIst[{dbElement.childMenuItemList}]), EntityUID({dbElement.entityUID}), Element(UID[{dbElement.UID}], ID[{dbElement.elementID}])");
                        FSLogger.Exception(new Exception("CreateDBMenuItems: Invalid MenuItem Info"));
                        existMenuItem = UpdateMenuItemChildList(handler, dbEntity, dbElement, 0, null);
                    }

                    return existMenuItem;
                }

                // Starts from "" rather than null, so if every insert fails the list written to
                // the element is "" instead of null.
                string newMenuItemList = string.Empty;
                int menuItemIndex = 0;
                foreach (var menuItem in element.Menu)
                {
                    var uid = CreateDBMenuItem(handler, menuItem, dbElement);
                    if (uid == -1)
                    {
                        FSLogger.ErrorC($"[Exception] Failed to create DB MenuItem({menuItemIndex} / {element.Menu.Count})");
                    }
                    else
                    {
                        // Unlike element UIDs, a returned UID of 0 is added to the list here; only
                        // -1 is skipped.
                        MakeChildList(uid, ref newMenuItemList);
                        menuItemIndex++;
                        if (!existMenuItem)
                        {
                            existMenuItem = true;
                        }

                        FSLogger.DebugC($"DB MenuItem is created: EntityUID({dbElement.entityUID}), ElementUID({dbElement.UID}), MenuItem(Order[{menuItemIndex}], UID[{uid}], List[{newMenuItemList}])");
                    }
                }

                if (updateMenuItemList)
                {
                    if (UpdateMenuItemChildList(handler, dbEntity, dbElement, menuItemIndex, newMenuItemList))
                    {
                        existMenuItem = true;
                        FSLogger.DebugC($"Child MenuItem List is updated: EntityUID({dbElement.entityUID}), Element(UID[{dbElement.UID}], ID[{dbElement.elementID}]), MenuItem(Count[{menuItemIndex}], List[{newMenuItemList}])");
                    }
                }

                FSLogger.InfoC($"[END][Update:{(existMenuItem ? "T" : "F")}] EntityUID({dbElement.entityUID}), Element(UID[{dbElement.UID}], ID[{dbElement.elementID}]), MenuItem(Count[{menuItemIndex}], List[{newMenuItemList}])");
                return existMenuItem;
            }
            catch (SQLite.SQLiteException)
            {
                FSLogger.ErrorC($"[SQLite Exception] Invalid UID: EntityUID({dbElement?.entityUID ?? -1}), Element(UID[{dbElement?.UID ?? -1}], ID[{dbElement?.elementID}])");
                throw;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC($"[Exception] Invalid UID: EntityUID({dbElement?.entityUID ?? -1}), Element(UID[{dbElement?.UID ?? -1}], ID[{dbElement?.elementID}])");
                FSLogger.Exception(ex);
            }

            return false;
        }

        /// <summary>
        /// Inserts a single menu item under the given element and returns its UID from
        /// CreateMenuItem, or -1 on a non-SQLite failure.
        /// </summary>
        private int CreateDBMenuItem(ControlDBHandler handler, BPI.MenuItem menuItem, BPI.TableElement dbElement)
        {
            try
            {
                if (dbElement.entityUID == -1 || dbElement.UID == -1)
                {
                    throw new Exception("Failed to CreateDBMenuItem: Invalid UID");
                }

                // The entity UID is read from the element row rather than passed in, so the item
                // is attached to whichever entity owns dbElement.
                return businessData.CreateMenuItem(handler, dbElement.entityUID, dbElement.UID, menuItem);
            }
            catch (SQLite.SQLiteException)
            {
                FSLogger.ErrorC($"[SQLite Exception] EntityUID({dbElement?.entityUID ?? -1}), Element(UID[{dbElement?.UID ?? -1}], ID[{dbElement.elementID}]), MenuItemID({menuItem?.ID})");
                throw;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC($"[Exception] EntityUID({dbElement?.entityUID ?? -1}), Element(UID[{dbElement?.UID ?? -1}], ID[{dbElement.elementID}]), MenuItemID({menuItem?.ID})");
                FSLogger.Exception(ex);
            }

            return -1;
        }

        /// <summary>
        /// Brings one bound DB entity row in line with its ImplEntity. It rewrites the row's own
        /// fields when CompareEntity reports a difference, then diffs the elements and menu items,
        /// then adds or refreshes the cache entry. Returns true if any DB write happened; the cache
        /// is touched on every successful call, changed or not.
        /// </summary>
        public bool UpdateDBEntity(ControlDBHandler handler, ImplEntity implEntity, BPI.TableEntity updateDBEntity)
        {
            try
            {
                // Both checks guard against updating a row that belongs to another entity; callers
                // bind implEntity.UID to the row first.
                if (implEntity.UID == -1)
                {
                    throw new Exception("Invalid ImplEntity UID");
                }

                if (implEntity.UID != updateDBEntity.UID)
                {
                    FSLogger.ErrorC($"[Exception] UID(ImplEntity[{implEntity.UID}] != DB Entity[{updateDBEntity.UID}])");
                    throw new Exception("Failed to UpdateDBEntity: UID is different(ImplEntity UID != DB Entity UID)");
                }

                bool updateEntity = false;
                // Only component ID, visibility and the current element index are copied into the
                // row; other columns keep their DB values.
                if (!businessData.CompareEntity(implEntity.entity, updateDBEntity))
                {
                    updateDBEntity.componentID = implEntity.entity.ID;
                    updateDBEntity.visible = implEntity.entity.Visible;
                    updateDBEntity.elementIndex = businessData.GetCurrentElementIndex(implEntity.entity);

                    businessData.UpdateEntity(handler, updateDBEntity);
                    updateEntity = true;
                }

                // Element and menu item changes count as an entity update even when the row's own
                // fields were equal.
                if (UpdateDBElementList(handler, implEntity, updateDBEntity))
                {
                    updateEntity = true;
                }

                // Update Cache
                if (Singleton<EntityCache>.GetInstance().GetEntity(implEntity.UID) == null)
                {
                    // Adds when the UID is not cached yet and updates otherwise, so the cache ends
                    // with exactly one entry for this UID.
                    Singleton<EntityCache>.GetInstance().AddEntity(implEntity.UID, implEntity.entity);
                }
                else
                {
                    Singleton<EntityCache>.GetInstance().UpdateEntity(implEntity.UID, implEntity.entity);
                }

                if (updateEntity)
                {
                    FSLogger.InfoC($"Entity(UID[{implEntity.UID}], ID[{implEntity.entity.ID}]), Parent({implEntity.Parent?.UID ?? 0}:{implEntity.Parent?.entity?.ID}-{implEntity.Parent?.Children?.Count ?? -1})");
                }

                return updateEntity;
            }
            catch (SQLite.SQLiteException)
            {
                FSLogger.ErrorC($"[SQLite Exception] Entity(UID[{implEntity?.UID ?? -1}], ID[{implEntity?.entity?.ID}]), Parent({implEntity?.Parent?.UID ?? 0}:{implEntity?.Parent?.entity?.ID}-{implEntity?.Parent?.Children?.Count ?? -1})");
                throw;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC($"[Exception] Entity(UID[{implEntity?.UID ?? -1}], ID[{implEntity?.entity?.ID}]), Parent({implEntity?.Parent?.UID ?? 0}:{implEntity?.Parent?.entity?.ID}-{implEntity?.Parent?.Children?.Count ?? -1})");
                FSLogger.Exception(ex);
            }

            return false;
        }

        /// <summary>
        /// Decides whether to overwrite the parent row's childEntityList with the given
        /// underscore-joined list, writes it if so, and returns whether it did. Returns false when
        /// the parent row is missing or on a non-SQLite failure. SQLiteException is rethrown.
        /// </summary>
        public bool UpdateDBEntityChildList(ControlDBHandler handler, ImplEntity parentImplEntity, string childEntityList, bool removeEntities = false)
        {
            try
            {
                bool updateOk = false;
                var dbParentEntity = businessData.GetEntity(handler, parentImplEntity.UID);
                if (dbParentEntity == null)
                {
                    return false;
                }

                FSLogger.InfoC($"Parent(UID[{dbParentEntity.UID}], ChildCount[{parentImplEntity.Children?.Count ?? 0}]) ChildList: {dbParentEntity.childEntityList} <=> {childEntityList}");
                // Uses C# string value equality, so null equals null and "4_7_9" equals "4_7_9";
                // an identical list is never rewritten.
                if (dbParentEntity.childEntityList == childEntityList)
                {
                    FSLogger.InfoC($"The child entity list is the same of Parent");
                }
                else
                {
                    // With removeEntities true, any differing list is written, including a shorter
                    // one after children were removed.
                    if (removeEntities)
                    {
                        updateOk = true;
                        FSLogger.InfoC($"Removed Entities: Parent(UID[{dbParentEntity.UID}], ChildCount[{parentImplEntity.Children?.Count ?? 0}]), Child EntityList({childEntityList})");
                    }
                    else
                    {
                        // A null list resets the stored value without further checks.
                        if (childEntityList == null)
                        {
                            FSLogger.InfoC($"Reset Child Entity List: ({dbParentEntity.childEntityList}) => ({childEntityList}), Parent(UID[{dbParentEntity.UID}], ChildCount[{parentImplEntity.Children?.Count ?? 0}])");
                            updateOk = true;
                        }
                        else if (CommonUtil.IsStrListAStartWithStrListB(dbParentEntity.childEntityList, childEntityList))
                        {
                            FSLogger.InfoC($"Child List is included. Not update: Parent(UID[{dbParentEntity.UID}], ChildCount[{parentImplEntity.Children?.Count ?? 0}]), Child EntityList({childEntityList})");
                        }
                        else
                        {
                            FSLogger.InfoC($"Update Child Entity List: ({dbParentEntity.childEntityList}) => ({childEntityList}), Parent(UID[{dbParentEntity.UID}], ChildCount[{parentImplEntity.Children?.Count ?? 0}])");
                            updateOk = true;
                        }
                    }
                }

                if (updateOk)
                {
                    // The whole parent row is written back through UpdateEntity, carrying the new
                    // childEntityList.
                    dbParentEntity.childEntityList = childEntityList;
                    businessData.UpdateEntity(handler, dbParentEntity);
                }
                return updateOk;
            }
            catch (SQLite.SQLiteException)
            {
                FSLogger.ErrorC($"[SQLite Exception] Parent(UID[{parentImplEntity?.UID ?? -1}], ChildCount[{parentImplEntity?.Children?.Count ?? 0}]), Child EntityList({childEntityList})");
                throw;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC($"[Exception] Parent(UID[{parentImplEntity?.UID ?? -1}], ChildCount[{parentImplEntity?.Children?.Count ?? 0}]), Child EntityList({childEntityList})");
                FSLogger.Exception(ex);
            }

            return false;
        }

        /// <summary>
        /// Diffs an entity's elements against the DB by position, not by element ID. DB rows past
        /// the new length are deleted, the shared prefix is compared and updated (including menu
        /// items), extra new elements are inserted, and the count and list are rewritten. Example:
        /// 5 DB rows and 3 new elements delete indexes 3 and 4 and update 0 to 2; 2 DB rows and 4
        /// new elements update 0 and 1 and insert 2 and 3.
        /// </summary>
        private bool UpdateDBElementList(ControlDBHandler handler, ImplEntity implEntity, BPI.TableEntity dbEntity)
        {
            try
            {
                bool updateOk = false;

                // update db entity's count and child list
                int entityElementUID = implEntity.UID;
                // Elements are indexed directly below, so entityElements must have at least
                // currentElementListCount entries; a null array gives count 0 and takes the early
                // branches.
                BPI.Element[] entityElements = implEntity.entity.Elements;
                var dbElements = businessData.GetSortedChildElementList(handler, dbEntity);
                int previousElementListCount = dbElements?.Count ?? 0;
                int currentElementListCount = entityElements?.Length ?? 0;
                string newElementList = null;

                if (previousElementListCount == 0 && currentElementListCount == 0)
                {
                    // Although Entity does not have any Elements, child element list might not be reset fully because of unknown cause.
                    FSLogger.InfoC($"There are no elements for update: EntityUID({entityElementUID}), DB Element Count({previousElementListCount}) vs. Entity Element Count({currentElementListCount})");
                    // Uses != null, so an empty-string list also counts as stale here, and
                    // entity-level menu item fields are cleared together with the element fields.
                    if (dbEntity.elementCount != 0 || dbEntity.childElementList != null)
                    {
                        FSLogger.ErrorC($"[Exception] Invalid Child Element Info: EntityUID({entityElementUID}), Element(Count[{dbEntity.elementCount}], List[{dbEntity.childElementList}])");
                        dbEntity.elementCount = 0;
                        dbEntity.menuItemCount = 0;
                        dbEntity.childElementList = null;
                        dbEntity.childMenuItemList = null;

                        businessData.UpdateEntity(handler, dbEntity);
                        updateOk = true;
                    }

                    return updateOk;
                }

                // All DB elements go when the entity now has none; this branch does not call
                // UpdateElementChildList, and the entity row's count and list are left to
                // DeleteAllElements.
                if (currentElementListCount == 0)
                {
                    // A false result, including "nothing found to delete", ends the update early
                    // with whatever updateOk was so far.
                    if (!DeleteDBAllElements(handler, dbEntity))
                    {
                        FSLogger.ErrorC($"[Exception] Failed to delete unused db elements: EntityUID({entityElementUID}) / New Entity Element Count(0), DB Element Count({previousElementListCount})");
                        FSLogger.Exception(new Exception("UpdateDBElementList: Failed to delete unused db elements"));
                        return updateOk;
                    }

                    updateOk = true;
                    FSLogger.InfoC($"All DB Elements of EntityUID({entityElementUID}) are deleted / Delete Count ({previousElementListCount})");
                }
                else
                {
                    if (previousElementListCount > currentElementListCount)
                    {
                        // Deletes sorted DB rows from index currentElementListCount up to
                        // previousElementListCount, so the surviving prefix lines up with the new
                        // array by index.
                        if (!DeleteRangeDBElements(handler, dbEntity, ref dbElements, currentElementListCount, previousElementListCount))
                        {
                            FSLogger.ErrorC($"[Exception] Failed to delete unused db elements: EntityUID({entityElementUID}) / Index: ({currentElementListCount}) - ({previousElementListCount})");
                            FSLogger.Exception(new Exception("UpdateDBElementList: Failed to delete unused db elements"));
                            return updateOk;
                        }

                        updateOk = true;
                        FSLogger.InfoC($"[DB_UpdateDBElements Info] DB Elements of EntityUID({entityElementUID}) are deleted / Index: ({currentElementListCount}) - ({previousElementListCount})");
                        // After trimming, both counts are equal, so the update loop covers every
                        // remaining row and the creation loop does nothing.
                        previousElementListCount = currentElementListCount;
                    }

                    // Update DB Elements
                    int commonRange = Math.Min(currentElementListCount, previousElementListCount);
                    // Each surviving DB row is paired with the new element at the same index; a
                    // reordered element is treated as a changed one and its fields are
                    // overwritten.
                    for (int i = 0; i < commonRange; i++)
                    {
                        var dbElement = dbElements[i];
                        FSLogger.DebugC($"DB UID({dbElement.UID}), ID({dbElement.elementID}) / Entity UID({entityElementUID}), ID({entityElements[i].ElementID})");

                        if (!businessData.CompareElement(entityElements[i], dbElement))
                        {
                            businessData.UpdateElement(handler, dbEntity, dbElement, entityElements[i]);
                            updateOk = true;
                            FSLogger.DebugC($"Index ({i}) / Updated DB Element");
                        }

                        // Menu items are diffed for every paired element, even when CompareElement
                        // found the element itself equal.
                        if (UpdateDBMenuItemList(handler, dbEntity, dbElement, entityElements[i].Menu))
                        {
                            updateOk = true;
                            FSLogger.DebugC($"Index ({i}) / Updated DB MenuItems of Current Element ({dbElement.elementID} / {dbElement.UID})");
                        }

                        // UID 0 is left out of the element list, matching CreateDBElementList.
                        if (dbElement.UID != 0)
                        {
                            MakeChildList(dbElement.UID, ref newElementList);
                        }
                    }

                    // create new db elements
                    int diffRange = Math.Max(currentElementListCount, previousElementListCount);
                    // After the trim above, previous is at most current, so this range is exactly
                    // the new indexes from previous up to current - 1.
                    for (int i = commonRange; i < diffRange; i++)
                    {
                        var uid = CreateDBElement(handler, implEntity, dbEntity, entityElements[i]);
                        // A failed insert is left out of the list, while the count written below
                        // stays currentElementListCount, so the count can exceed the number of
                        // listed UIDs.
                        if (uid == -1)
                        {
                            FSLogger.ErrorC($"[Exception]");
                        }
                        else
                        {
                            FSLogger.DebugC($"Index ({i}) / New DB Element is created: EntityUID({entityElementUID}) / ElementUID({uid}) / ElementID({entityElements[i].ElementID}) / Element Focusable ({(entityElements[i].Focusable ? "TRUE" : "FALSE")})");
                            FSLogger.DebugC($"Index ({i}) / New DB Element is created: UIJson ({entityElements[i]?.UIJson})");
                            updateOk = true;

                            if (uid != 0)
                            {
                                MakeChildList(uid, ref newElementList);
                            }
                        }
                    }

                    // Writes the count and list only if either differs from the row, and marks a
                    // change when it does.
                    if (UpdateElementChildList(handler, dbEntity, currentElementListCount, newElementList))
                    {
                        updateOk = true;
                    }
                }

                if (updateOk)
                {
                    FSLogger.InfoC($"UID({entityElementUID}), DB Count({previousElementListCount}) / Entity Count({currentElementListCount})");
                }

                return updateOk;
            }
            catch (SQLite.SQLiteException)
            {
                FSLogger.ErrorC($"[SQLite Exception] EntityUID({implEntity?.UID ?? -1}) / Entity Element Count({implEntity?.entity?.Elements?.Length ?? -1})");
                throw;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC($"[Exception] EntityUID({implEntity?.UID ?? -1}) / Entity Element Count({implEntity?.entity?.Elements?.Length ?? -1})");
                FSLogger.Exception(ex);
            }

            return false;
        }

        /// <summary>
        /// Writes elementCount and childElementList to the entity row only when at least one of
        /// them differs, and returns whether a write happened. A null row is an error, logged and
        /// returned as false.
        /// </summary>
        private bool UpdateElementChildList(ControlDBHandler handler, BPI.TableEntity dbCurrentEntity, int elementCount, string elementList)
        {
            try
            {
                bool updateOk = false;
                if (dbCurrentEntity == null)
                {
                    throw new Exception("DB Entity is null");
                }

                if (dbCurrentEntity.elementCount != elementCount)
                {
                    dbCurrentEntity.elementCount = elementCount;
                    updateOk = true;
                }

                // Reference-or-value string comparison via !=, so null versus "" counts as a
                // change and is written.
                if (dbCurrentEntity.childElementList != elementList)
                {
                    dbCurrentEntity.childElementList = elementList;
                    updateOk = true;
                }

                if (updateOk)
                {
                    FSLogger.InfoC($"UID({dbCurrentEntity.UID}), Count({dbCurrentEntity.elementCount} => {elementCount}), List({dbCurrentEntity.childElementList} => {elementList})");
                    businessData.UpdateEntity(handler, dbCurrentEntity);
                }

                return updateOk;
            }
            catch (SQLite.SQLiteException)
            {
                FSLogger.ErrorC($"[SQLite Exception] EntityUID({dbCurrentEntity?.UID ?? -1}), ElementCount({elementCount}), ElementList({elementList})");
                throw;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC($"[Exception] EntityUID({dbCurrentEntity?.UID ?? -1}), ElementCount({elementCount}), ElementList({elementList})");
                FSLogger.Exception(ex);
            }

            return false;
        }

        /// <summary>
        /// Same positional diff as UpdateDBElementList, applied to one element's menu items. Unlike
        /// the element version, new items are inserted by calling CreateMenuItem directly, so there
        /// is no -1 check and UID 0 is kept in the list. The element's count and list are also
        /// rewritten after a delete-all. Returns whether any write happened.
        /// </summary>
        private bool UpdateDBMenuItemList(ControlDBHandler handler, BPI.TableEntity dbEntity, BPI.TableElement dbElement, List<BPI.MenuItem> menuItems)
        {
            try
            {
                if (dbElement == null)
                {
                    throw new Exception("DB Element is null");
                }

                bool updateOk = false;
                int entityUID = dbElement.entityUID;
                int elementUID = dbElement.UID;
                // Rows come back sorted, and position i is matched to menuItems[i], so order in
                // the DB determines which item gets updated.
                var dbMenuItems = businessData.GetSortedChildMenuItemList(handler, dbEntity, elementUID);
                int previousMenuItemListCount = dbMenuItems?.Count ?? 0;
                int currentMenuItemListCount = menuItems?.Count ?? 0;
                string newMenuItemList = null;

                if (previousMenuItemListCount == 0 && currentMenuItemListCount == 0)
                {
                    // With nothing on either side, only a stale count or a non-null list triggers
                    // a write through the two-argument UpdateElement.
                    if (dbElement.menuItemCount != 0 || dbElement.childMenuItemList != null)
                    {
                        FSLogger.ErrorC($"[Exception] Invalid Child MenuItem Info: EntityUID({entityUID}), ElementUID({elementUID}), MenuItem(Count[{dbElement.menuItemCount}], List[{dbElement.childMenuItemList}])");
                        dbElement.menuItemCount = 0;
                        dbElement.childMenuItemList = null;
                        businessData.UpdateElement(handler, dbEntity, dbElement);
                        updateOk = true;
                    }

                    return updateOk;
                }

                if (currentMenuItemListCount == 0)
                {
                    // Deletes every stored menu item of the element; a false result, including
                    // "none found", stops here without rewriting the element's count and list.
                    if (!DeleteAllMenuItemsOfElement(handler, dbEntity, dbElement))
                    {
                        FSLogger.ErrorC($"[Exception] Failed to delete unused db menuitems: EntityUID({entityUID}), ElementUID({elementUID}) / New Entity MenuItem Count(0), DB MenuItem Count({previousMenuItemListCount})");
                        FSLogger.Exception(new Exception("UpdateDBMenuItemList: Failed to delete unused db menuitems"));
                        return updateOk;
                    }

                    updateOk = true;
                    FSLogger.InfoC($"DB MenuItems are deleted of EntityUID({entityUID}), ElementUID({elementUID}) / Index: ({currentMenuItemListCount}) - ({previousMenuItemListCount})");
                }
                else
                {
                    if (previousMenuItemListCount > currentMenuItemListCount)
                    {
                        // Deletes sorted rows from index currentMenuItemListCount up to
                        // previousMenuItemListCount. Example: 4 stored items and 2 new ones delete
                        // indexes 2 and 3.
                        if (!DeleteRangeDBMenuItems(handler, dbEntity, dbElement, ref dbMenuItems, currentMenuItemListCount, previousMenuItemListCount))
                        {
                            FSLogger.ErrorC($"[Exception] Failed to delete unused db menuitems: EntityUID({entityUID}), ElementUID({elementUID}) / Index: ({currentMenuItemListCount}) - ({previousMenuItemListCount})");
                            FSLogger.Exception(new Exception("UpdateDBMenuItemList: Failed to delete unused db menuitems"));
                            return updateOk;
                        }

                        updateOk = true;
                        FSLogger.DebugC($"MenuItems(DB) are deleted: EntityUID({entityUID}) / ElementUID({elementUID}) / Index: ({currentMenuItemListCount}) - ({previousMenuItemListCount})");
                        // Equalising the counts makes the update loop cover every remaining row
                        // and leaves the creation range empty.
                        previousMenuItemListCount = currentMenuItemListCount;
                    }

                    // Update DB MenuItems
                    int commonRange = Math.Min(previousMenuItemListCount, currentMenuItemListCount);
                    // Each kept row is overwritten with the new item at the same index when
                    // CompareMenuItem reports a difference.
                    for (int i = 0; i < commonRange; i++)
                    {
                        var dbMenuItem = dbMenuItems[i];
                        FSLogger.DebugC($"DIFF: DB MenuItem (EntityUID({dbMenuItem.entityUID}), ElementUID({dbMenuItem.elementUID}), ID: {dbMenuItem.menuItemID}) / Entity Element (EntityUID({entityUID}), ID: {menuItems[i].ID})");

                        if (!businessData.CompareMenuItem(menuItems[i], dbMenuItem))
                        {
                            businessData.UpdateMenuItem(handler, dbMenuItem, menuItems[i]);
                            updateOk = true;
                            FSLogger.DebugC($"Index ({i}) / Updated DB MenuItem");
                        }

                        MakeChildList(dbMenuItem.UID, ref newMenuItemList);
                    }

                    // create new db menuitems
                    int diffRange = Math.Max(previousMenuItemListCount, currentMenuItemListCount);
                    // Runs only when the new list is longer; SQLite errors from CreateMenuItem go
                    // straight to the catch below.
                    for (int i = commonRange; i < diffRange; i++)
                    {
                        var uid = businessData.CreateMenuItem(handler, entityUID, elementUID, menuItems[i]);
                        updateOk = true;

                        MakeChildList(uid, ref newMenuItemList);
                        FSLogger.DebugC($"Index ({i}) / New DB MenuItem is created: EntityUID({entityUID}) / ElementUID({elementUID}) / MenuItemUID({uid}) / ID ({menuItems[i].ID})");
                    }
                }

                // Also runs after the delete-all branch, where count 0 and a null list clear the
                // element's stored values.
                if (UpdateMenuItemChildList(handler, dbEntity, dbElement, currentMenuItemListCount, newMenuItemList))
                {
                    updateOk = true;
                }

                if (!updateOk)
                {
                    FSLogger.InfoC($"[END][Update:{(updateOk ? "T" : "F")}] ViewDB NOT Updated - MenuItemList: EntityUID({entityUID}), ElementUID({elementUID}), currentDBMenuItemsCount ({previousMenuItemListCount}) vs. newMenuItemsCount ({currentMenuItemListCount})");
                }
                else
                {
                    FSLogger.InfoC($"[END][Update:{(updateOk ? "T" : "F")}] ViewDB Updated - MenuItemList: EntityUID({entityUID}), ElementUID({elementUID}), currentDBMenuItemsCount ({previousMenuItemListCount}) vs. newMenuItemsCount ({currentMenuItemListCount})");
                }
                return updateOk;
            }
            catch (SQLite.SQLiteException)
            {
                FSLogger.ErrorC($"[SQLite Exception] Element(UID[{dbElement?.UID ?? -1}], ID[{dbElement?.elementID}]), MenuItem Count({menuItems?.Count ?? 0})");
                throw;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC($"[Exception] Element(UID[{dbElement?.UID ?? -1}], ID[{dbElement?.elementID}]), MenuItem Count({menuItems?.Count ?? 0})");
                FSLogger.Exception(ex);
            }

            return false;
        }

        /// <summary>
        /// Writes menuItemCount and childMenuItemList together when either differs from the element
        /// row, and returns whether it wrote. A null element is logged and returns false.
        /// </summary>
        private bool UpdateMenuItemChildList(ControlDBHandler handler, BPI.TableEntity dbEntity, BPI.TableElement dbElement, int menuItemCount, string menuItemList)
        {
            try
            {
                bool updateOk = false;
                if (dbElement == null)
                {
                    throw new Exception("DB Element is null");
                }

                // Both values must match for the write to be skipped; null and "" count as
                // different.
                if (dbElement.menuItemCount == menuItemCount && dbElement.childMenuItemList == menuItemList)
                {
                    FSLogger.InfoC($"The child menuitem list is the same of current ElementUID({dbElement.UID}) / MenuItemCount({menuItemCount}) / MenuItemList({menuItemList})");
                }
                else
                {
                    FSLogger.InfoC($"EntityUID({dbElement.entityUID}), ElementUID({dbElement.UID}): Count({dbElement.menuItemCount} => {menuItemCount}), List({dbElement.childMenuItemList} => {menuItemList})");
                    dbElement.menuItemCount = menuItemCount;
                    dbElement.childMenuItemList = menuItemList;

                    businessData.UpdateElement(handler, dbEntity, dbElement);
                    updateOk = true;
                }

                return updateOk;
            }
            catch (SQLite.SQLiteException)
            {
                FSLogger.ErrorC($"[SQLite Exception] Current EntityUID({dbElement?.entityUID ?? -1}), ElementUID({dbElement?.UID ?? -1}), MenuItem(Count[{menuItemCount}], List[{menuItemList}])");
                throw;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC($"[Exception] Current EntityUID({dbElement?.entityUID ?? -1}), ElementUID({dbElement?.UID ?? -1}), MenuItem(Count[{menuItemCount}], List[{menuItemList}])");
                FSLogger.Exception(ex);
            }
            return false;
        }

        /// <summary>
        /// Deletes one entity row, passing updateChildEntityList through to the back end. Only when
        /// that succeeds does it remove the entity's stored children (with their descendants) and
        /// its cache entry. Returns true only on that path; SQLiteException is rethrown.
        /// </summary>
        public bool DeleteDBEntity(ControlDBHandler handler, int entityUID, bool updateChildEntityList = false)
        {
            FSLogger.InfoC($"[DeleteDBEntities START] EntityUID({entityUID})");
            try
            {
                if (businessData.DeleteEntity(handler, entityUID, updateChildEntityList))
                {
                    // Children are looked up after the parent row is gone, by querying rows whose
                    // parent is entityUID.
                    var entityList = businessData.GetSiblingEntityListOfParent(handler, entityUID);
                    // A null child list becomes a null argument, which DeleteDBEntities treats as
                    // nothing to delete.
                    DeleteDBEntities(handler, entityList?.ConvertAll(x => x.UID));
                    Singleton<EntityCache>.GetInstance().DeleteEntity(entityUID);
                    FSLogger.InfoC($"[DeleteDBEntities END] EntityUID({entityUID}) is deleted");
                    return true;
                }
                else
                {
                    FSLogger.ErrorC($"[DeleteDBEntities END] EntityUID({entityUID}) is NOT deleted from db");
                }
            }
            catch (SQLite.SQLiteException)
            {
                FSLogger.ErrorC($"[SQLite Exception] Delete Entity: EntityUID({entityUID})");
                throw;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC($"[Exception] Delete Entity: EntityUID({entityUID})");
                FSLogger.Exception(ex);
            }
            return false;
        }

        /// <summary>
        /// Deletes DB children of the entity that are no longer among its in-memory Children,
        /// together with their descendants, and returns their UIDs. Example: DB children [11, 12,
        /// 13] and in-memory children [11, 13] delete 12 and return [12]. Returns null when the DB
        /// has no children or on a non-SQLite failure.
        /// </summary>
        public List<int> SyncChildList(ControlDBHandler handler, ImplEntity entity)
        {
            try
            {
                var dbEntities = businessData.GetSiblingEntityListOfParent(handler, entity.UID);
                if (dbEntities == null || dbEntities.Count == 0)
                {
                    return null;
                }

                var deletedEntityUIDList = new List<int>();
                foreach (var dbEntity in dbEntities)
                {
                    deletedEntityUIDList.Add(dbEntity.UID);
                }

                // Current child entity list is removed
                var childEntityUIDList = entity.Children?.ConvertAll(x => x.UID);
                // With no in-memory children, every DB child is deleted.
                if (childEntityUIDList != null)
                {
                    foreach (var UID in childEntityUIDList)
                    {
                        // List.Remove drops only the first matching occurrence of each in-memory
                        // UID.
                        deletedEntityUIDList.Remove(UID);
                    }
                }

                // The returned list may be empty when nothing needed deleting; it is not null in
                // that case.
                DeleteDBEntities(handler, deletedEntityUIDList);
                return deletedEntityUIDList;
            }
            catch (SQLite.SQLiteException)
            {
                FSLogger.ErrorC($"[SQLite Exception] SyncChildList: EntityUID({entity.UID})");
                throw;
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }
            return null;
        }

        /// <summary>
        /// Expands each given UID into itself plus its stored descendants, deletes them all with
        /// one DeleteEntityList call, then removes each from EntityCache. Example: [5] where 5 has
        /// children 6 and 7 deletes [5, 6, 7]. Returns false for null or empty input; a count
        /// mismatch is only logged and still returns true.
        /// </summary>
        public bool DeleteDBEntities(ControlDBHandler handler, List<int> entityUIDList)
        {
            try
            {
                bool deleteOk = false;
                if (entityUIDList == null || entityUIDList.Count == 0)
                {
                    return deleteOk;
                }

                var deleteEntityUIDList = new List<int>();
                foreach (var UID in entityUIDList)
                {
                    deleteEntityUIDList.Add(UID);
                    // The UID goes in before its descendants, so the final list is pre-order per
                    // given UID.
                    GetDBChildEntityUIDList(handler, ref deleteEntityUIDList, UID);
                }

                var deleteCount = businessData.DeleteEntityList(handler, deleteEntityUIDList, false);
                // The back end's reported delete count is compared with the expanded list; a
                // difference does not stop the cache cleanup.
                if (deleteCount != deleteEntityUIDList.Count)
                {
                    FSLogger.ErrorC($"The entities count is different : deleteCnt[{deleteCount}] vs. deleteEntityUIDList[{deleteEntityUIDList.Count}]");
                }

                foreach (var UID in deleteEntityUIDList)
                {
                    Singleton<EntityCache>.GetInstance().DeleteEntity(UID);
                }

                deleteOk = true;
                FSLogger.InfoC($"Entities({entityUIDList.Count}/{deleteEntityUIDList.Count}): {GetEntityUIDList(deleteEntityUIDList)}");
                return deleteOk;
            }
            catch (SQLite.SQLiteException)
            {
                FSLogger.ErrorC($"[SQLite Exception] Failed to delete Entity List: Count({entityUIDList?.Count ?? -1})");
                throw;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC($"[Exception] Failed to delete Entity List: Count({entityUIDList?.Count ?? -1})");
                FSLogger.Exception(ex);
            }

            return false;
        }

        /// <summary>
        /// Deletes all element rows of an entity, but only after GetElementListOfEntity finds at
        /// least one. Returns true only when the delete ran, so an entity with no element rows
        /// yields false.
        /// </summary>
        private bool DeleteDBAllElements(ControlDBHandler handler, BPI.TableEntity dbEntity)
        {
            bool deleteOk = false;
            try
            {
                var dbElements = businessData.GetElementListOfEntity(handler, dbEntity);
                int entityUID = dbEntity.UID;
                int deleteCount = dbElements?.Count ?? 0;
                if (deleteCount > 0)
                {
                    FSLogger.InfoC($"[DB_DeleteDBElements Info] Deleted Elements of EntityUID({entityUID}) / Count ({deleteCount})");
                    businessData.DeleteAllElements(handler, dbEntity, true);
                    deleteOk = true;
                }
                else
                {
                    FSLogger.InfoC($"[DB_DeleteDBElements Info] There are no Elements of EntityUID({entityUID})");
                }

                return deleteOk;
            }
            catch (SQLite.SQLiteException)
            {
                FSLogger.ErrorC($"[SQLite Exception] Delete Elements of EntityUID({dbEntity?.UID ?? -1})");
                throw;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC($"[Exception] Delete Elements of EntityUID({dbEntity?.UID ?? -1})");
                FSLogger.Exception(ex);
            }

            return deleteOk;
        }

        /// <summary>
        /// Deletes sorted element rows at indexes start up to end - 1; the ref list is only read,
        /// not trimmed. Returns true if at least one row was deleted, and false when start is not
        /// below end. Example: start 3, end 5 deletes indexes 3 and 4.
        /// </summary>
        private bool DeleteRangeDBElements(ControlDBHandler handler, BPI.TableEntity dbEntity, ref List<BPI.TableElement> dbSortedElementList, int start, int end)
        {
            bool deleteOk = false;

            try
            {
                for (int i = start; i < end; i++)
                {
                    FSLogger.DebugC($"[DeleteRangeDBElements Debug] Index ({i}) / EntityUID({dbSortedElementList[i].entityUID}), ElementUID({dbSortedElementList[i].UID}) / Index ({start}) - ({end})");
                    businessData.DeleteElement(handler, dbEntity, dbSortedElementList[i], true);
                    deleteOk = true;
                }

                FSLogger.InfoC($"[DeleteRangeDBElements Info] Update ({(deleteOk ? "TRUE" : "FALSE")}) / DB Elements are deleted. Index ({start}) - ({end})");
                return deleteOk;
            }
            catch (SQLite.SQLiteException)
            {
                FSLogger.ErrorC($"[SQLite  Exception] Delete DB Elements: Index ({start}) - ({end})");
                throw;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC($"[Exception] Delete DB Elements: Index ({start}) - ({end})");
                FSLogger.Exception(ex);
            }

            return deleteOk;
        }

        /// <summary>
        /// Counts an element's menu items with GetMenuItemListOfElement and deletes them all only
        /// when there is at least one; returns whether the delete ran.
        /// </summary>
        private bool DeleteAllMenuItemsOfElement(ControlDBHandler handler, BPI.TableEntity dbEntity, BPI.TableElement dbElement)
        {
            try
            {
                if (dbElement == null)
                {
                    throw new Exception("TableElement is null");
                }

                bool deleteOk = false;
                var dbMenuItems = businessData.GetMenuItemListOfElement(handler, dbElement.entityUID, dbElement.UID);
                int deleteCount = dbMenuItems?.Count ?? 0;
                if (deleteCount > 0)
                {
                    businessData.DeleteAllMenuItemsOfElement(handler, dbEntity, dbElement, true);
                    deleteOk = true;
                    FSLogger.InfoC($"[DB_DeleteDBMenuItems Info] Deleted MenuItems of EntityUID({dbElement.entityUID}), ElementUID({dbElement.UID}), MenuItem Count({deleteCount})");
                }
                else
                {
                    FSLogger.InfoC($"[DB_DeleteDBMenuItems Info] There are no MenuItems of EntityUID({dbElement.entityUID}), ElementUID({dbElement.UID})");
                }

                FSLogger.InfoC($"[DB_DeleteDBMenuItems Info] Deleted MenuItems of EntityUID({dbElement.entityUID}), ElementUID({dbElement.UID}), MenuItem Count({deleteCount})");
                return deleteOk;
            }
            catch (SQLite.SQLiteException)
            {
                FSLogger.ErrorC($"[SQLite  Exception] Failed to delete MenuItems of EntityUID({dbElement?.entityUID ?? -1}), ElementUID({dbElement?.UID ?? -1})");
                throw;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC($"[Exception] Failed to delete MenuItems of EntityUID({dbElement?.entityUID ?? -1}), ElementUID({dbElement?.UID ?? -1})");
                FSLogger.Exception(ex);
            }

            return false;
        }

        /// <summary>
        /// Deletes menu items at sorted indexes start up to end - 1, by their UID; the ref list is
        /// not modified. A null element is rejected before the try, so that case returns false
        /// without reaching the catch blocks.
        /// </summary>
        private bool DeleteRangeDBMenuItems(ControlDBHandler handler, BPI.TableEntity dbEntity, BPI.TableElement dbElement, ref List<BPI.TableMenuItem> dbSortedMenuItemList, int start, int end)
        {
            bool deleteOk = false;

            if (dbElement == null)
            {
                FSLogger.ErrorC($"[Exception] DB Element is null: SortedMenuItemCount({dbSortedMenuItemList?.Count ?? -1}) / Start({start}) / End({end})");
                FSLogger.Exception(new Exception("DeleteRangeDBMenuItems: DB Element is null"));
                return deleteOk;
            }

            try
            {
                for (int i = start; i < end; i++)
                {
                    FSLogger.DebugC($"[DB_DeleteDBMenuItems Debug] EntityUID({dbSortedMenuItemList[i].entityUID}) / ElementUID({dbSortedMenuItemList[i].elementUID}) / MenuItemUID({dbSortedMenuItemList[i].UID}) / Index ({start}) - ({end})");
                    businessData.DeleteMenuItem(handler, dbEntity, dbElement, dbSortedMenuItemList[i].UID, true);
                    deleteOk = true;
                }

                FSLogger.InfoC($"[DB_DeleteDBMenuItems Info] Update ({(deleteOk ? "TRUE" : "FALSE")}) / DB MenuItems are deleted. Index ({start}) - ({end})");
                return deleteOk;
            }
            catch (SQLite.SQLiteException)
            {
                FSLogger.ErrorC($"[SQLite  Exception] Delete DB MenuItems: Index ({start}) - ({end})");
                throw;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC($"[Exception] Delete DB MenuItems: Index ({start}) - ({end})");
                FSLogger.Exception(ex);
            }

            return deleteOk;
        }

        /// <summary>
        /// Runs dbAction up to retryCnt times and returns true on the first success. After a
        /// SQLiteException it runs RetryDBException, then lets BusinessDBException.RetrySleep
        /// decide whether to go on. Any other exception is rethrown to the outer catch and returns
        /// false, and a BusinessDBException there may set the disable flag. A null action counts as
        /// success, and a retryCnt of 0 or less returns false without running it.
        /// </summary>
        public bool ExecuteDBWithRetry(Action dbAction, bool isReadOnly = false, int retryCnt = 5)
        {
            try
            {
                int i = 0;
                // Example: with retryCnt 5 and an action that fails twice and then succeeds, the
                // third pass logs "success at 3 time" and returns true.
                while (i < retryCnt)
                {
                    bool sleep = false;

                    try
                    {
                        dbAction?.Invoke();
                        FSLogger.InfoC($"ExecuteDBWithRetry success at {i + 1} time");
                        return true;
                    }
                    catch (SQLite.SQLiteException dbex)
                    {
                        // i is the zero-based attempt index, and RetryDBException may create a
                        // missing table before the next pass.
                        RetryDBException(in dbex, in i, in retryCnt);
                        sleep = true;
                    }
                    catch (Exception ex)
                    {
                        // Non-SQLite failures are not retried; the rethrow reaches the outer catch
                        // clauses below.
                        FSLogger.ErrorC($"[Exception][Retry({i + 1} / {retryCnt})] {ex.Message}");
                        throw;
                    }

                    // sleep is true here on every path that reaches it, because success returns
                    // and non-SQLite errors rethrow; RetrySleep's false result ends the loop
                    // early.
                    if (BusinessDBException.RetrySleep(in sleep, in i, in retryCnt))
                    {
                        // For write actions with caching enabled, the cache is cleared and
                        // reloaded from the DB before the next attempt, so it reflects the DB
                        // state after the failed write.
                        if (!isReadOnly && IsCacheEnable())
                        {
                            try
                            {
                                businessData.ClearAllCache();
                                using ControlDBHandler handler = new ControlDBHandler();
                                businessData.LoadAllCache(handler);
                                handler.UpdateTransactionStatus(ControlDBHandler.Result.RSLT_OK);
                            }
                            catch (SQLite.SQLiteException Sqex)
                            {
                                // An invalid-table error during the reload is ignored so the next
                                // attempt can still run; other SQLite errors leave the loop and
                                // are caught by the outer handler, which returns false.
                                if (BusinessDBException.IsInvalidTableException(Sqex.Result, Sqex.Message))
                                {
                                    FSLogger.InfoC("No table exception , just ignore");
                                }
                                else
                                {
                                    throw Sqex;
                                }
                            }
                        }
                    }
                    else
                    {
                        // RetrySleep declined another attempt, so the loop ends and false is
                        // returned.
                        break;
                    }

                    i++;
                }
                return false;
            }
            catch (BusinessDBException dbex)
            {
                // Lets the exception decide whether to set the sticky disable flag; the action's
                // result is still reported as false.
                HandleDBException(in dbex);
                return false;
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
                return false;
            }
        }
    }
}
