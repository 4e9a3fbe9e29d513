// Stand-in for the TV UI framework's component base: unit sizes, layout parameters, a disabled
// state, and the key handler each component gets (OnKeyEvent).
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class ComponentBase : FluxView
    {
        public ComponentBase()
        {
            KeyEvent += OnKeyEvent;
        }

        public bool Disabled { get; set; }
        public string Preset { get; protected set; }
        public ThemeColorCollection ThemeColor { get; } = new ThemeColorCollection();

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
