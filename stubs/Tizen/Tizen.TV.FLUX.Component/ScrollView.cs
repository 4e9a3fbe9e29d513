// Stand-in for the TV UI framework's scroll view: Up/Down move its content by GetScrollAmount; focus given to it goes into its content's focusable parts.
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class ScrollView : Component
    {
        public Extents ClippingOffset { get; set; }

        /// <summary>Raised when a scroll ends; nothing scrolls here, so only RequestChildOnScreen raises it.</summary>
        public event global::System.EventHandler ScrollFinished;

        public ScrollView(string direction = "Vertical")
        {
            Direction = direction;
            Focusable = true;
            FocusGained += (sender, e) => MoveFocusIntoContent();
        }

        /// <summary>Focus given to a scroll view whose content has focusable parts (lists, buttons) moves to the first of them.</summary>
        private void MoveFocusIntoContent()
        {
            var parts = new global::System.Collections.Generic.List<View>();
            CollectFocusable(parts, Visibility);
            if (parts.Count > 0) FocusManager.Instance.SetCurrentFocusView(parts[0]);
        }

        public string Direction { get; }

        public override bool OnKey(Key key)
        {
            if (key.State != Key.StateType.Down || ChildCount == 0) return false;
            if (key.KeyPressedName != "Up" && key.KeyPressedName != "Down") return false;
            View content = GetChildAt(0);
            Vector2 amount = GetScrollAmount(key.KeyPressedName, content);
            if (amount == null) return false;
            content.PositionX += amount.X;
            content.PositionY += amount.Y;
            return true;
        }

        public void RequestChildOnScreen(FluxView child, bool flagMotion)
        {
            ScrollFinished?.Invoke(this, global::System.EventArgs.Empty);
        }

        protected virtual Vector2 GetScrollAmount(string direction, View content) => null;
    }
}
