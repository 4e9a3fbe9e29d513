// Stand-in for the TV UI framework's component base: unit sizes, layout parameters, a disabled
// state, and the key handler each component gets (OnKeyEvent).
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace Tizen.TV.FLUX.Component
{
    public class ComponentBase : FluxView
    {

        /// <summary>Raised when the component is laid out again (UpdateLayout).</summary>
        public event global::System.EventHandler Relayout;

        private bool inRelayout;

        /// <summary>The size the layout pass last raised Relayout for (a pass raises it again only when the size changed).</summary>
        private string laidOutSize;

        /// <summary>A handler that lays the component out again while it runs raises no second event.</summary>
        protected void RaiseRelayout()
        {
            if (inRelayout) return;
            inRelayout = true;
            try { Relayout?.Invoke(this, global::System.EventArgs.Empty); }
            finally { inRelayout = false; }
        }

        public ComponentBase()
        {
            KeyEvent += OnKeyEvent;
        }

        /// <summary>Whether touch and gesture events go to the component and its parent; kept.</summary>
        public bool DispatchTouchEvents { get; set; } = true;
        public bool DispatchGestureEvents { get; set; } = true;
        public bool DispatchParentGestureEvents { get; set; } = true;

        /// <summary>True when the component is shown and so are its parents up to the given root.</summary>
        public bool IsOnScreen(View root)
        {
            for (View v = this; v != null; v = v.GetParent())
            {
                if (!v.Visibility) return false;
                if (v == root) return true;
            }
            return root == null;
        }

        /// <summary>Takes the child out of the component.</summary>
        public void Detach(View child)
        {
            if (child != null && child.GetParent() == this) Remove(child);
        }

        /// <summary>The unit position inside the given ancestor: the sum of the positions up to it.</summary>
        public UnitPosition GetRelativePosition(View ancestor)
        {
            int x = 0, y = 0;
            for (View v = this; v != null && v != ancestor; v = v.GetParent() as View)
            {
                if (v is FluxView f && f.UnitPosition != null)
                {
                    x += f.UnitPosition.X;
                    y += f.UnitPosition.Y;
                }
            }
            return new UnitPosition(x, y);
        }

        public UnitSize MinimumUnitSize { get; set; }
        public UnitSize MaximumUnitSize { get; set; }
        public FluxLayoutParam LayoutParam { get; set; } = new FluxLayoutParam();
        public bool Disabled { get; set; }
        /// <summary>The layout weight: LayoutParam's.</summary>
        public int Weight
        {
            get => LayoutParam.Weight;
            set => LayoutParam.Weight = value;
        }
        public Extents UnitPadding { get; set; }
        public string ThemeBackgroundColorPreset { get; set; }
        public string ThemeBackgroundColorChip { get; set; }
        public string ThemeOverlayColorChip { get; set; }
        public string Preset { get; protected set; }
        public ThemeColorCollection ThemeColor { get; } = new ThemeColorCollection();
        public Extents UnitMargin { get; set; }

        /// <summary>Another view attached to this one (a tooltip): shown with it in the tree.</summary>
        public void Attach(View view) => Add(view);
        public string BackgroundImage { get; set; }
        public string ThemeTextColorPreset { get; set; }
        public Vector4 UnitCornerRadius { get; set; }
        public bool IsScalable { get; set; }
        public bool InheritIsScalable { get; set; }
        public bool BackgroundEnabled { get; set; }

        public void ClearBackground()
        {
            BackgroundImage = null;
            ThemeBackgroundColorChip = null;
        }

        public void SetColorMode(ColorMode mode)
        {
        }

        /// <summary>Lays out the component; the components it holds are laid out in the loop's next
        /// pass (each raises Relayout then when its size changed), as a renderer's layout pass runs after the update.</summary>
        public virtual void UpdateLayout()
        {
            RaiseRelayout();
            global::Tizen.Applications.MainLoop.Post(() => LayOutChildren(this));
        }

        private static void LayOutChildren(View view)
        {
            foreach (var child in new global::System.Collections.Generic.List<View>(view.Children))
            {
                if (child is ComponentBase component)
                {
                    string size = component.UnitSize?.Width + "x" + component.UnitSize?.Height;
                    if (component.laidOutSize != size) { component.laidOutSize = size; component.RaiseRelayout(); }
                    LayOutChildren(component);
                }
                else LayOutChildren(child);
            }
        }

        protected virtual void OnHighContrastChanged(object sender, global::System.EventArgs e)
        {
        }

        /// <summary>A named part of the component, where its preset has one.</summary>
        public virtual ComponentBase GetElement(string name) => FindChildByName(name) as ComponentBase;

        protected virtual bool OnKeyEvent(object sender, View.KeyEventArgs e) => false;

        /// <summary>The component's own handling of a key; true when it used the key.</summary>
        public virtual bool OnKey(Key key) => false;

        public virtual void OnFocusGained()
        {
        }

        public virtual void OnFocusLost()
        {
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (!disposed) KeyEvent -= OnKeyEvent;
            base.Dispose(type);
        }
    }
}
