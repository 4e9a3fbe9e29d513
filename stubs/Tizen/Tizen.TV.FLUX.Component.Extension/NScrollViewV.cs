// Stand-in for the TV UI framework's vertical scroll view.
namespace Tizen.TV.FLUX.Component.Extension
{
    public class NScrollViewV : NScrollView
    {
        public NScrollViewV(string preset = "P_NScrollViewV_01") : base(preset)
        {
        }

        /// <summary>Up and Down that no handler consumed put the focus on the row before or after the focused one.</summary>
        internal override bool OnKeyNotConsumed(Tizen.NUI.Key key)
        {
            int step = key.State != Tizen.NUI.Key.StateType.Down ? 0 : key.KeyPressedName == "Down" ? 1 : key.KeyPressedName == "Up" ? -1 : 0;
            Tizen.NUI.BaseComponents.View row = step == 0 ? null : ItemAfter(Tizen.NUI.FocusManager.Instance.GetCurrentFocusView(), step);
            return row != null ? Tizen.NUI.FocusManager.Instance.Focus(row) : base.OnKeyNotConsumed(key);
        }
    }
}
