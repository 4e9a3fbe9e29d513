/*
 * Caches entities by UID together with the view's last reported position of each and the focused
 * UID, all behind one lock. The DB side adds, updates and deletes entries, while the view reports
 * positions and focus through SetPosInfo and SetFocusedID and sends show, hide, focus, selection,
 * menu and move events that the On* methods pass to the cached entity. Lookups hold the lock only
 * to read, so entity handlers run outside it. Init clears all three pieces of state.
 */
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    /// <summary>
    /// The entities written to the DB, by UID, with the view's last reported position of each and
    /// the focused UID. Events that the view sends for a UID reach its entity here; a UID that is
    /// not cached is not handled, and the caller falls back to NotFoundEntityHandler.
    /// </summary>
    internal class EntityCache : Singleton<EntityCache>
    {
        private readonly object cacheLock = new object();
        /// <summary>
        /// A UID can be cached with no position, and SetPosInfo can record a position for a UID
        /// with no entity.
        /// </summary>
        private readonly Dictionary<int, ImplEntity> entities = new Dictionary<int, ImplEntity>();
        private readonly Dictionary<int, (int layer, int item)> positions = new Dictionary<int, (int layer, int item)>();
        /// <summary>
        /// -1 means no focus; DeleteEntity resets it when the focused UID is removed.
        /// </summary>
        private int focusedID = -1;

        public NotFoundEntityHandler NotFoundEntityHandler { get; set; }
        public MenuSelectedHandler MenuSelectedHandler { get; set; }

        public void Init()
        {
            lock (cacheLock)
            {
                entities.Clear();
                positions.Clear();
                focusedID = -1;
            }
        }

        public void AddEntity(int UID, Entity entity)
        {
            lock (cacheLock)
            {
                // Replaces any entry for the UID; CheckForAddEntity runs after the lock is
                // released.
                entities[UID] = new ImplEntity { UID = UID, entity = entity };
            }
            Singleton<CompEventHandler>.GetInstance().CheckForAddEntity(UID);
        }

        public void UpdateEntity(int UID, Entity entity)
        {
            lock (cacheLock)
            {
                // Updates the existing ImplEntity in place, so holders of it see the new entity;
                // an unknown UID is added, but without the CheckForAddEntity call AddEntity makes.
                if (entities.TryGetValue(UID, out ImplEntity cached)) cached.entity = entity;
                else entities[UID] = new ImplEntity { UID = UID, entity = entity };
            }
        }

        public void DeleteEntity(int UID)
        {
            lock (cacheLock)
            {
                entities.Remove(UID);
                positions.Remove(UID);
                if (focusedID == UID) focusedID = -1;
            }
        }

        public ImplEntity GetEntity(int UID)
        {
            lock (cacheLock)
            {
                return entities.TryGetValue(UID, out ImplEntity cached) ? cached : null;
            }
        }

        private Entity Find(string strUID)
        {
            // NumberStyles.Any with the invariant culture accepts forms such as " 1,024 " (1024);
            // text that doesn't parse gives null, and the event methods then return false.
            if (!int.TryParse(strUID, NumberStyles.Any, CultureInfo.InvariantCulture, out int UID)) return null;
            return GetEntity(UID)?.entity;
        }

        public string GetEntityComponentID(string strUID) => Find(strUID)?.ID;

        public void SetPosInfo(int UID, int layerIndex, int itemIndex)
        {
            lock (cacheLock) positions[UID] = (layerIndex, itemIndex);
        }

        /// <summary>-1, -1 when the view has reported no position for the UID.</summary>
        public void GetPosInfo(int UID, out int layerIndex, out int itemIndex)
        {
            lock (cacheLock)
            {
                // E.g. SetPosInfo(5, 2, 3) then GetPosInfo(5) gives 2, 3; a UID never set, or
                // since deleted, gives -1, -1.
                var pos = positions.TryGetValue(UID, out var p) ? p : (-1, -1);
                layerIndex = pos.Item1;
                itemIndex = pos.Item2;
            }
        }

        /// <summary>The position of the UID when it has the focus; -1, -1 otherwise.</summary>
        public void GetFocusInfo(int UID, out int layerIndex, out int itemIndex)
        {
            layerIndex = -1;
            itemIndex = -1;
            // E.g. with UID 5 focused at 2, 3, GetFocusInfo(5) gives 2, 3 and GetFocusInfo(6)
            // gives -1, -1.
            if (focusedID == UID) GetPosInfo(UID, out layerIndex, out itemIndex);
        }

        public void SetFocusedID(int UID)
        {
            lock (cacheLock) focusedID = UID;
        }

        /// <summary>
        /// With no focus (-1) this is null, unless an entity was cached under UID -1.
        /// </summary>
        public Entity FocusEntity() => GetEntity(focusedID)?.entity;

        public void OnShow(int UID) => GetEntity(UID)?.entity?.OnShow();

        public void OnHide(int UID) => GetEntity(UID)?.entity?.OnHide();

        public void OnFocused(int UID, bool focused)
        {
            var entity = GetEntity(UID)?.entity;
            // An uncached UID does nothing either way.
            if (focused) entity?.Focus();
            else entity?.OnUnfocused();
        }

        public void OnUnfocused(int UID) => GetEntity(UID)?.entity?.OnUnfocused();

        /// <summary>The element at elementIndex (none when out of range) goes to the entity.</summary>
        public bool OnSelected(string strUID, int elementIndex)
        {
            Entity entity = Find(strUID);
            if (entity == null) return false;
            Element[] elements = entity.Elements;
            // E.g. with three elements, index 2 selects the last, while 3 or -1 selects null;
            // either way it returns true because the entity was found.
            entity.Select(elements != null && elementIndex >= 0 && elementIndex < elements.Length ? elements[elementIndex] : null);
            return true;
        }

        public bool OnMenuSelected(string strUID, int menuIndex)
        {
            Entity entity = Find(strUID);
            if (entity == null) return false;
            entity.OnMenuSelected(menuIndex);
            return true;
        }

        public bool OnMove(string strUID, int from, int to)
        {
            Entity entity = Find(strUID);
            if (entity == null) return false;
            entity.OnMove(from, to);
            return true;
        }
    }
}
