/*
 * Keeps an in-memory tree of ImplEntity nodes that wrap BPI Entity objects, and turns each edit
 * (add, insert, update, remove, move, clear, sync, transaction markers) into a change request to
 * the DBNotifier singleton, plus a line in the ViewDBLogger for most edits. Callers hold nodes as
 * plain objects, and each method casts them back with "as ImplEntity", so an object of the wrong
 * type behaves like null. Siblings are matched by Entity.ID, and CheckDuplicateEntity stops
 * AddItem and InsertItem from adding a second child with an ID already present. Most public
 * methods catch their own exceptions, log them through FSLogger and return null or false;
 * AddRootEntity and AddChildEntity rethrow, so AddItem's handler does the logging. RequestMove and
 * SendWithUID send a node's UID over IPCProxy in a Bundle.
 */
using System;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;


namespace Tizen.Tv.App.CoBA.ViewDB
{
    /// <summary>
    /// Singleton holding the node tree and the edit operations on it; nodes are handed out as
    /// object and must come back as ImplEntity.
    /// </summary>
    internal class ImplViewDB : Singleton<ImplViewDB>
    {
        /// <summary>
        /// Root node created by AddRootEntity; each call replaces it with a fresh node and drops
        /// the reference to the previous root.
        /// </summary>
        private ImplEntity rootImplEntity = null;
        /// <summary>
        /// Initializes the notifier and entity cache before any edit can run.
        /// </summary>
        public ImplViewDB()
        {
            Singleton<DBNotifier>.GetInstance().Init();
            Singleton<EntityCache>.GetInstance().Init();

            // The result is discarded; the call only makes sure the logger instance exists before
            // the first Put.
            Singleton<ViewDBLogger>.GetInstance();
        }

        /// <summary>
        /// Returns true when the entity can go under the parent without repeating an ID among its
        /// direct children. A null parent or an empty child list has nothing to clash with. A match
        /// is thrown inside the try so that the catch logs it with the parent's context; any
        /// exception, including that one, yields false.
        /// </summary>
        private bool CheckDuplicateEntity(ImplEntity parentImplEntity, Tizen.TV.Service.CoBA.BPI.Entity entity)
        {
            try
            {
                if (parentImplEntity == null) 
                {
                    FSLogger.InfoC("ParentEntity is null: New EntityID(%s1)", s1: entity.ID);
                    return true; }

                if (parentImplEntity.Children == null || parentImplEntity.Children.Count == 0)
                {
                    FSLogger.InfoC("No Child : EntityID(%s1) <=> Parent(UID[%d1], ID[%s2])", s1: entity?.ID, d1: parentImplEntity.UID, s2: parentImplEntity.entity?.ID);
                    return true;
                }


                // Compares IDs with null-propagation, so a child with a null entity matches only a
                // new entity whose ID is also null. Example: children with IDs "a" and "b", adding
                // "b" gives index 1, which throws and makes the method return false.
                int index = parentImplEntity.Children.FindIndex(o => o.entity?.ID == entity?.ID);
                if (index >= 0)
                {
                    FSLogger.ErrorC("[Exception] Found Same Entity Index(%d1) => Same EntityID(%s1), EntityUID(%d2)", d1: index, s1: parentImplEntity.Children[index].entity?.ID, d2: parentImplEntity.Children[index].UID);
                    throw new Exception("Found Same Entity: Failed to add or insert entity");
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[CheckDuplicateEntity Exception] Parent(UID[%d1], ID[%s1], ChildCount[%d2]), New EntityID(%s2)",
                    d1: (parentImplEntity != null) ? parentImplEntity.UID : -1, s1: (parentImplEntity != null) ? parentImplEntity.entity?.ID : null, d2: parentImplEntity?.Children?.Count ?? -1, s2: entity?.ID);
                FSLogger.Exception(e);
                return false;
            }

            return true;
        }
		
        /// <summary>
        /// Creates a new root when parent is null, otherwise appends the entity as the last child
        /// of parent. Returns the new node, or null for a null entity, a duplicate ID or any
        /// failure below.
        /// </summary>
        public object AddItem(object parent, Tizen.TV.Service.CoBA.BPI.Entity entity)
        {
            try
            {
                if (entity == null)
                {
                    throw new Exception("Failed to AddItem: Entity is null");
                }

                // Runs before the null-parent test; for a null parent the check returns true, so
                // creating a root is never blocked by it.
                if (CheckDuplicateEntity(parent as ImplEntity, entity) == false) return null;

                if (parent == null)
                {
                    FSLogger.InfoC("[AddRootEntity START] No Parent: EntityID(%s1)", s1: entity?.ID);
                    return AddRootEntity(entity);
                }

                return AddChildEntity(parent, entity);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[AddItem Exception] EntityID(%s1), Parent(UID[%d1], ChildCount[%d2])", s1: entity?.ID, d1: (parent as ImplEntity)?.UID ?? -1, d2: (parent as ImplEntity)?.Children?.Count ?? -1 );
                FSLogger.Exception(e);

                return null;
            }
        } 

        /// <summary>
        /// Builds a depth-1 node with no parent, stores it as the root and requests an ADD_ITEM
        /// notification with a null parent. Errors are rethrown to the caller.
        /// </summary>
        public object AddRootEntity(Tizen.TV.Service.CoBA.BPI.Entity entity)
        {
            try
            {
                rootImplEntity = new ImplEntity();
                rootImplEntity.Parent = null;
                rootImplEntity.Children = new List<ImplEntity>();
                rootImplEntity.entity = entity;
                // New nodes start with UID -1; this class assigns no other value, and RequestMove
                // and SendWithUID send whatever UID the node holds at call time.
                rootImplEntity.UID = -1;
                rootImplEntity.Depth = 1;
                Singleton<DBNotifier>.GetInstance().RequestDBChangeNotify(DBBPIType.ADD_ITEM, null, rootImplEntity);

                ViewDBLogger logger = Singleton<ViewDBLogger>.GetInstance(); logger.Put(string.Format("[{0}] {1} (Root)", DBBPIType.ADD_ITEM, rootImplEntity?.entity?.ID));

                FSLogger.InfoC("[AddRootEntity END] New Root Entity is added: Root EntityID(%s1)", s1: entity.ID);

                return rootImplEntity;
            }
			catch (Exception e) { throw e; }
        }

        /// <summary>
        /// Appends a new node at the end of the parent's children with depth one greater than the
        /// parent's: under the depth-1 root a child gets 2 and its child 3. Expects parent to be an
        /// ImplEntity; otherwise the dereference below throws, and when reached through AddItem the
        /// error is logged and null returned.
        /// </summary>
        public object AddChildEntity(object parent, Tizen.TV.Service.CoBA.BPI.Entity entity)
        {
            try
            {
                ImplEntity parentImplEntity = parent as ImplEntity;

                ImplEntity childImplEntity = new ImplEntity();
                childImplEntity.Parent = parentImplEntity;
                childImplEntity.Children = new List<ImplEntity>();
                childImplEntity.entity = entity;
                childImplEntity.UID = -1;
                childImplEntity.Depth = parentImplEntity.Depth + 1;

                // The child is linked into the parent's list before the ADD_ITEM request, so the
                // notifier receives a parent that already contains it.
                parentImplEntity.Children.Add(childImplEntity);
                Singleton<DBNotifier>.GetInstance().RequestDBChangeNotify(DBBPIType.ADD_ITEM, parentImplEntity, childImplEntity);

                ViewDBLogger logger = Singleton<ViewDBLogger>.GetInstance(); logger.Put(string.Format("[{0}] {1} (P:{2})", DBBPIType.ADD_ITEM, childImplEntity?.entity?.ID, parentImplEntity?.entity?.ID));


                FSLogger.InfoC("ID(%s1) => UID[%d1], ID[%s2], ChildCount[%d2]", s1: entity.ID, d1: parentImplEntity.UID, s2: parentImplEntity.entity?.ID, d2: parentImplEntity.Children.Count);

                return childImplEntity;
            }
			catch (Exception e) { throw e; }
        }

        /// <summary>
        /// Places a new node directly after previous among the parent's children, or at the front
        /// when previous is null or not an ImplEntity. Unlike AddItem it requires a parent. Returns
        /// the new node, or null after logging on any failure.
        /// </summary>
        public object InsertItem(object parent, object previous, Tizen.TV.Service.CoBA.BPI.Entity entity)
        {
            try
            {
                if (entity == null)
                {
                    throw new Exception("Failed to InsertItem: Entity is null");
                }

                ImplEntity parentImplEntity = parent as ImplEntity;
                if (parentImplEntity == null)
                {
                    throw new Exception("Failed to InsertItem: ParentEntity is null");
                }

                FSLogger.InfoC("[InsertItem START] EntityID(%s1) => Parent(UID[%d1], ID[%s2], ChildCount[%d2]) / Previous(UID[%d3], ID[%s3])", s1: entity.ID, d1: parentImplEntity.UID, s2: parentImplEntity.entity?.ID, d2: parentImplEntity.Children?.Count ?? -1, d3: (previous as ImplEntity)?.UID ?? -1, s3: (previous as ImplEntity)?.entity?.ID);

                // Duplicate check runs after the parent is known to be non-null, so here it only
                // fails on a real ID clash or an exception.
                if (CheckDuplicateEntity(parentImplEntity, entity) == false) return null;

                // Default position 0 puts the node first. Example: children [a, b, c] with
                // previous b: FindIndex gives 1, incremented to 2, and the list becomes [a, b,
                // new, c].
                int prev_pos = 0;
                if (previous is ImplEntity)
                {
                    // The previous node is located by entity ID, not by reference.
                    prev_pos = parentImplEntity.Children.FindIndex(o => o.entity?.ID == (previous as ImplEntity).entity?.ID);
                    // Throws before any node is built, so a missing previous leaves the tree
                    // unchanged.
                    if (prev_pos == -1)
                    {
                        throw new Exception("Not found previous entity index: Failed to insert entity");
                    }

                    prev_pos++;
                }

                // Make ImplEntity by Entity to insert
                ImplEntity insertImplEntity = new ImplEntity();
                // Same shape as a node from AddChildEntity: UID -1, empty child list, depth one
                // below the parent.
                insertImplEntity.Parent = parentImplEntity;
                insertImplEntity.Children = new List<ImplEntity>();
                insertImplEntity.entity = entity;
                insertImplEntity.UID = -1;
                insertImplEntity.Depth = parentImplEntity.Depth + 1; 


                // Insert after previous(it can be null)
                parentImplEntity.Children.Insert(prev_pos, insertImplEntity);
                FSLogger.DebugC("InsertPos(%d1), ChildCount(%d2)", prev_pos, parentImplEntity.Children?.Count ?? -1);


                // Sent as INSERT_ITEM rather than ADD_ITEM, carrying the parent and the new node.
                Singleton<DBNotifier>.GetInstance().RequestDBChangeNotify(DBBPIType.INSERT_ITEM, parentImplEntity, insertImplEntity);
                ViewDBLogger logger = Singleton<ViewDBLogger>.GetInstance(); logger.Put(string.Format("[{0}] {1} (P:{2})", DBBPIType.INSERT_ITEM, insertImplEntity?.entity?.ID, parentImplEntity?.entity?.ID));


                FSLogger.InfoC("[InsertItem END] New Entity(UID[%d1], ID[%s1]) is inserted of Parent(UID[%d2], ID[%s2]), Previous(UID[%d3], ID[%s3])", d1: insertImplEntity.UID, s1: entity.ID, d2: parentImplEntity.UID, s2: parentImplEntity.entity?.ID, d3: (previous as ImplEntity)?.UID ?? -1, s3: (previous as ImplEntity)?.entity?.ID);

                return insertImplEntity;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[InsertItem Exception] New EntityID(%s1), Parent(UID[%d1], ID[%s2], ChildCount[%d2]), Previous(UID[%d3], ID[%s3])", s1: entity?.ID, d1: (parent as ImplEntity)?.UID ?? -1, s2: (parent as ImplEntity)?.entity?.ID, d2: (parent as ImplEntity)?.Children?.Count ?? -1, d3: (previous as ImplEntity)?.UID ?? -1, s3: (previous as ImplEntity)?.entity?.ID);
                FSLogger.Exception(e);

                return null;
            }
        }

        /// <summary>
        /// Does not store the passed entity in the node; it checks that the IDs agree and requests
        /// UPDATE_ITEM for the existing node. Returns false when the entity or node is null or the
        /// IDs differ.
        /// </summary>
        public bool UpdateItem(object curr, Tizen.TV.Service.CoBA.BPI.Entity entity)
        {
            try
            {
                if (entity == null)
                {
                    throw new Exception("Failed to UpdateItem: Entity is null");
                }

                ImplEntity currentImplEntity = curr as ImplEntity;
                if (currentImplEntity == null)
                {
                    throw new Exception("Failed to UpdateItem: UpdateEntity is null");
                }

                // A node whose entity is null throws here too, which the catch turns into false.
                if (currentImplEntity.entity.ID != entity.ID)
                {
                    throw new Exception("EntityID is different: ImplEntity != ComponentEntity");
                }

                ImplEntity parent = currentImplEntity.Parent;

                // Check if Entity is different
                if (currentImplEntity.entity.Equals(entity) == false)
                {
                    // Only logged: an entity with the same ID that does not compare equal still
                    // goes on to the notification.
                    FSLogger.Exception(new Exception("UpdateItem: Object Error, Entity is different"));
                }

                // Parent is null for the root, and the request is made with that null parent.
                Singleton<DBNotifier>.GetInstance().RequestDBChangeNotify(DBBPIType.UPDATE_ITEM, parent, currentImplEntity);
                FSLogger.InfoC("Entity(UID[%d1], ID[%s1]), Parent(UID[%d2], ID[%s2], ChildCount[%d3])", d1: currentImplEntity.UID, s1: currentImplEntity.entity?.ID, d2: parent?.UID ?? -1, s2: parent?.entity?.ID, d3: parent?.Children?.Count ?? -1);

                return true;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[UpdateItem Exception] EntityID(%s1) => Entity(UID[%d1], ID[%s2]) / Parent(UID[%d2], ID[%s3], ChildCount[%d3])", s1: entity?.ID, d1: (curr as ImplEntity)?.UID ?? -1, s2: (curr as ImplEntity)?.entity?.ID, d2: (curr as ImplEntity)?.Parent?.UID ?? -1, s3: (curr as ImplEntity)?.Parent?.entity?.ID, d3: (curr as ImplEntity)?.Parent?.Children?.Count ?? -1);
                FSLogger.Exception(e);

                return false;
            }
        }

        /// <summary>
        /// Unlinks the node from its parent, clears the Parent link of each direct child, then
        /// requests REMOVE_ITEM. The detached children stay in the removed node's own Children
        /// list. Returns false only when curr is not an ImplEntity or something throws.
        /// </summary>
        public bool RemoveItem(object curr)
        {
            try
            {
                ImplEntity removeImplEntity = curr as ImplEntity;
                if (removeImplEntity == null)
                {
                    throw new Exception("Failed to RemoveItem: RemoveEntity is null");
                }

                ImplEntity parent = removeImplEntity.Parent;
                FSLogger.InfoC("[RemoveItem START] Remove Entity(UID[%d1], ID[%s1]), Parent(UID[%d2], ID[%s2], ChildCount[%d3])", d1: removeImplEntity.UID, s1: removeImplEntity.entity?.ID, d2: parent?.UID ?? -1, s2: parent?.entity?.ID, d3: parent?.Children?.Count ?? -1);

                // remove entity from list of parent
                if (parent != null)
                {
                    // An empty child list or a missing index is logged but not fatal; the method
                    // still detaches children and notifies.
                    if (parent.Children == null || parent.Children.Count == 0)
                    {
                        FSLogger.Exception(new Exception("RemoveItem: There are no child impl entity"));
                    }
                    else
                    {
                        // Find index of child by child.entity.ID
                        int index = parent.Children.FindIndex(o => o.entity?.ID == removeImplEntity.entity?.ID);
                        if (index == -1)
                        {
                            FSLogger.Exception(new Exception("RemoveItem: Not found remove entity index"));
                        }
                        else
                        {
                            // The ID search only confirms presence; the actual removal goes
                            // through List.Remove, which compares by reference.
                            parent.Children.Remove(removeImplEntity);
                        }
                    }
                }

                // Only direct children lose their Parent link; deeper nodes and all Depth values
                // stay as they were.
                List<ImplEntity> children = removeImplEntity?.Children;
                foreach (var item in children)
                {
                    item.Parent = null;
                }

                // Uses the parent captured before unlinking, so the notification still names the
                // former parent.
                Singleton<DBNotifier>.GetInstance().RequestDBChangeNotify(DBBPIType.REMOVE_ITEM, parent, removeImplEntity);

                ViewDBLogger logger = Singleton<ViewDBLogger>.GetInstance(); logger.Put(string.Format("[{0}] {1} (P:{2})", DBBPIType.REMOVE_ITEM, removeImplEntity?.entity?.ID, parent?.entity?.ID));


                FSLogger.InfoC("[RemoveItem END] Entity(UID[%d1], ID[%s1]) is removed: Parent(UID[%d2], ID[%s2], ChildCount[%d3])", d1: removeImplEntity.UID, s1: removeImplEntity.entity?.ID, d2: parent?.UID ?? -1, s2: parent?.entity?.ID, d3: parent?.Children?.Count ?? -1);

                return true;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[RemoveItem Exception] Remove Entity(UID[%d1], ID[%s1]), Parent(UID[%d2], ID[%s2], ChildCount[%d3])", d1: (curr as ImplEntity)?.UID ?? -1, s1: (curr as ImplEntity)?.entity?.ID, d2: (curr as ImplEntity)?.Parent?.UID ?? -1, s2: (curr as ImplEntity)?.Parent?.entity?.ID, d3: (curr as ImplEntity)?.Parent?.Children?.Count ?? -1);
                FSLogger.Exception(e);

                return false;
            }
        }

        /// <summary>
        /// Reorders a node within the same parent, placing it after previous or at the front when
        /// previous is null. Returns false after logging when either node is null, the parent has
        /// no children or a node cannot be found.
        /// </summary>
        public bool MoveItem(object parent, object previous, object curr)
        {
            try
            {
                ImplEntity currentImplEntity = curr as ImplEntity;

                ImplEntity parentImplEntity = parent as ImplEntity;
                ImplEntity previousImplEntity = previous as ImplEntity;

                if (parentImplEntity == null || currentImplEntity == null)
                {
                    throw new Exception("Failed to MoveItem: Move Entity, Parent Entity are null");
                }

                if (parentImplEntity.Children == null || parentImplEntity.Children.Count == 0)
                {
                    throw new Exception("Failed to MoveItem: No Child Entities of Current Parent");
                }

                FSLogger.InfoC("[MoveItem START] Parent(UID[%d1], ID[%s1], ChildCount[%d2]), Previsou(UID[%d3], ID[%s2]), Current(UID[%d4], ID[%s3])", d1: parentImplEntity.UID, s1: parentImplEntity.entity.ID, d2: parentImplEntity.Children.Count, d3: previousImplEntity?.UID ?? -1, s2: previousImplEntity?.entity?.ID, d4: currentImplEntity.UID, s3: currentImplEntity.entity.ID);

                //Find My Index in parent
                int current_pos = parentImplEntity.Children.FindIndex(o => o.entity.ID == currentImplEntity.entity.ID);
                if (current_pos == -1)
                {
                    throw new Exception("Failed to MoveItem: Not found move entity index");
                }

                // The node stored in the list, not the passed object, is what gets reinserted.
                var currentChildEntity = parentImplEntity.Children[current_pos];
                // Removing first means the previous index is computed on the shortened list.
                // Example: [a, b, c, d], moving a after c: removal gives [b, c, d], c is at 1,
                // incremented to 2, result [b, c, a, d].
                parentImplEntity.Children.RemoveAt(current_pos);

                int prev_pos = 0;
                if (previousImplEntity != null)
                {
                    prev_pos = parentImplEntity.Children.FindIndex(o => o.entity.ID == previousImplEntity.entity.ID);
                    // Previous is not found, which also happens when previous is the moved node
                    // itself; the node is put back at its old index before throwing, so the order
                    // is unchanged.
                    if (prev_pos == -1)
                    {
                        parentImplEntity.Children.Insert(current_pos, currentChildEntity);

                        FSLogger.ErrorC("[Exception] Not found previous entity index: Current(UID[%d1], ID[%s1], Index[%d2]), Previous(UID[%d3], ID[%s2])", d1: currentImplEntity.UID, s1: currentImplEntity.entity.ID, d2: current_pos, d3: previousImplEntity.UID, s2: previousImplEntity.entity.ID);
                        throw new Exception("Failed to MoveItem: Not found previous entity index");
                    }

                    prev_pos++;
                }

                parentImplEntity.Children.Insert(prev_pos, currentChildEntity);
                FSLogger.InfoC("ChildCount(%d1), prev index(%d2), curr index(%d3)", parentImplEntity.Children.Count, prev_pos, current_pos);

                // Requested only after the list is in its final order.
                Singleton<DBNotifier>.GetInstance().RequestDBChangeNotify(DBBPIType.MOVE_ITEM, parentImplEntity, currentImplEntity);

                FSLogger.InfoC("[MoveItem END] Entity(UID[%d1], ID[%s1]) is moved after Previous(UID[%d2], ID[%s2]): Parent(UID[%d3], ID[%s3], ChildCount[%d4])", d1: currentImplEntity.UID, s1: currentImplEntity.entity.ID, d2: previousImplEntity?.UID ?? -1, s2: previousImplEntity?.entity?.ID, d3: parentImplEntity.UID, s3: parentImplEntity.entity.ID, d4: parentImplEntity.Children.Count);

                return true;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[MoveItem Exception] Parent(UID[%d1], ID[%s1], ChildCount[%d2]), Previous(UID[%d3], ID[%s2]), Current(UID[%d4], ID[%s3])", d1: (parent as ImplEntity)?.UID ?? -1, s1: (parent as ImplEntity)?.entity?.ID, d2: (parent as ImplEntity)?.Children?.Count ?? -1, d3: (previous as ImplEntity)?.UID ?? -1, s2: (previous as ImplEntity)?.entity?.ID, d4: (curr as ImplEntity)?.UID ?? -1, s3: (curr as ImplEntity)?.entity?.ID);
                FSLogger.Exception(e);

                return false;
            }
        }


        /// <summary>
        /// Flushes pending DBNotifier events, then sends the node's UID and the timeout flag as a
        /// RequestMove command. Returns false only for a null or non-ImplEntity obj; a failing send
        /// is logged and still returns true.
        /// </summary>
        public bool RequestMove(object obj, bool timeout)
		{
            // The "as" test alone covers null as well as other types.
            if (obj == null || (obj as ImplEntity) == null)
            {
                FSLogger.Exception(new Exception("RequestMove: Failed to RequestMove, obj is null"));
                return false;
            }

            Singleton<DBNotifier>.GetInstance().FlushNotifyEvent();

            int uid = (obj as ImplEntity).UID;
            Tizen.Applications.Bundle b = new Tizen.Applications.Bundle();

            try
            {
                // Bundle values are strings; bool.ToString gives "True" or "False".
                b.AddItem("UID", uid.ToString());
                b.AddItem("TIMEOUT", timeout.ToString());
                Singleton<IPCProxy>.GetInstance().Send("RequestMove", b);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            finally
            {
                // Disposes the bundle on both the success and the failure path.
                b?.Dispose();
            }

            return true;
        }

        /// <summary>
        /// Sends an arbitrary command whose bundle carries only the node's UID. Unlike RequestMove
        /// it does not flush notifications first and returns false when the send throws.
        /// </summary>
        public bool SendWithUID(string command, object obj)
		{
            if (obj == null || (obj as ImplEntity) == null)
            {
                FSLogger.ErrorC("[SendWithUID Exception] Failed %s1: obj is null", s1: command);
                return false;
            }

            var impl = obj as ImplEntity;
            int uid = impl.UID;

            // Named arguments, so the order in the call need not follow the format string.
            FSLogger.DebugC("command : %s1, UID : %d1", d1: uid, s1: command);

            Tizen.Applications.Bundle b = new Tizen.Applications.Bundle();
            try
            {
                b.AddItem("UID", uid.ToString());
                Singleton<IPCProxy>.GetInstance().Send(command, b);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }
            finally
            {
                b?.Dispose();
            }


            return true;
        }

        /// <summary>
        /// With no children, requests CLEAR_CHILD directly; otherwise removes each child through
        /// RemoveItem, which requests one REMOVE_ITEM per child and no CLEAR_CHILD. The log line is
        /// written in both cases; errors are logged, not thrown.
        /// </summary>
        public void ClearChild(object curr)
        {
            try
            {
                ImplEntity currentImplEntity = curr as ImplEntity;
                if (currentImplEntity == null)
                {
                    throw new Exception("Failed to ClearChild: currentImplEntity is null");
                }

                var parent = currentImplEntity.Parent;
                FSLogger.InfoC("[ClearChild START] To Be Cleared Entity(UID[%d1], ID[%s1], ChildCount[%d2]), Parent(UID[%d3], ID[%s2] ", d1: currentImplEntity.UID, s1: currentImplEntity.entity?.ID, d2: currentImplEntity.Children?.Count ?? -1, d3: parent?.UID ?? -1, s2: parent?.entity?.ID);


                // Delete all children from ViewItemCache
                if (currentImplEntity.Children == null || currentImplEntity.Children.Count == 0)
                {
                    Singleton<DBNotifier>.GetInstance().RequestDBChangeNotify(DBBPIType.CLEAR_CHILD, parent, currentImplEntity);
                }
                else
                {
                    // Iterates over a snapshot because RemoveItem removes from this same list;
                    // enumerating the live list while it changes would throw
                    // InvalidOperationException.
                    foreach (var child in currentImplEntity.Children.ToArray()) { RemoveItem(child); }
                }

                ViewDBLogger logger = Singleton<ViewDBLogger>.GetInstance(); logger.Put(string.Format("[{0}] {1}", DBBPIType.CLEAR_CHILD, currentImplEntity?.entity?.ID));

                FSLogger.InfoC("[ClearChild END] Cleared Entity(UID[%d1], ID[%s1], ChildCount[%d2]), Parent(UID[%d3], ID[%s2] ", d1: currentImplEntity.UID, s1: currentImplEntity.entity?.ID, d2: currentImplEntity.Children?.Count ?? -1, d3: parent?.UID ?? -1, s2: parent?.entity?.ID);
            }
            catch(Exception e)
            {
                FSLogger.ErrorC("[ClearChild Exception] ClearChild Entity(UID[%d1], ID[%s1]), Parent(UID[%d2], ID[%s2], ChildCount[%d3])", d1: (curr as ImplEntity)?.UID ?? -1, s1: (curr as ImplEntity)?.entity?.ID, d2: (curr as ImplEntity)?.Parent?.UID ?? -1, s2: (curr as ImplEntity)?.Parent?.entity?.ID, d3: (curr as ImplEntity)?.Parent?.Children?.Count ?? -1);
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Requests LIST_SYNC_ITEM for the node with a null parent and logs it; the tree itself is
        /// not changed.
        /// </summary>
        public void SyncChildList(object curr)
        {
            try
            {
                ImplEntity currentImplEntity = curr as ImplEntity;
                if (currentImplEntity == null)
                {
                    FSLogger.ErrorC("Failed to SyncChildList: currentImplEntity is null");
                    return;
                }

                // The parent slot is null here even when the node has a parent.
                Singleton<DBNotifier>.GetInstance().RequestDBChangeNotify(DBBPIType.LIST_SYNC_ITEM, null, currentImplEntity);

                ViewDBLogger logger = Singleton<ViewDBLogger>.GetInstance(); logger.Put(string.Format("[{0}] {1}", DBBPIType.LIST_SYNC_ITEM, currentImplEntity.entity?.ID));

                FSLogger.InfoC("%d1, %s1", d1: currentImplEntity.UID, s1: currentImplEntity.entity?.ID);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[SyncChildList Exception] SyncChildList Entity(UID[%d1], ID[%s1]), Parent(UID[%d2], ID[%s2], ChildCount[%d3])", d1: (curr as ImplEntity)?.UID ?? -1, s1: (curr as ImplEntity)?.entity?.ID, d2: (curr as ImplEntity)?.Parent?.UID ?? -1, s2: (curr as ImplEntity)?.Parent?.entity?.ID, d3: (curr as ImplEntity)?.Parent?.Children?.Count ?? -1);
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Requests a TXN_BEGIN marker with no nodes; pairs with TransactionEnd, and nothing here
        /// checks pairing or nesting or catches errors.
        /// </summary>
        public void TransactionBegin()
        {
            FSLogger.InfoC("[TransactionBegin START]");
            Singleton<DBNotifier>.GetInstance().RequestDBChangeNotify(DBBPIType.TXN_BEGIN, null, null);
            Singleton<ViewDBLogger>.GetInstance().Put(string.Format("[{0}]", DBBPIType.TXN_BEGIN));
            FSLogger.InfoC("[TransactionBegin END]");
        }

        /// <summary>
        /// Requests the TXN_END marker that closes a TransactionBegin; like it, no nodes are passed
        /// and exceptions are not caught.
        /// </summary>
        public void TransactionEnd()
        {
            FSLogger.InfoC("[TransactionEnd START]");
            Singleton<DBNotifier>.GetInstance().RequestDBChangeNotify(DBBPIType.TXN_END, null, null);
            Singleton<ViewDBLogger>.GetInstance().Put(string.Format("[{0}]", DBBPIType.TXN_END));
            FSLogger.InfoC("[TransactionEnd END]");
        }


    } // class ImplViewDB
}
