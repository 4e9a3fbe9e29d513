/*
 * Keeps the view tiles held by NewPageModel in step with CompCSFS entity trees, and adds logging
 * around each add, update and lookup it passes on. A parent's children are rebuilt either right
 * away or after the parent is queued. Queued parents are drained by a 1 ms NUI timer that calls
 * UpdateViewModelTick: sidebar parents are drained first and in full, then other parents one per
 * loop pass until a key event is pending or the time budget runs out. Each rebuild adds tiles for
 * new children, updates existing ones, then replaces the parent's tile map in child order.
 * GetEntityChildren must be set, or each rebuild produces an empty child list.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.NUI;

namespace Tizen.TV.Service.ViewPlugin.Data
{
    class PageModelManager : Singleton<PageModelManager>
    {

        /// <summary>
        /// Every tile and entity lookup, add, update and notify in this class goes through this
        /// shared page model.
        /// </summary>
        NewPageModel pageModel = NewPageModel.GetInstance();

        public IReadOnlyList<Tile> GetChildren(Tile tile)
        {
            return pageModel.GetChildren(tile);
        }

        public void RemoveItem(Entity parent, Entity entity,bool tryNotify)
        {
            FSLogger.InfoC("RemoveViewModel [" + entity?.ID + "]");
            pageModel.RemoveItem(parent, entity, tryNotify);
        }

        public Tile? AddItem(Entity parent, Entity entity,bool tryNotify)
        {
            FSLogger.InfoC("AddViewModel [" + parent?.ID + "] - [" + entity?.ID + "]");
            Tile? tile = pageModel.AddItem(parent, entity, tryNotify);
            if (tile == null)
                FSLogger.ErrorC("Tile is null. Fail to addViewModel");


            return tile;
        }

        public void UpdateItem(CompCSFS entity, bool tryNotify)
        {
            // A null entity counts as needing an update and is still passed on. Clearing
            // NeedToUpdate afterwards makes repeated calls skip until something sets the flag
            // again.
            if (entity?.NeedToUpdate ?? true)
            {
                FSLogger.InfoC("UpdateItem[" + entity?.UID + "][" + entity?.ID + "]");
                pageModel.UpdateItem(entity, tryNotify);
                if (entity != null)
                    entity.NeedToUpdate = false;
                return;
            }
            FSLogger.InfoC("Skip UpdateItem[" + entity?.UID + "][" + entity?.ID + "]");
        }

        public Entity? GetEntity(Tile tile)
        {
            return pageModel.GetEntity(tile);
        }

        public Tile? GetTile(Entity entity)
        {
            return pageModel.GetTile(entity);
        }

        public void TryNotifyDataChanged(Tile tile)
        {
            pageModel.TryNotifyDataChanged(tile);
        }

        public delegate List<CompCSFS> GetEntityChildList(CompCSFS parent);
        /// <summary>
        /// Left null, the rebuild falls back to an empty list, so the parent's tile map is cleared.
        /// </summary>
        public GetEntityChildList GetEntityChildren = null;

        /// <summary>
        /// Sidebar parents go here and are drained in full on each tick, before the key check. The
        /// Contains checks below keep each parent in a queue at most once.
        /// </summary>
        public Queue<CompCSFS> syncUpdateParentEntity = new Queue<CompCSFS>();
        public Queue<CompCSFS> asyncUpdateParentEntity = new Queue<CompCSFS>();

        /// <summary>
        /// Only the async queue is emptied, so queued sidebar parents are still processed.
        /// </summary>
        public void ClearUpdateParentEntity()
        {
            asyncUpdateParentEntity.Clear();
        }

        public void UpdateViewModelChildren(CompCSFS? parentEntity , bool isSidebar,  bool sync , bool forcedSync = false)
        {
            if (parentEntity == null)
            {
                FSLogger.ErrorC("ParentEntity is null");
                return;
            }


            // A sync request is handled at once only when nothing is queued, so it cannot overtake
            // earlier work. For example, with one async parent waiting, a sync parent is queued
            // and the timer started instead. forcedSync skips this check. The immediate path does
            // not notify.
            if ((sync && CheckUnLoaedViewModel() == false)  || forcedSync)
            {
                UpdateViewModelChildren(parentEntity, false);
                return;
            }

            if (isSidebar)
            {
                if (!syncUpdateParentEntity.Contains(parentEntity))
                {
                    syncUpdateParentEntity.Enqueue(parentEntity);
                }
            }
            else
            {
                if (!asyncUpdateParentEntity.Contains(parentEntity))
                {
                    asyncUpdateParentEntity.Enqueue(parentEntity);
                }
            }

            // A non-sync request only queues the parent and waits for a later
            // StartUpdateViewModel.
            if (sync == true)
                StartUpdateViewModel();

        }

        bool CheckUnLoaedViewModel()
        {
            if (syncUpdateParentEntity.Count == 0 && asyncUpdateParentEntity.Count == 0)
            {
                return false;
            }
            return true;

        }
        Timer? createVMTimer = null;
        

        public void StartUpdateViewModel()
        {
            if (!CheckUnLoaedViewModel())
                return;

            // The timer is created once. Its handler's return value decides whether NUI keeps
            // ticking.
            if (createVMTimer == null)
            {
                createVMTimer = new Timer(1);
                createVMTimer.Tick += (object source, Timer.TickEventArgs e) =>
                {
                    if (UpdateViewModelTick())
                        return true;
                    return false;
                };
            }

            // Stopping before starting restarts the interval even when the timer is already
            // running.
            createVMTimer.Stop();
            createVMTimer.Start();
        }

        /// <summary>
        /// Returns false once both queues are empty, which stops the timer. It returns true after a
        /// key or time break so the remaining work runs on the next tick.
        /// </summary>
        public bool UpdateViewModelTick()
        {
            long StartTime = FSLogger.CurrentTime();
            bool isKeyArriving = true;
            FSLogger.InfoC("UpdateViewModelTick Start");
            while (true)
            {
                if (!CheckUnLoaedViewModel())
                {
                    return false;
                }

                if (syncUpdateParentEntity.Count > 0)
                {
                    UpdateViewModelChildren(syncUpdateParentEntity.Dequeue(), true);
                    continue;
                }

                // Pending key events are checked only while the window has focus, so an unfocused
                // window drains the async queue until the time limit.
                if (CurrentState.WindowFocused)
                {
                    isKeyArriving = KeyChecker.GetInstance().CheckNotArrivedKeyEvent();
                    if (isKeyArriving == true)
                    {
                        FSLogger.InfoC("Break UpdateViewModelTick. CheckNotArrivedKeyEvent");
                        break;
                    }
                }

                if (asyncUpdateParentEntity.Count > 0)
                    UpdateViewModelChildren(asyncUpdateParentEntity.Dequeue(), true);

                // The log message treats 100000 units of CurrentTime as 100 ms.
                if (FSLogger.CurrentTime() - StartTime > 100000L)
                {
                    FSLogger.InfoC("Break UpdateViewModelTick. 100ms over");
                    break;
                }
            }

            return true;
        }


        /// <summary>
        /// Queued work calls this with tryNotify true and immediate work with false. Children are
        /// always added and updated without their own notification, so there is at most one notify
        /// per parent.
        /// </summary>
        private void UpdateViewModelChildren(CompCSFS parentEntity , bool tryNotify)
        {
            FSLogger.InfoC("parent[" + parentEntity?.ID + "]");
            Tile? parentTile =  GetTile(parentEntity);
            if (parentTile != null)
            {
                FSLogger.InfoC("start - parentID[" + parentTile?.ID + "]");
                List<Tile> tempCVM = new List<Tile>();
                List<CompCSFS> tempChilds = GetEntityChildren?.Invoke(parentEntity) ?? new List<CompCSFS>();
                for (int i = 0; i < tempChilds.Count; i++)
                {
                    FSLogger.InfoC("[" + i + "]child - [" + tempChilds[i]?.ID + "]");
                    Tile? temp = GetTile(tempChilds[i]);
                    // A child whose add fails is left out of the new tile list.
                    if (temp == null)
                    {
                        Tile? tile = AddItem(parentEntity, tempChilds[i] ,false);
                        if (tile != null)
                            tempCVM.Add(tile);
                    }
                    else
                    {
                        UpdateItem(tempChilds[i],false);
                        tempCVM.Add(temp);
                    }
                }
                // The parent's children become exactly tempCVM, in the order returned by
                // GetEntityChildren.
                pageModel.UpdateTileMap(parentTile, tempCVM);
                if(tryNotify)
                    TryNotifyDataChanged(parentTile);
                FSLogger.InfoC("END - parentID[" + parentTile?.ID + "]");
            }
        }

        /// <summary>
        /// Unlike a rebuild, this only reorders existing tiles. Children without a tile are
        /// dropped, nothing is created or updated, and nothing is notified.
        /// </summary>
        public void UpdateTileMap(CompCSFS parentEntity , List<CompCSFS> childList)
        {
            if (childList == null)
            {
                FSLogger.ErrorC("ChildList is null [" + parentEntity?.ID + "]");
                return;
            }
            Tile? parentTile = GetTile(parentEntity);
            
            if (parentTile != null)
            {
                List<Tile> tempCVM = new List<Tile>();
                for (int i = 0; i < childList.Count; i++)
                {
                    Tile? temp = GetTile(childList[i]);
                    if (temp != null)
                    {
                        tempCVM.Add(temp);
                    }
                }
                pageModel.UpdateTileMap(parentTile, tempCVM);
            }
        }
    }
}
