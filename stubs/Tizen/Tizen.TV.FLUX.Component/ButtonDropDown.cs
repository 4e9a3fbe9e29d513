// Stand-in for the TV UI framework's drop-down button: a button showing the chosen option's text,
// with its option list below it (a child, shown by ShowListOption); a click on an option raises
// ListOptionItemClickEvent.
namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Keeps one hidden ListOption child; ShowListOption shows it and focuses group 0 at
    /// ListOptionFocusedItemIndex, and its item clicks are re-raised from this button as
    /// ListOptionItemClickEvent.
    /// </summary>
    public class ButtonDropDown : Component
    {
        public enum IndicatorDirectionType
        {
            Down,
            Up,
            Left,
            Right,
        }

        public enum ListOptionTypes
        {
            Normal,
            Wrap,
            Default,
        }

        private readonly ListOption listOption = new ListOption { Name = "ListOption" };

        public event global::System.EventHandler<ListBase.ItemClickEventArgs> ListOptionItemClickEvent;

        public ListOptionTypes ListOptionType { get; set; }

        public int ListOptionFocusedItemIndex { get; set; }

        public ListOption GetListOption() => listOption;

        public void UpdateListOptionData(global::System.Collections.Generic.List<ListOption.ItemData> data) => listOption.ResetData(data);

        public void ShowListOption()
        {
            listOption.Show();
            listOption.SetFocusTo(0, ListOptionFocusedItemIndex);
        }

        public void HideListOption() => listOption.Hide();

        public IndicatorDirectionType IndicatorDirection { get; set; }
        public int ListOptionItemHeight { get; set; }
        public int ListOptionMaxWrapItemNum { get; set; }

        public ButtonDropDown(string preset = "C_ButtonDropDown_01")
        {
            Preset = preset;
            Focusable = true;
            listOption.Hide();
            Add(listOption);
            listOption.ItemClickEvent += (sender, e) => ListOptionItemClickEvent?.Invoke(this, e);
        }

        public string Text { get; set; } = "";

        internal override string TreeText => Text;
    }
}
