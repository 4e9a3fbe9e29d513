/*
 * Keeps a tree of CompCSFS entities built from PresentationDataBase records and schedules
 * view-model creation for them through PageModelManager. CreateAllEntity, UpdateEntityChildren and
 * CreateEntity build and reconcile two maps: parent to ordered children, and DB path to UID to
 * entity. CreateChildrenViewModel then either adds every descendant's view model at once, or walks
 * the tree and adds some children immediately while queuing the rest as HIGH, MID or LOW. Two NUI
 * timers drain those queues: loadingVMTimer delays the start until a focus change or a timeout,
 * and createVMTimer runs CreateViewModel in time-limited slices. The queues, the two timers and
 * the pageLoadingCompleted and defaultViewFocusGained flags are shared by all of these paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Tizen.TV.Service.CNMedia;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BusinessData;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.ViewPlugin.Data
{
	public class EntityManager : Singleton<EntityManager>
	{
		#region Variables
		/// <summary>
		/// At depth 3, children with an index below this get MID priority and later ones get LOW.
		/// For example, index 5 is MID and index 6 is LOW.
		/// </summary>
		private static readonly int SYNC_TILE_RANGE = 6;
		/// <summary>
		/// Used at depth 1 in place of DataDef.DEFAULT_SYNC_RANGE when the parent's UI JSON gives
		/// no sync_range. It is also the starting value of categorySyncRange.
		/// </summary>
		private static readonly int DEFAULT_SYNC_ROW_RANGE = 4;
		/// <summary>
		/// The AOT counterpart of SYNC_TILE_RANGE, used for priority at depth 4 of an AOT walk.
		/// </summary>
		private static readonly int SYNC_TILE_RANGE_AOT = 6;
		/// <summary>
		/// One queued request to add CurrentEntity's view model under ParentEntity. AddViewModelDic
		/// always builds it with TryNotify false, and the consumers pass false to AddViewModel
		/// whatever the field holds.
		/// </summary>
		public class AddValue
		{
			public bool TryNotify { get; set; } = false;
			public CompCSFS ParentEntity { get; set; }
			public CompCSFS CurrentEntity { get; set; }

			public AddValue(CompCSFS parent, CompCSFS curr, bool tryNotify)
			{
				ParentEntity = parent;
				CurrentEntity = curr;
				TryNotify = tryNotify;
			}
		}
		/// <summary>
		/// Set by AddEntity when a component with DataDef.ROOT_ID is added without a parent.
		/// </summary>
		public CompCSFS RootEntity { get; set; } = null;
		/// <summary>
		/// Maps each DB path to its UID-to-entity map. A path must first be registered by
		/// CreateEntityMap, and adding an entity under a new UID drops that entity's earlier UID in
		/// the same path.
		/// </summary>
		private Dictionary<string, Dictionary<int, CompCSFS>> uidEntityMap = new Dictionary<string, Dictionary<int, CompCSFS>>();
		/// <summary>
		/// Maps a parent to its children in order. The index in this list decides sync range and
		/// priority when view models are scheduled.
		/// </summary>
		private Dictionary<CompCSFS, List<CompCSFS>> entityChildrenMap = new Dictionary<CompCSFS, List<CompCSFS>>();
		private Dictionary<string, CompCSFS> categoryEntityDic = new Dictionary<string, CompCSFS>();

		/// <summary>
		/// Holds entities whose view model was added immediately during the current pass.
		/// UpdateEntityChildren passes the parent's membership here to the page model as AddVM. The
		/// list is cleared when a pass starts and when the queues drain.
		/// </summary>
		private List<CompCSFS> syncAddEntityList = new List<CompCSFS>();

		/// <summary>
		/// Raw records keyed by UID, read by CreateAllEntity. Adding a UID that is already present,
		/// without ClearPresentationDataBase in between, throws ArgumentException.
		/// </summary>
		private Dictionary<int, PresentationDataBase> presentationDataBaseDic = new Dictionary<int, PresentationDataBase>();
		/// <summary>
		/// Set to true once queued loading has started, or by the all-at-once path. After that,
		/// focus changes no longer affect loading.
		/// </summary>
		private bool pageLoadingCompleted = false;
		/// <summary>
		/// False until the first focus change after a CN media page pass. The first change only
		/// restarts the delay timer; a later change starts loading at once.
		/// </summary>
		private bool defaultViewFocusGained = false;

		/// <summary>
		/// One FIFO queue per priority, each created on first use. CreateViewModel drains HIGH,
		/// then MID, then LOW.
		/// </summary>
		private Dictionary<VMPrioirty, Queue<AddValue>> addViewModelDic = new Dictionary<VMPrioirty, Queue<AddValue>>();

		/// <summary>
		/// Parents whose children's view models have been requested. UpdateEntityChildren matches
		/// these by DB path, and RequestCreateViewModelSync uses the list so it builds each parent
		/// only once.
		/// </summary>
		private List<CompCSFS> alreadyCreateViewModelList = new List<CompCSFS>();

		Tizen.NUI.Timer loadingVMTimer = null;
		Tizen.NUI.Timer createVMTimer = null;

		private PageModelManager pageModel = null;

		/// <summary>
		/// Written only by GetSyncRange at depth 1. At depth 1 it sets the loading delay as
		/// categorySyncRange * 100.
		/// </summary>
		private int categorySyncRange = DEFAULT_SYNC_ROW_RANGE;

		private enum VMPrioirty
		{
			LOW,
			MID,
			HIGH
		};
		#endregion

		/// <summary>
		/// Subscribes PageLoadingCompleted to focus changes and installs GetChildren as the page
		/// model's child lookup. This lets the page model read this class's children map.
		/// </summary>
		public EntityManager()
		{
			using (new CheckTime("EntityManager", ".ctor"))
			{
				CurrentState.FocusChanged += PageLoadingCompleted;
				pageModel = Tizen.TV.Service.CoBA.Common.Singleton<PageModelManager>.GetInstance();
				pageModel.GetEntityChildren = new PageModelManager.GetEntityChildList(GetChildren);
			}
		}

		/// <summary>
		/// Undoes both registrations made in the constructor.
		/// </summary>
		~EntityManager()
		{
			CurrentState.FocusChanged -= PageLoadingCompleted;
			pageModel.GetEntityChildren = null;
		}
		/// <summary>
		/// Returns true only when the map changes. It returns false for a blank ID, a null entity,
		/// or an entity equal by == to the one already stored.
		/// </summary>
		public bool UpdateCategoryEntityMap(string ID, CompCSFS entity)
		{
			if (string.IsNullOrWhiteSpace(ID))
			{
				FSLogger.Exception(new Exception("ID is null"));
				return false;
			}

			if (entity == null)
			{
				FSLogger.Exception(new Exception("Entity is null"));
				return false;
			}
			if (categoryEntityDic.ContainsKey(ID))
			{
				if (entity == categoryEntityDic[ID])
				{
					return false;
				}
				categoryEntityDic[ID] = entity;
				return true;
			}

			categoryEntityDic.Add(ID, entity);
			return true;
		}

		/// <summary>
		/// Looks only at the root's direct children, matches by ID in list order, and returns the
		/// first match's tile. The result is null when there is no root, no match, or no view model
		/// yet.
		/// </summary>
		public Tile GetCategoryTile(string ID)
		{
			if (RootEntity != null && entityChildrenMap.ContainsKey(RootEntity))
			{
				List<CompCSFS> list = entityChildrenMap[RootEntity];
				foreach (CompCSFS info in list)
				{
					if (info.ID == ID)
					{
						return GetTile(info);
					}
				}

			}
			return null;
		}

		public CompCSFS GetCategoryEntity(string ID)
		{
			if (!string.IsNullOrWhiteSpace(ID) && categoryEntityDic.ContainsKey(ID))
			{
				return categoryEntityDic[ID];
			}
			return null;
		}

		/// <summary>
		/// Returns null when either the path or the UID is unknown.
		/// </summary>
		public CompCSFS GetEntity(string path, int UID)
		{
			if (uidEntityMap.ContainsKey(path) && uidEntityMap[path].ContainsKey(UID))
			{
				return uidEntityMap[path].GetOrDefault(UID);
			}
			return null;
		}

		/// <summary>
		/// Notifies only entities that already have a tile, so a null entity or one without a view
		/// model does nothing.
		/// </summary>
		public void TryNotifyDataChanged(CompCSFS entity)
		{
			Tile tile = GetTile(entity);
			if (tile != null)
				pageModel.TryNotifyDataChanged(tile);
		}
		/// <summary>
		/// Sends the SetRoot event again for the current root tile, if the root has a view model.
		/// </summary>
		public void SetRoot()
		{
			if (RootEntity != null && GetTile(RootEntity) is Tile root)
			{
				FSLogger.InfoC("SetRoot");
				DataEventHandler.GetInstance().SendDataEvent(DataEvent.SetRoot, root);
			}
		}

		/// <summary>
		/// This drains only the HIGH queue. A parent is notified when the next item belongs to a
		/// different parent or the queue is drained, so a run of siblings costs one notification.
		/// </summary>
		public void SyncHighPriorityViewModel()
		{
			CompCSFS lastParent = null;
			while (true)
			{
				// When the queue is empty, the last parent still owes its notification. On the
				// first pass lastParent is null, and TryNotifyDataChanged ignores null.
				if (!UnLoadedViewModelList(VMPrioirty.HIGH))
				{
					TryNotifyDataChanged(lastParent);
					return;
				}
				if (!GetAddValue(VMPrioirty.HIGH, out var addItem))
				{
					return;
				}
				if (addItem == null)
				{
					return;
				}
				AddViewModel(addItem.ParentEntity, addItem.CurrentEntity, false);
				// The previous parent is notified only when the run of siblings ends, not once per
				// child.
				if (lastParent != null && addItem.ParentEntity != lastParent)
				{
					TryNotifyDataChanged(lastParent);
				}

				FSLogger.DebugC("%s1", 0, 0, 0, 0, 0, addItem?.CurrentEntity?.ID, null, null, null, null, 0, 0, 0, 0, 0, "SyncHighPriorityViewModel");
				lastParent = addItem.ParentEntity;
			}
		}

		/// <summary>
		/// Returns the live list stored in the map, so changes by the caller change the tree. It
		/// returns null when the entity has no entry.
		/// </summary>
		public List<CompCSFS> GetChildren(CompCSFS entity)
		{
			if (entityChildrenMap.ContainsKey(entity))
			{
				return entityChildrenMap[entity];
			}
			return null;
		}

		/// <summary>
		/// Iterates over a copy because each RemoveItem call removes the child from the same live
		/// list. The emptied list object is then stored back for the parent.
		/// </summary>
		public void RemoveChildrenMap(string path, CompCSFS parentEntity)
		{
			List<CompCSFS> list = GetChildren(parentEntity);
			if (list?.Count > 0)
			{
				List<CompCSFS> tmpList = new List<CompCSFS>();
				tmpList = list.ToList();
				for (int i = 0; i < tmpList.Count; i++)
				{
					RemoveItem(path, parentEntity, tmpList[i], false);
				}
				list.Clear();
				tmpList.Clear();
				UpdateEntityMap(parentEntity, list);
			}
		}

		/// <summary>
		/// Picks the first entry whose key has this ID and returns a copy, so changes by the caller
		/// do not reach the map. Returns null if there is no match.
		/// </summary>
		public List<CompCSFS> GetChildren(string parentID)
		{
			List<CompCSFS> list = entityChildrenMap.FirstOrDefault(x => x.Key.ID == parentID).Value;
			return list == null ? null : new List<CompCSFS>(list);
		}

		/// <summary>
		/// UpdateUIDEntityMap ignores any path that was not registered here first. Until then
		/// AddEntity creates entities whose UID is never recorded.
		/// </summary>
		public void CreateEntityMap(string path)
		{
			if (!uidEntityMap.ContainsKey(path))
			{
				uidEntityMap[path] = new Dictionary<int, CompCSFS>();
			}
		}

		/// <summary>
		/// Example: path P holds {5: A}. Calling (P, 7, A) removes 5 and adds 7, giving {7: A}. If
		/// UID 7 already exists, its value is simply overwritten, and any other UID holding the
		/// same entity is left alone.
		/// </summary>
		public void UpdateUIDEntityMap(string path, int UID, CompCSFS entity)
		{
			if (uidEntityMap.ContainsKey(path))
			{
				FSLogger.InfoC("[%s1], [%d1], [%s2]", UID, 0, 0, 0, 0, path, entity?.ClassID, null, null, null, 0, 0, 0, 0, 0, "UpdateUIDEntityMap");
				if (uidEntityMap[path].ContainsKey(UID))
				{
					uidEntityMap[path][UID] = entity;
				}
				else
				{
					// Case 1 : DB Path에 동일한 CompCSFS를 각각 다른 UID로 등록한는 경우, 기존 Entity를 제거한다.
					if (uidEntityMap[path].ContainsValue(entity))
					{
						// ContainsValue has just succeeded, so this reverse lookup finds a real
						// key rather than the default 0.
						int oldUID = uidEntityMap[path].FirstOrDefault(X => X.Value == entity).Key;
						uidEntityMap[path].Remove(oldUID);
					}
					// Case 2 : 신규 UpdateUIDEntityMap
					uidEntityMap[path].Add(UID, entity);
				}
			}
		}

		public void ClearPresentationDataBase()
		{
			presentationDataBaseDic.Clear();
		}



		/// <summary>
		/// Null records are skipped, so a UID listed by a parent without a stored record later hits
		/// CreateAllEntity's "No Child Data" branch.
		/// </summary>
		public void AddPresentationDataBase(int UID, PresentationDataBase childData)
		{
			if (childData != null)
			{
				presentationDataBaseDic.Add(UID, childData);
			}
		}

		/// <summary>
		/// Builds the subtree under parentEntity depth-first from the stored records.
		/// childEntityList holds '_'-separated UIDs, for example "12_15_20". Each UID becomes an
		/// entity under CCDB.PATH through CreateEntity without an immediate view model, then the
		/// method recurses using that child's own UID.
		/// </summary>
		public void CreateAllEntity(ControlDBHandler handler, CompCSFS parentEntity, int parentUID)
		{
			if (presentationDataBaseDic.ContainsKey(parentUID))
			{
				string childList = presentationDataBaseDic[parentUID].childEntityList;

				string[] childUIDs = childList?.Split('_');
				// Only a null list stops here. An empty string splits into one empty token, which
				// fails parsing below and is skipped.
				if ((childUIDs?.Length ?? 0) <= 0) return;

				List<CompCSFS> compCSFSList = new List<CompCSFS>();
				// Maps each created entity to the UID it came from. If two UIDs resolve to the
				// same entity, only the first is kept, and the stored UID is what the recursion
				// uses.
				Dictionary<CompCSFS, int> trashComp = new Dictionary<CompCSFS, int>();

				if (parentUID == 1)
				{
					FSLogger.ErrorC("[UID:%d1][%s1] - ChildList[%s2]", parentUID, 0, 0, 0, 0, parentEntity?.ID, childList);
				}

				foreach (string eachChildUID in childUIDs)
				{
					int itemUID;
					// Parses with the invariant culture and NumberStyles.Any, so the result does
					// not depend on the device locale.
					if (!int.TryParse(eachChildUID, global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture, out itemUID))
					{
						FSLogger.ErrorC("[CreateAllEntity Exception] int.TryParse Error:ParentUID(%d1)-childUID(%s1)-childList(%s2)", parentUID, 0, 0, 0, 0, eachChildUID, childList);
						continue;
					}
					if (presentationDataBaseDic.ContainsKey(itemUID))
					{
						PresentationDataBase childData = presentationDataBaseDic[itemUID];
						if (childData == null)
						{

							FSLogger.ErrorC("[CreateAllEntity Exception] No Child Data:ParentUID(%d1)-UID(%d2)-childList(%s1)", parentUID, itemUID, 0, 0, 0, childList);
							continue;
						}
						CompCSFS itemComp = CreateEntity(CCDB.PATH, parentEntity, childData, false);
						if (itemComp == null)
						{
							FSLogger.ErrorC("[CreateAllEntity Exception] Can't Create Entity:ParentUID(%d1)-UID(%d2)-childList(%s1)", parentUID, itemUID, 0, 0, 0, childList);
							continue;
						}
						if (trashComp.ContainsKey(itemComp))
						{
							continue;
						}
						compCSFSList.Add(itemComp);
						trashComp.Add(itemComp, itemUID);

					}
					else
					{
						FSLogger.ErrorC("[CreateAllEntity Exception] No Child Data: ParentUID(%d1)-UID(%d2)-childList(%s1)", parentUID, itemUID, 0, 0, 0, childList);
					}
				}

				// Replaces the parent's child list with the order given in childEntityList.
				// UpdateEntityMap only does this when the parent already has an entry, which
				// AddEntity creates for any new child.
				UpdateEntityMap(parentEntity, compCSFSList);

				if (compCSFSList.Count > 0)
				{
					for (int i = 0; i < compCSFSList.Count; i++)
					{
						CreateAllEntity(handler, compCSFSList[i], trashComp[compCSFSList[i]]);
					}
				}
				trashComp.Clear();
			}
		}

		/// <summary>
		/// Does a linear search over every parent's list and returns the first parent that contains
		/// the entity, or null.
		/// </summary>
		private CompCSFS GetParent(CompCSFS entity)
		{
			foreach (var item in entityChildrenMap)
			{
				if (item.Value != null && item.Value.Contains(entity))
				{
					return item.Key;
				}
			}
			return null;
		}

		/// <summary>
		/// The parent is matched by ClassID, not by ID. Only the first child with the given ID is
		/// checked: if it is not registered under path, the result is null even if a later child
		/// also matches.
		/// </summary>
		public CompCSFS GetEntity(string path, string ID, string parentID)
		{
			if (string.IsNullOrWhiteSpace(ID))
			{
				FSLogger.Exception(new Exception("ID is null"));
				return null;
			}

			List<CompCSFS> list = entityChildrenMap.FirstOrDefault(x => x.Key.ClassID == parentID).Value;

			for (int i = 0; i < (list?.Count ?? 0); i++)
			{
				if (list[i].ID == ID)
				{
					if (path != null && uidEntityMap.ContainsKey(path) && uidEntityMap[path].ContainsValue(list[i]))
					{
						return list[i];
					}
					return null;
				}
			}

			return null;
		}

		/// <summary>
		/// Takes the first child of parentEntity with this ID and returns it only if it is
		/// registered under path. A null parentEntity makes ContainsKey throw.
		/// </summary>
		public CompCSFS GetEntity(string path, string ID, CompCSFS parentEntity)
		{
			if (string.IsNullOrWhiteSpace(ID))
			{
				FSLogger.Exception(new Exception("ID is null"));
				return null;
			}

			if (entityChildrenMap.ContainsKey(parentEntity))
			{
				entityChildrenMap.TryGetValue(parentEntity, out List<CompCSFS> list);
				for (int i = 0; i < (list?.Count ?? 0); i++)
				{
					if (list[i].ID == ID)
					{
						if (path != null && uidEntityMap.ContainsKey(path) && uidEntityMap[path].ContainsValue(list[i]))
						{
							return list[i];
						}
						return null;
					}
				}
			}
			return null;
		}

		internal Tile GetTile(CompCSFS entity)
		{
			if (entity != null)
				return pageModel.GetTile(entity);

			return null;
		}

		/// <summary>
		/// Sync children are recorded in syncAddEntityList and get their view model now. All other
		/// children wait in the priority queue for createVMTimer.
		/// </summary>
		private void SetPrioirtyViewModel(CompCSFS parent, CompCSFS curr, bool sync, VMPrioirty prioirty)
		{
			if (sync)
			{
				AddSyncCreateEntitiyList(curr);
				AddViewModel(parent, curr, false);
			}
			else
				AddViewModelDic(parent, curr, prioirty);
		}

		private void AddViewModelDic(CompCSFS parent, CompCSFS curr, VMPrioirty prioirty)
		{
			if (!addViewModelDic.ContainsKey(prioirty))
			{
				addViewModelDic.Add(prioirty, new Queue<AddValue>());
			}
			addViewModelDic[prioirty].Enqueue(new AddValue(parent, curr, false));
		}

		/// <summary>
		/// Handles a focus change before queued loading has begun. The first change restarts the
		/// delay timer, and the second starts loading directly. Either timer call is skipped while
		/// loadingVMTimer has not been created.
		/// </summary>
		public void PageLoadingCompleted()
		{
			FSLogger.ErrorC("FocusChanged - START");
			if (!pageLoadingCompleted)
			{
				loadingVMTimer?.Stop();
				if (!defaultViewFocusGained)
				{
					defaultViewFocusGained = true;
					loadingVMTimer?.Start();
				}
				else
				{
					StartVMLoading();
				}
			}
			FSLogger.ErrorC("FocusChanged - END");
		}

		public bool CheckAllUnLoadedViewModel()
		{
			if (UnLoadedViewModelList(VMPrioirty.HIGH) ||
				UnLoadedViewModelList(VMPrioirty.LOW) ||
				UnLoadedViewModelList(VMPrioirty.MID))
			{
				FSLogger.InfoC("Has UnLoadedViewModelList");
				return true;
			}
			return false;
		}

		/// <summary>
		/// Items are queued only by the tree walk started from CreateChildrenViewModel, which
		/// creates createVMTimer first, so the timer exists whenever this check passes.
		/// pageLoadingCompleted is set only when there is work to do.
		/// </summary>
		public void StartVMLoading()
		{
			if (CheckAllUnLoadedViewModel())
			{
				FSLogger.InfoC("StartViewModelLoading");
				pageLoadingCompleted = true;
				createVMTimer.Start();
			}
		}

		/// <summary>
		/// Walks the tree depth-first from the parent that CreateChildrenViewModel passes as depth
		/// 1. For each parent it works out a sync range, then decides each child's sync flag and
		/// priority in index order. Each child is scheduled before its own subtree is walked, and
		/// the child's sync flag becomes the sync value of that subtree.
		/// </summary>
		private void RequestCreateViewModelAsync(CompCSFS parent, int depth, bool sync, bool forcedSync = false, bool menuChild = false, bool aotCategory = false)
		{
			if (entityChildrenMap.ContainsKey(parent))
			{
				int childDepth = depth + 1;
				VMPrioirty priority = VMPrioirty.MID;
				List<CompCSFS> childList = entityChildrenMap[parent];
				int syncRange = DataDef.DEFAULT_SYNC_RANGE;
				// childSync keeps its last value across iterations, so at depths without a
				// per-child rule every child inherits the parent's sync flag.
				bool childSync = sync;
				if (aotCategory)
				{
					GetCurentItemSyncRangeAOT(parent, depth, sync, ref syncRange);
				}
				else
				{
					GetCurentItemSyncRange(parent, depth, sync, ref syncRange);
				}
				for (int childIndex = 0; childIndex < (childList?.Count ?? 0); childIndex++)
				{
					if (aotCategory)
					{
						GetChildSyncAndPrioirtyAOT(childList, childIndex, depth, ref syncRange, ref childSync, ref priority);
					}
					else
					{
						GetChildSyncAndPrioirty(childList, childIndex, depth, ref syncRange, ref childSync, ref priority);
					}
					// menuChild forces HIGH priority even on children that are added immediately.
					if (menuChild)
						priority = VMPrioirty.HIGH;
					SetPrioirtyViewModel(parent, childList[childIndex], childSync || forcedSync, priority);
					// These flags carry over to later siblings in this loop. From the second child
					// of the system tile on, children are scheduled as HIGH, and their subtrees
					// are queued as HIGH unless forcedSync or a depth rule sets sync again.
					if (parent?.ID == DataDef.SYSTEM_TILE_ID)
					{
						childSync = false;
						menuChild = true;
					}
					FSLogger.InfoC("Requset_Child [%s1], nextdepth:[%d1], childSync [%s2], forcedSync:[%s3]", childDepth, 0, 0, 0, 0, childList[childIndex]?.ID, (childSync ? "true" : "false"), (forcedSync ? "true" : "false"));
					RequestCreateViewModelAsync(childList[childIndex], childDepth, childSync || forcedSync, forcedSync, menuChild, aotCategory);
				}
			}
		}
		/// <summary>
		/// Only depth 1, or depth 3 of a sync branch, reads a range from JSON. At depth 1 a missing
		/// value becomes DEFAULT_SYNC_ROW_RANGE. Everywhere else the range stays
		/// DataDef.DEFAULT_SYNC_RANGE, and the depth-3 rule treats that value as "no limit set".
		/// </summary>
		private void GetCurentItemSyncRange(CompCSFS curParent, int depth, bool sync, ref int syncRange)
		{
			if (depth == 1 || (depth == 3 && sync))
			{
				syncRange = SyncRangeFromEntity(curParent);
				if ((depth == 1) && syncRange == DataDef.DEFAULT_SYNC_RANGE)
				{
					syncRange = DEFAULT_SYNC_ROW_RANGE;
				}
				FSLogger.InfoC("[syncRange_Updated] ParentID [%s1], SyncRange [%d1]", syncRange, 0, 0, 0, 0, curParent?.ID);
			}
		}
		/// <summary>
		/// The same as GetCurentItemSyncRange, except that a sync branch reads its range at depth 2
		/// instead of depth 3.
		/// </summary>
		private void GetCurentItemSyncRangeAOT(CompCSFS curParent, int depth, bool sync, ref int syncRange)
		{
			if (depth == 1 || (depth == 2 && sync))
			{
				syncRange = SyncRangeFromEntity(curParent);
				if ((depth == 1) && syncRange == DataDef.DEFAULT_SYNC_RANGE)
				{
					syncRange = DEFAULT_SYNC_ROW_RANGE;
				}
				FSLogger.InfoC("[syncRange_Updated] ParentID [%s1], SyncRange [%d1]", syncRange, 0, 0, 0, 0, curParent?.ID);
			}
		}

		/// <summary>
		/// Reads the integer at "extension.sync_range" from the parent's current element UI JSON.
		/// It falls back to DataDef.DEFAULT_SYNC_RANGE when there is no JSON or no value.
		/// </summary>
		private int SyncRangeFromEntity(CompCSFS parent)
		{
			int syncRange = DataDef.DEFAULT_SYNC_RANGE;
			if (parent?.CurrentElement?.UIJson != null)
			{
				JsonMap uiInfo = new JsonMap();
				uiInfo.Parse(parent.CurrentElement.UIJson);
				syncRange = uiInfo.GetValueInt(uiInfo.GetNode("extension.sync_range")) ?? DataDef.DEFAULT_SYNC_RANGE;
				uiInfo.Dispose();
			}
			return syncRange;
		}
		/// <summary>
		/// syncRange is passed by ref and grows across the loop, so each invisible child lets one
		/// more child through. Example with range 2 and children [visible, invisible, visible,
		/// visible]: index 0 gives 0&lt;2 and is sync; index 1 raises the range to 3 and is sync;
		/// index 2 gives 2&lt;3 and is sync; index 3 gives 3&lt;3 and is not.
		/// </summary>
		private void GetChildSyncAndPrioirty(List<CompCSFS> childLIst, int childIndex, int depth, ref int syncRange, ref bool childSync, ref VMPrioirty prioirty)
		{
			switch (depth)
			{
				case 1:
					{
						// At depth 1 the first syncRange children are sync. With the default row
						// range of 4, indexes 0 to 3 are added immediately and the rest are
						// queued.
						childSync = childIndex < syncRange;
						break;
					}
				case 3:
					{
						if (syncRange != DataDef.DEFAULT_SYNC_RANGE)
						{
							if (!childLIst[childIndex].Visible)
							{
								syncRange++;
							}
							childSync = childIndex < syncRange;
						}

						prioirty = (SYNC_TILE_RANGE > childIndex) ? VMPrioirty.MID : VMPrioirty.LOW;
						break;
					}
				case 4:
					{
						prioirty = (SYNC_TILE_RANGE > childIndex) ? VMPrioirty.MID : VMPrioirty.LOW;
						break;
					}
			}
		}

		/// <summary>
		/// The AOT rules apply the invisible-child extension at depths 2 and 4. At depth 4 the
		/// range is still DataDef.DEFAULT_SYNC_RANGE, because GetCurentItemSyncRangeAOT reads only
		/// depths 1 and 2, so only the priority is set there. At depth 1 nothing changes, so
		/// children inherit the incoming sync flag.
		/// </summary>
		private void GetChildSyncAndPrioirtyAOT(List<CompCSFS> childLIst, int childIndex, int depth, ref int syncRange, ref bool childSync, ref VMPrioirty prioirty)
		{
			switch (depth)
			{
				case 2:
					{
						if (syncRange != DataDef.DEFAULT_SYNC_RANGE)
						{
							if (!childLIst[childIndex].Visible)
							{
								syncRange++;
							}
							childSync = childIndex < syncRange;
						}

						prioirty = VMPrioirty.MID;
						break;
					}
				case 4:
					{
						if (syncRange != DataDef.DEFAULT_SYNC_RANGE)
						{
							if (!childLIst[childIndex].Visible)
							{
								syncRange++;
							}
							childSync = childIndex < syncRange;
						}

						prioirty = (SYNC_TILE_RANGE_AOT > childIndex) ? VMPrioirty.MID : VMPrioirty.LOW;
						break;
					}
			}
		}

		/// <summary>
		/// Duplicates are not added, so Contains checks stay true or false per entity.
		/// </summary>
		private void AddSyncCreateEntitiyList(CompCSFS curr)
		{
			if (curr != null && !syncAddEntityList.Contains(curr))
			{
				syncAddEntityList.Add(curr);
			}
		}

		/// <summary>
		/// Resolves a record to an entity: first by UID, then by component ID among the parent's
		/// children, and otherwise by creating a new one. A found entity whose ClassID still
		/// matches is re-registered under the record's UID. It is refreshed only when needToUpdate
		/// is true, and the fallback lookup forces that to true.
		/// </summary>
		public CompCSFS CreateEntity(string path, CompCSFS parentEntity, PresentationDataBase childData, bool syncVM, bool needToUpdate = true)
		{
			if (childData == null || string.IsNullOrWhiteSpace(path))
			{
				FSLogger.ErrorC("CreateEntity Error!!!. childData[%s1], path[%s2]", 0, 0, 0, 0, 0, childData?.componentID, path);
				return null;
			}

			CompCSFS entity = GetEntity(path, childData.UID);
			if (entity == null && !string.IsNullOrWhiteSpace(childData.componentID) && parentEntity != null)
			{
				/*
				 * [ExceptionHandle]
				 * 데이타베이스 쿼리가 꼬인 상황.
				 * idx : uid
				 * 쿼리가 꼬여서 각각 데이터가 하나씩 밀린 결과가 나오는 경우가 간혹 존재함.
				 * 이 경우 key, 즉 uid를 통해 엔티티를 찾지 못하기 때문에 헷갈리게 된다.
				 * 그래서 이 경우에는 key를 무시하고 각 엔티티가 속한 부모의 자식 목록에서 uid로 찾는다.
				 * 자식 목록에서 컴포넌트의 id까지 일치하는 항목이 없다면, 신규추가로 인식하여, key, value에 맞춰 추가한다.
				 * */
				entity = GetEntity(path, childData.componentID, parentEntity);
				//액티비티 포함 다수 컴포넌트가 observeData에 사용중인 경우(인스턴스) - 1 instance에서의 변경이 TryNotify로 다른 컴포넌트들도 갱신시키는 버그 방지
				needToUpdate = true;
			}
			if (entity == null)
			{
				entity = AddEntity(path, parentEntity, childData, syncVM);
				if (entity != null)
				{
					// A newly created entity has just been filled from the record, so it is marked
					// as not needing an update.
					entity.NeedToUpdate = false;
				}
			}
			else
			{
				// When the ClassID changed, the same UID now describes a different kind of
				// component. The old entity and its subtree are removed, and a new entity is added
				// without an immediate view model, whatever syncVM says.
				if (childData.GetClassID() == entity.ClassID)
				{
					UpdateUIDEntityMap(path, childData.UID, entity);
					if (needToUpdate)
					{
						UpdateItem(entity, childData, syncVM);
					}
				}
				else
				{
					RemoveItem(path, parentEntity, entity, false);
					FSLogger.ErrorC("[Remove -> Add] Current(%s1) != New(%s2). UID[%d1]", childData.UID, 0, 0, 0, 0, entity.ID, childData.componentID);
					entity = AddEntity(path, parentEntity, childData, false);
				}

				FSLogger.InfoC("UpdateItem [%d1][%s1][needToUpdate %s2]", childData.UID, 0, 0, 0, 0, entity?.ID ?? "comp=null", needToUpdate ? "T" : "F");
			}

			return entity;
		}
		/// <summary>
		/// At depth 1 a missing sync_range becomes 4. In portrait mode, a missing
		/// portrait_sync_range adds 4 (4 becomes 8); otherwise the portrait value replaces it. The
		/// depth-1 result is kept in categorySyncRange for the loading delay.
		/// </summary>
		private int GetSyncRange(int depth, CategoryRootExtension extension)
		{
			int syncRange = extension?.sync_range ?? DataDef.DEFAULT_SYNC_RANGE;
			if (depth == 1)
			{
				if (syncRange == DataDef.DEFAULT_SYNC_RANGE)
				{
					syncRange = DEFAULT_SYNC_ROW_RANGE;
				}
				if (CurrentState.PortraitMode)
				{
					int portraitSyncRangeVal = extension?.portrait_sync_range ?? DataDef.DEFAULT_SYNC_RANGE;
					if (portraitSyncRangeVal == DataDef.DEFAULT_SYNC_RANGE)
					{
						syncRange += 4;
					}
					else
					{
						syncRange = portraitSyncRangeVal;
					}
				}
				categorySyncRange = syncRange;
			}
			return syncRange;
		}
		/// <summary>
		/// Reconciles a parent's children with a fresh record list. An empty or null list removes
		/// every child. Otherwise each record is created or updated, old children not in the new
		/// list are removed, and the new order is stored. Only UIDs in needToUpdateUIDList are
		/// refreshed, unless CreateEntity's fallback forces a refresh.
		/// </summary>
		public void UpdateEntityChildren(string path, CompCSFS parentEntity, List<PresentationDataBase> childDataList, List<int> needToUpdateUIDList)
		{
			List<CompCSFS> newChildList = new List<CompCSFS>();
			if (childDataList == null || childDataList.Count == 0)
			{
				FSLogger.ErrorC("[UpdateEntityChild] No Child PresentationDataBase");
				RemoveChildrenMap(path, parentEntity);
			}
			else
			{
				for (int i = 0; i < childDataList.Count; i++)
				{
					bool needtoUpdate = false;
					if (needToUpdateUIDList != null && needToUpdateUIDList.Contains(childDataList[i].UID))
					{
						needtoUpdate = true;
					}
					CompCSFS itemComp = CreateEntity(path, parentEntity, childDataList[i], false, needtoUpdate);
					if (itemComp != null)
					{
						newChildList.Add(itemComp);
					}
				}
				List<CompCSFS> oldChildList = GetChildren(parentEntity);
				if (oldChildList != null)
				{
					List<CompCSFS> deleteList = new List<CompCSFS>(oldChildList);
					// Entities that reappear in the new list are kept. Whatever remains in
					// deleteList is torn down with RemoveItem, including their subtrees and UID
					// entries.
					for (int i = 0; i < (newChildList?.Count ?? 0); i++)
					{
						if (deleteList.Contains(newChildList[i]))
						{
							deleteList.Remove(newChildList[i]);
						}
					}

					foreach (CompCSFS comp in deleteList)
					{
						FSLogger.InfoC("RemoveItem [%s1]", 0, 0, 0, 0, 0, comp?.ID);
						RemoveItem(path, parentEntity, comp, false);
					}
				}
			}
			UpdateEntityMap(parentEntity, newChildList);
			// View models are refreshed only if some requested parent shares this DB path, as
			// reported by PresentationData.GetDBPath.
			bool isAlreadyCreateViewmodel = alreadyCreateViewModelList.Exists(e => Singleton<PresentationData>.GetInstance().GetDBPath(e) == path);
			FSLogger.InfoC("Update [%s1][ChildCount-%d1][%s2][%s3]", newChildList?.Count ?? 0, 0, 0, 0, 0, parentEntity?.ID, isAlreadyCreateViewmodel ? "WithVM" : "WithoutVM", path);
			if (isAlreadyCreateViewmodel)
			{
				bool sidebarPopup = path?.Contains(DataDef.SIDEBAR_PROCESS) ?? false;
				// True once no queued view models remain, which is passed to the page model as
				// stopTileFlowChange.
				bool stopTileFlowChange = isAlreadyCreateViewmodel && !CheckAllUnLoadedViewModel();
				bool AddVM = syncAddEntityList.Contains(parentEntity);
				pageModel.UpdateViewModelChildren(parentEntity, sidebarPopup, stopTileFlowChange, AddVM);
			}
		}

		/// <summary>
		/// Calls the native app watchdog notify function and logs its return code. It brackets the
		/// long synchronous tree walk.
		/// </summary>
		public void AppWatchDogNotify(string caller)
		{
			int ret = CNMedia.WatchDog.app_watchdog_notify();
			FSLogger.InfoC("[%s1] result: [%d1] ", ret, 0, 0, 0, 0, caller);
		}

		/// <summary>
		/// Starts a view-model pass for parent. It resets the MID and LOW queues, clears the page
		/// model's update parents and the sync list, creates both timers once and stops them. It
		/// then either builds everything synchronously, or walks the tree and leaves queued items
		/// for the focus-driven timers.
		/// </summary>
		public void CreateChildrenViewModel(CompCSFS parent, int depth = 1, bool forcedSync = false)
		{
			if (parent == null)
			{
				FSLogger.DebugC("ParentID : null");
				return;
			}
			FSLogger.DebugC("ParentID : %s1", 0, 0, 0, 0, 0, parent.ID);
			FSLogger.InfoC("Start CreateUnLoadedViewModelList");
			// The HIGH queue is created if missing but is not cleared, so pending HIGH items carry
			// into the new pass.
			CreateUnLoadedViewModelList(VMPrioirty.HIGH);
			CreateUnLoadedViewModelList(VMPrioirty.LOW);
			CreateUnLoadedViewModelList(VMPrioirty.MID);

			FSLogger.InfoC("ClearUpdateParentEntity");
			pageModel.ClearUpdateParentEntity();
			syncAddEntityList.Clear();

			FSLogger.InfoC("End CreateUnLoadedViewModelList");

			if (loadingVMTimer == null)
			{
				// One-shot delay: 2500 ms on low or mid performance models, otherwise 1500 ms. The
				// handler returns false, so it fires at most once per Start and then starts
				// loading if a focus change has not already done so.
				loadingVMTimer = new Tizen.NUI.Timer((uint)((DataDef.LOW_PERF_MODEL || DataDef.MID_PERF_MODEL) ? 2500 : 1500));
				loadingVMTimer.Tick += (object source, Tizen.NUI.Timer.TickEventArgs e) =>
				{
					if (!pageLoadingCompleted)
					{
						StartVMLoading();
					}
					return false;
				};
			}
			FSLogger.InfoC("Create loadingVMTimer");

			if (createVMTimer == null)
			{
				// Ticks every 10 ms and keeps repeating while CreateViewModel reports remaining
				// work.
				createVMTimer = new Tizen.NUI.Timer(10);

				createVMTimer.Tick += (object source, Tizen.NUI.Timer.TickEventArgs e) =>
				{
					if (CreateViewModel()) return true;
					return false;
				};
			}

			FSLogger.InfoC("Create createVMTimer");
			createVMTimer.Stop();
			loadingVMTimer.Stop();

			FSLogger.InfoC("Stop Timer");

			if (!DataDef.CATEGORY_TAB_MODE)
			{
				bool cnMediaPageUse = false;
				FSLogger.InfoC("ANDROID_TV_FLAG");
				if (DataDef.ANDROID_TV_FLAG)
				{
					Tile tile = GetTile(parent);
					if (tile != null)
					{
						FSLogger.InfoC("CreateChildrenViewModel[%s1] [%s2] ", 0, 0, 0, 0, 0, tile?.CurrentElement?.Type, tile.ID);
						// The queued path is used only on Android TV builds, for the tile
						// "s/firstscreen" or a page whose element type is CNMediaPage. All other
						// pages build every view model synchronously.
						if (tile?.ID == "s/firstscreen" || tile?.CurrentElement?.Type == "CNMediaPage")
						{
							cnMediaPageUse = true;
						}
					}
				}
				if (cnMediaPageUse)
				{
					// Reset so that the next focus changes restart the delay and then start
					// loading.
					pageLoadingCompleted = false;
					defaultViewFocusGained = false;

					if (depth == 1)
					{
						// The delay scales with the category sync range: a range of 4 gives 400
						// ms, and a portrait range of 8 gives 800 ms.
						loadingVMTimer.Interval = (uint)(DataDef.LOW_PERF_MODEL ? categorySyncRange * 100 : categorySyncRange * 100);
					}
					FSLogger.InfoC("CreateChildrenViewModel[%s1]-depth[%d1]-cnMediaPage[%s2]", depth, 0, 0, 0, 0, parent?.ID, (cnMediaPageUse ? "true" : "false"));
					if (!alreadyCreateViewModelList.Contains(parent))
					{
						alreadyCreateViewModelList.Add(parent);
					}
					AppWatchDogNotify("CreateChildrenViewModel_Start");
					// Both timers stay stopped here. Queued items begin loading only through
					// PageLoadingCompleted or the loadingVMTimer tick.
					RequestCreateViewModelAsync(parent, depth, true, forcedSync, false, cnMediaPageUse);
					AppWatchDogNotify("CreateChildrenViewModel_End");
				}
				else
				{
					FSLogger.InfoC("RequestCreateViewModelSync[%s1]", 0, 0, 0, 0, 0, parent?.ID);
					RequestCreateViewModelSync(parent);
				}
			}
			else
			{
				RequestCreateViewModelSync(parent);
			}
		}

		/// <summary>
		/// Marks loading as started so focus changes do nothing. The first time for a parent, it
		/// removes existing child view models and then adds every descendant at once. The parent is
		/// notified even when it was already built.
		/// </summary>
		private void RequestCreateViewModelSync(CompCSFS parent)
		{
			pageLoadingCompleted = true;
			defaultViewFocusGained = true;
			if (!alreadyCreateViewModelList.Contains(parent))
			{
				DestroyAllChildrenVM(GetTile(parent));
				alreadyCreateViewModelList.Add(parent);
				using (new CheckTime("CreateAllViewModel", "RequestCreateViewModelSync"))
				{
					CreateAllChildrenVM(parent);
				}
			}
			TryNotifyDataChanged(parent);
		}
		/// <summary>
		/// Adds a parent's whole child list in one AddItems call, then recurses into each child, so
		/// the view models are built top-down.
		/// </summary>
		private void CreateAllChildrenVM(CompCSFS parent)
		{
			if (entityChildrenMap.ContainsKey(parent))
			{
				List<CompCSFS> childList = entityChildrenMap[parent];
				if (childList.Count > 0)
				{
					NewPageModel.GetInstance().AddItems(parent, childList.ConvertAll(x => (Entity)x), false);
					for (int childIndex = 0; childIndex < childList.Count; childIndex++)
					{
						CreateAllChildrenVM(childList[childIndex]);
					}
				}
			}
		}

		private bool UnLoadedViewModelList(VMPrioirty prioirty)
		{
			if (addViewModelDic.ContainsKey(prioirty) && addViewModelDic[prioirty].Count > 0)
			{
				return true;
			}
			return false;
		}
		private void ClearUnLoadedViewModelList(VMPrioirty prioirty)
		{
			if (addViewModelDic.ContainsKey(prioirty))
			{
				addViewModelDic[prioirty].Clear();
			}
		}

		/// <summary>
		/// Makes sure the queue exists. MID and LOW are emptied for a new pass, while HIGH keeps
		/// whatever is pending.
		/// </summary>
		private void CreateUnLoadedViewModelList(VMPrioirty prioirty)
		{
			if (!addViewModelDic.ContainsKey(prioirty))
			{
				addViewModelDic.Add(prioirty, new Queue<AddValue>());
			}

			if (prioirty != VMPrioirty.HIGH)
			{
				ClearUnLoadedViewModelList(prioirty);
			}
		}


		/// <summary>
		/// addValue is null whenever the method returns false.
		/// </summary>
		private bool GetAddValue(VMPrioirty prioirty, out AddValue addValue)
		{
			addValue = null;

			if (UnLoadedViewModelList(prioirty))
			{
				addValue = addViewModelDic[prioirty].Dequeue();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Runs on each createVMTimer tick and returns true to keep ticking while queues hold work.
		/// One slice dequeues HIGH, then MID, then LOW items and adds their view models, notifying
		/// a parent when the run of its children ends. The slice stops early for an app-switch
		/// interval change, a pending key event, or the time budget. When everything is drained, it
		/// starts view-model updates, clears the sync list and notifies the last parent.
		/// </summary>
		private bool CreateViewModel()
		{
			long startTime = FSLogger.CurrentTime();
			CompCSFS sourceParentEntity = null;
			bool hasKeyEvent = true;

			FSLogger.InfoC("CreateViewModel Start");

			while (true)
			{
				if (!CheckAllUnLoadedViewModel())
				{
					FSLogger.InfoC("[error]CheckAllUnLoadedViewModel == false.");
					break;
				}

				if (DataDef.ANDROID_TV_FLAG)
				{
					FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CURRENT_AppID, out string currAppID);
					FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.AImanI_AppID, out string aimaniAppID);
					//csfs is at the background
					FSLogger.InfoC("Check current full screen app[%d1][%s1|%s2]. [%d1]", (long)createVMTimer.Interval, 0, 0, 0, 0, currAppID, aimaniAppID);
					// The interval is compared first so the timer is restarted only when the
					// foreground state actually changed. The slice ends, and work resumes at the
					// new pace.
					if (!string.IsNullOrEmpty(currAppID) && currAppID != aimaniAppID && createVMTimer.Interval != 1000)
					{
						FSLogger.ErrorC("Reset createVMTimer Interval to 1000ms when csfs is in the background");
						//renew timer to increase its Interval. preventing FPS slowdown when App launches.
						createVMTimer.Interval = 1000;
						createVMTimer.Stop();
						createVMTimer.Start();
						break;
					}
					else if (!string.IsNullOrEmpty(currAppID) && currAppID == aimaniAppID && createVMTimer.Interval != 10)
					{
						FSLogger.ErrorC("Reset createVMTimer Interval to 10ms when csfs is in the foreground");
						//renew timer to decrease its Interval.
						createVMTimer.Interval = 10;
						createVMTimer.Stop();
						createVMTimer.Start();
						break;
					}
				}
				// Break while a key event has not arrived yet so that key presses are not missed
				if (CurrentState.WindowFocused == true)
				{
					// While the window has focus, a key event that has not arrived yet stops the
					// slice, and the timer resumes the work on its next tick.
					hasKeyEvent = KeyChecker.GetInstance().CheckNotArrivedKeyEvent();
					if (hasKeyEvent)
					{
						FSLogger.InfoC("Break CreateViewModel. CheckNotArrivedKeyEvent");
						break;
					}
				}

				// Because of short-circuiting, MID is tried only when HIGH is empty, and LOW only
				// when MID is also empty.
				if (!GetAddValue(VMPrioirty.HIGH, out var addItem) && !GetAddValue(VMPrioirty.MID, out addItem) && !GetAddValue(VMPrioirty.LOW, out addItem))
				{
					break;
				}
				if (addItem == null)
				{
					FSLogger.InfoC("[error] addItem == null");
					break;
				}

				AddViewModel(addItem.ParentEntity, addItem.CurrentEntity, false);
				if (sourceParentEntity != null && addItem.ParentEntity != sourceParentEntity)
				{
					TryNotifyDataChanged(sourceParentEntity);
				}
				sourceParentEntity = addItem.ParentEntity;

				// FSLogger.CurrentTime differences are compared to 100_000, and the log calls this
				// 100 ms. The current parent is notified before yielding so its already-added
				// children become visible.
				if (FSLogger.CurrentTime() - startTime > 100_000)
				{
					TryNotifyDataChanged(sourceParentEntity);
					FSLogger.InfoC("Break CreateViewModel. 100ms over");
					break;
				}
			}

			// Returning true keeps createVMTimer running for another slice.
			if (CheckAllUnLoadedViewModel())
			{
				return true;
			}

			FSLogger.ErrorC("Done - CreateViewModel");
			pageModel.StartUpdateViewModel();
			syncAddEntityList.Clear();
			if (sourceParentEntity != null)
			{
				TryNotifyDataChanged(sourceParentEntity);
			}
			return false;
		}

		/// <summary>
		/// Entities without a tile have no view model to remove, so the call is skipped.
		/// </summary>
		private void RemoveViewModel(CompCSFS parent, CompCSFS entity, bool tryNotify = true)
		{
			if (GetTile(entity) != null)
			{
				pageModel.RemoveItem(parent, entity, tryNotify);
			}
		}

		/// <summary>
		/// Handles three cases. If a non-root entity's parent has no tile, the request is only
		/// logged and the item is not queued again. If the entity has no tile, it is added and the
		/// parent's tile map is refreshed from the current child list. If a tile already exists,
		/// nothing happens, so repeated requests are harmless.
		/// </summary>
		private void AddViewModel(CompCSFS parent, CompCSFS entity, bool tryNotify = true)
		{
			// AddItem을 할수 없는 경우
			if (entity?.ID != DataDef.ROOT_ID && GetTile(parent) == null)
			{
				FSLogger.InfoC("[error] AddedViewModel [%s1] - [%s2]", 0, 0, 0, 0, 0, parent?.ID, entity?.ID);
			}
			else if (GetTile(entity) == null)
			{
				pageModel.AddItem(parent, entity, tryNotify);
				if (parent != null)
				{
					if (entityChildrenMap.ContainsKey(parent))
					{
						pageModel.UpdateTileMap(parent, GetChildren(parent));
					}
				}
			}
			else
			{
				FSLogger.InfoC("Already AddedViewModel [%s1] - [%s2]", 0, 0, 0, 0, 0, parent?.ID, entity?.ID);
			}
		}

		/// <summary>
		/// NeedToUpdate is set before the page model update, and only entities that already have a
		/// tile are updated.
		/// </summary>
		private void UpdateViewModel(CompCSFS entity, bool tryNotify)
		{
			// UpdateItem을 할수 없는 경우
			if (GetTile(entity) != null)
			{
				entity.NeedToUpdate = true;
				pageModel.UpdateItem(entity, tryNotify);
			}
		}

		private CompCSFS CreateComponent(CompCSFS parent, PresentationDataBase data)
		{
			CompCSFS newComponent = new CompCSFS(parent, data.GetClassID(), data.GetInstanceID());
			newComponent.Update(data);
			return newComponent;
		}
		/// <summary>
		/// Returns null for a null record or path, and for a non-root component without a parent. A
		/// root component becomes RootEntity, gets its view model at once, sends SetRoot and sets
		/// the app title. Other components are appended to their parent's list, and their view
		/// model is added now only when syncVM is true.
		/// </summary>
		public CompCSFS AddEntity(string path, CompCSFS parent, PresentationDataBase data, bool syncVM)
		{
			if (data == null || path == null)
			{
				return null;
			}
			if (parent == null && data.componentID != DataDef.ROOT_ID)
			{
				return null;
			}

			int uid = data.UID;
			CompCSFS entity = CreateComponent(parent, data);

			// Registration happens before the root check. A root whose tile is missing therefore
			// stays in the UID map and in RootEntity even though null is returned.
			UpdateUIDEntityMap(path, uid, entity);

			if (entity == null)
			{
				FSLogger.ErrorC("Error: parameter entity is null!");
				return null;
			}

			if (parent == null)
			{
				FSLogger.InfoC("AddEntity %s1, parent = null, force = %s2", 0, 0, 0, 0, 0, entity.ID, syncVM ? "TRUE" : "FALSE");
			}
			else
			{
				FSLogger.InfoC("AddEntity %s1, parent = %s2, force = %s3", 0, 0, 0, 0, 0, entity.ID, parent.ID, syncVM ? "TRUE" : "FALSE");
			}
			// Root일때,
			Tile root = null;
			if (parent == null && entity?.ID == DataDef.ROOT_ID)
			{
				RootEntity = entity;
				AddViewModel(parent, entity, syncVM);
				root = GetTile(entity);
				if (root == null)
				{
					FSLogger.Exception(new Exception("FisrtScreen is null"));
					return null;
				}
				DataEventHandler.GetInstance().SendDataEvent(DataEvent.SetRoot, root);
				CurrentState.APP_TITLE = root.CurrentElement?.Title;
				return entity;
			}

			if (syncVM)
			{
				AddEntityChildrenMap(parent, entity);
				AddViewModel(parent, entity, syncVM);
			}
			else
			{
				AddEntityChildrenMap(parent, entity);
			}

			return entity;
		}
		/// <summary>
		/// Appends without checking for duplicates, creating the list on first use.
		/// </summary>
		private void AddEntityChildrenMap(CompCSFS parent, CompCSFS comp)
		{
			if (!entityChildrenMap.ContainsKey(parent))
			{
				entityChildrenMap[parent] = new List<CompCSFS>();
			}
			entityChildrenMap[parent].Add(comp);
		}
		/// <summary>
		/// Refreshes the entity from data when needToUpdateEntity is true, and pushes the change to
		/// its view model only when syncVM is true.
		/// </summary>
		public void UpdateItem(CompCSFS entity, PresentationDataBase data, bool syncVM, bool needToUpdateEntity = true, bool tryNotify = true)
		{
			if (entity == null)
			{
				FSLogger.DebugC("Error: parameter entity is null!");
				return;
			}
			if (needToUpdateEntity)
			{
				entity?.Update(data);
			}
			if (syncVM)
			{
				UpdateViewModel(entity, tryNotify);
			}
		}

		/// <summary>
		/// Replaces only an existing entry. A parent with no entry, or a null list, leaves the map
		/// unchanged.
		/// </summary>
		public void UpdateEntityMap(CompCSFS entity, List<CompCSFS> childList)
		{
			if (childList == null)
				return;
			if (entityChildrenMap.ContainsKey(entity))
			{
				entityChildrenMap[entity] = childList;
			}
		}
		/// <summary>
		/// Copies the child tiles because each RemoveItem call changes the page model's child list.
		/// Only direct child view models are removed, with a null parent and no notification. The
		/// parent is also dropped from alreadyCreateViewModelList, so the next
		/// RequestCreateViewModelSync builds it again.
		/// </summary>
		public void DestroyAllChildrenVM(Tile preCategoryParent)
		{
			if (preCategoryParent == null)
				return;
			List<Tile> chlidrenList = new List<Tile>(pageModel.GetChildren(preCategoryParent));

			for (int i = 0; i < (chlidrenList?.Count ?? 0); i++)
			{
				if (pageModel.GetEntity(chlidrenList[i]) is CompCSFS component)
				{
					FSLogger.DebugC("RemoveItem %s1", 0, 0, 0, 0, 0, chlidrenList[i].ID);
					pageModel.RemoveItem(null, component, false);
				}
			}
			// Category는 viewModel이 생성되었다는 보장이 없음(비동기 생성중)
			// 만약 이 시점에서 viewModel을 삭제하게 되면, 크래시 확률이 높음(뷰모델 연결이 끊어졌는데, Flux영역에서 스토어를 참조한다던지...)
			// - Entity만 삭제하는 형태로 초기화
			if (pageModel.GetEntity(preCategoryParent) is CompCSFS preEntity && alreadyCreateViewModelList.Contains(preEntity))
			{
				alreadyCreateViewModelList.Remove(preEntity);
			}
		}

		/// <summary>
		/// Removes the view model first, then the descendants' map entries, then the item from its
		/// parent's list. OnExit runs for the item only if it was actually in that list. parentItem
		/// must have an entry in entityChildrenMap, or the indexer throws KeyNotFoundException.
		/// </summary>
		public void RemoveItem(string path, CompCSFS parentItem, CompCSFS removeItem, bool tryNotify)
		{
			if (removeItem == null)
			{
				FSLogger.DebugC("removeItem is null");
				return;
			}

			if (parentItem == null)
			{
				FSLogger.DebugC("parentItem is null");
				return;
			}

			FSLogger.DebugC("RemoveItem parentItem = : %s1, %s2", 0, 0, 0, 0, 0, parentItem.ID, removeItem.ID);
			RemoveViewModel(parentItem, removeItem, tryNotify);
			RemoveChild(path, removeItem);
			if (parentItem != null)
			{
				List<CompCSFS> childList = entityChildrenMap[parentItem];
				if (childList.Remove(removeItem))
				{
					OnExitComponent(path, removeItem);
				}
			}

		}

		/// <summary>
		/// Recursively removes every descendant's children-map entry and calls OnExitComponent for
		/// each descendant, then removes this node's own entry. The node itself is not exited here.
		/// </summary>
		private void RemoveChild(string path, CompCSFS parent)
		{
			if (parent != null && entityChildrenMap.ContainsKey(parent))
			{
				List<CompCSFS> childList = entityChildrenMap[parent];
				foreach (CompCSFS c in childList)
				{
					RemoveChild(path, c);
					entityChildrenMap.Remove(c);
					OnExitComponent(path, c);
				}
				entityChildrenMap.Remove(parent);
			}
		}

		/// <summary>
		/// Finds the entity's UID by reverse lookup, calls OnExit and unregisters it. Nothing
		/// happens for a blank path or an entity that is not registered under that path.
		/// </summary>
		private void OnExitComponent(string path, CompCSFS removeItem)
		{
			if (!string.IsNullOrWhiteSpace(path) && uidEntityMap.ContainsKey(path) && uidEntityMap[path].ContainsValue(removeItem))
			{
				int uid = uidEntityMap[path].FirstOrDefault(X => X.Value == removeItem).Key;
				CompCSFS items = uidEntityMap[path].GetOrDefault(uid);
				if (items != null)
				{
					items.OnExit();
				}
				uidEntityMap[path].Remove(uid);
				FSLogger.DebugC("RemoveItem : %d1 -> %s1", uid, 0, 0, 0, 0, removeItem.ID);
			}
		}
	}
}
