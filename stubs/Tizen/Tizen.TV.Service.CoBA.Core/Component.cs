// Stand-in for the CoBA core's component: a node of the program's component tree. Run loads its
// children from its cache (each made by the component manager from its id, then told to the parent
// as AddCh) and updates its
// elements; each component is shown in the window's view tree as a TextLabel named by its id,
// holding its current element's JSON. When the host has loaded a presentation library (005), nothing is
// drawn here: the component is its entity, added, updated and removed through the library. A reload keeps
// the children whose id stays (moved to their new place, their own children reloaded), and inserts the new ones after their previous sibling.
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.BPI;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    public enum ChildEvent
    {
        UPDATE_VIEW_FIRST,
        UPDATE_VIEW,
        AddCh,
        SelCh,
        FocusedCh,
        FocusedChChanged,
    }

    /// <summary>A component's focus state.</summary>
    public enum Status
    {
        FOCUSED,
        LOSTFOCUS,
    }

    public class Component : Entity
    {
        protected ComponentControl m_control;
        private readonly List<Component> children = new List<Component>();
        private TextLabel view;
        private bool viewUpdated;
        private Component focusedChild;

        private static readonly List<Component> live = new List<Component>();


        private object node;
        /// <summary>The id the component was made from by its parent's reload, and the sibling it is inserted after (when inserted).</summary>
        private string madeFrom;
        private Component insertAfter;
        private bool inserted;

        /// <summary>The component's node in the presentation's page tree (without a presentation, the component itself).</summary>
        public object Node => node ?? this;
        public bool Valid { get; private set; }
        /// <summary>True for a component that stands in the tree without a view of its own.</summary>
        public bool IsVirtual { get; set; }

        public Component(Component parent, string classId, string instanceId)
        {
            Parent = parent;
            ClassID = classId;
            ID = string.IsNullOrEmpty(instanceId) ? classId : instanceId;
            InstanceID = instanceId;
            lock (live) { live.Add(this); }
        }

        /// <summary>The id of a component of the class with the instance id: "classId#instanceId".</summary>
        public static string ComponentID(string classId, string instanceId) => classId + "#" + instanceId;

        /// <summary>The components running now.</summary>
        internal static List<Component> Live()
        {
            lock (live) { return new List<Component>(live); }
        }

        public List<Component> ChildAll() => new List<Component>(children);

        public Status CurrentStatus { get; private set; } = Status.LOSTFOCUS;

        public void SetStatus(Status status) => CurrentStatus = status;

        /// <summary>The component's place among its parent's children, the parent's id and the children's count.</summary>
        public void PositionIndex(ref int index, ref string naviID, ref int count)
        {
            Component parent = Parent as Component;
            List<Component> siblings = parent?.children ?? new List<Component> { this };
            index = siblings.IndexOf(this);
            naviID = parent?.ID;
            count = siblings.Count;
        }

        /// <summary>Updates the component's elements and its children, and shows them in the view tree.</summary>
        public void UpdateAll()
        {
            UpdateElements();
            foreach (Component child in ChildAll()) child.UpdateAll();
            UpdateItem();
        }

        public virtual void Run(int syncCount = 0)
        {
            Valid = true;
            AddToPresentation();
            ReloadChild();
            UpdateElements();
            UpdateItem();
            Singleton<ComponentObserver>.GetInstance().Notify(CompNotifyType.RUN, this);
        }

        public virtual void OnExit()
        {
            Valid = false;
            // A child dropped from a running parent leaves the presentation's tree; a whole tree ending keeps its rows.
            if (node != null && (Parent as Component)?.Valid == true) BPIFactory.Presentation?.RemoveItem(node);
            node = null;
            lock (live) { live.Remove(this); }
            foreach (Component child in children) child.OnExit();
            children.Clear();
            view?.Unparent();
            view = null;
        }

        public virtual void OnChildEvent(ChildEvent type, Component comp)
        {
        }

        /// <summary>A component's selection (SelCh) or focus (FocusedCh, then FocusedChChanged when the parent's focused child changes) goes to its parent.</summary>
        internal override void ToParent(bool focused)
        {
            if (Parent is not Component parent) return;
            parent.OnChildEvent(focused ? ChildEvent.FocusedCh : ChildEvent.SelCh, this);
            if (!focused || parent.focusedChild == this) return;
            parent.focusedChild = this;
            parent.OnChildEvent(ChildEvent.FocusedChChanged, this);
        }

        /// <summary>Called before the component first runs.</summary>
        public virtual void OnPrepare()
        {
        }

        /// <summary>Called when the program is shown.</summary>
        public virtual void OnShow()
        {
        }

        /// <summary>Whether the component takes the focus, and at what priority.</summary>
        public virtual bool WantToFocus(ref int priority) => false;

        /// <summary>Whether the component takes a source added to home, and at what priority.</summary>
        public virtual bool WantToAddSource(ref int priority, string componentId) => false;

        public virtual void AddSource(string componentId, AddToHomeManager.AddToHomeFrom from)
        {
        }

        public virtual void AddSourceBG(string componentId, AddToHomeManager.AddToHomeFrom from)
        {
        }

        /// <summary>Whether the component takes an app added to home, and at what priority.</summary>
        public virtual bool WantToAddApp(ref int priority, string storeId) => false;

        public virtual void AddApp(string storeId)
        {
        }

        /// <summary>Makes the children from the ids the cache gives: a child whose id stays is kept, moved to its new
        /// place and reloads its own children; the others leave, each new one is made and inserted after its previous sibling. With a presentation, its
        /// stored children are then synced to these (none left: the children are cleared).</summary>
        /// <summary>A child made outside the cache (a package's category in the program's category), run and told to this one.</summary>
        internal void AddChild(Component child)
        {
            children.Add(child);
            child.OnPrepare();
            child.Run();
            OnChildEvent(ChildEvent.AddCh, child);
        }

        /// <summary>Makes the children again from the ids the cache gives.</summary>
        public void ReloadChild()
        {
            string[] items = null;
            if (m_control?.Cache == null || !m_control.Cache.GetItems(out items) || items == null) items = new string[0];
            var leaving = new List<Component>(children);
            var next = new List<Component>();
            foreach (string id in items)
            {
                Component kept = leaving.Find(c => c.madeFrom == id);
                leaving.Remove(kept);
                next.Add(kept);
            }
            bool clear = items.Length == 0 && children.Count > 0 && node != null && BPIFactory.Presentation != null;
            foreach (Component child in leaving)
            {
                if (clear) child.node = null;
                child.OnExit();
                children.Remove(child);
            }
            if (clear) BPIFactory.GetExtInstance().ClearChild(node);
            for (int i = 0; i < items.Length; i++)
            {
                Component previous = i > 0 ? children[i - 1] : null;
                Component child = next[i];
                if (child != null)
                {
                    if (children.IndexOf(child) != i)
                    {
                        children.Remove(child);
                        children.Insert(i, child);
                        if (node != null) BPIFactory.Presentation?.MoveItem(node, previous?.node, child.node);
                    }
                    child.ReloadChild();
                    continue;
                }
                child = Singleton<ComponentManager>.GetInstance().Create(this, items[i]);
                if (child == null) continue;
                child.madeFrom = items[i];
                child.insertAfter = previous;
                child.inserted = i < children.Count;
                children.Insert(i, child);
                child.Run();
                OnChildEvent(ChildEvent.AddCh, child);
            }
            if (children.Count > 0 && node != null && BPIFactory.Presentation != null) BPIFactory.GetExtInstance().SyncChildList(node);
            Singleton<ComponentObserver>.GetInstance().Notify(CompNotifyType.RELOAD_VIEW, this);
        }

        public void UpdateElements()
        {
            if (Elements == null) return;
            foreach (Element element in Elements) element.Update();
        }

        /// <summary>With a presentation library: the component's entity, added under its parent's.</summary>
        private void AddToPresentation()
        {
            if (node != null || BPIFactory.Presentation == null) return;
            object parentNode = (Parent as Component)?.node;
            node = inserted && parentNode != null ? BPIFactory.Presentation.InsertItem(parentNode, insertAfter?.node, this) : BPIFactory.Presentation.AddItem(parentNode, this);
        }

        /// <summary>Shows the component (and its children) in the view tree, or updates its entity in the presentation.</summary>
        public void UpdateItem()
        {
            if (BPIFactory.Presentation != null)
            {
                AddToPresentation();
                BPIFactory.Presentation.UpdateItem(node, this);
            }
            else if (view == null)
            {
                view = new TextLabel { Name = ID };
                View parentView = (Parent as Component)?.view;
                if (parentView != null) parentView.Add(view);
                else Window.Instance?.Add(view);
            }
            if (view != null) view.Text = CurrentElement?.UIJson ?? "";
            foreach (Component child in children)
            {
                if (view != null && child.view != null && child.view.GetParent() != view) view.Add(child.view);
            }
            (Parent as Component)?.OnChildEvent(viewUpdated ? ChildEvent.UPDATE_VIEW : ChildEvent.UPDATE_VIEW_FIRST, this);
            viewUpdated = true;
        }
    }
}
