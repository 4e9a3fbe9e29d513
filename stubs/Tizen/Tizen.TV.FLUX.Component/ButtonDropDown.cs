// Stand-in for the TV UI framework's drop-down button: a button showing the chosen option's text,
// with its option list below it (a child, shown by ShowListOption); a click on an option raises
// ListOptionItemClickEvent.
namespace Tizen.TV.FLUX.Component
{
    public class ButtonDropDown : Component
    {
        public enum IndicatorDirectionType
        {
            Down,
            Up,
            Left,
            Right,
// Stand-in for the TV UI framework's drop-down button: a button with a text and a list of options
// (a ListOption child, hidden until shown); a click on an option raises ListOptionItemClickEvent.
using System;

namespace Tizen.TV.FLUX.Component
{
    public class ButtonDropDown : ButtonBase
    {
        public enum IndicatorDirectionType
        {
            Up,
            Down,
        }

        public enum ListOptionTypes
        {
            Normal,
            Wrap,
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
            Default,
        }

        private readonly ListOption listOption;

        public ButtonDropDown(string preset) : base(preset)
        {
            listOption = new ListOption();
            listOption.ItemClickEvent += (s, e) => ListOptionItemClickEvent?.Invoke(this, e);
            listOption.Hide();
            Add(listOption);
        }

        public event EventHandler<ListBase.ItemClickEventArgs> ListOptionItemClickEvent;

        public string Text { get; set; }
        public IndicatorDirectionType IndicatorDirection { get; set; }
        public ListOptionTypes ListOptionType { get; set; }
        public int ListOptionItemHeight { get; set; }
        public int ListOptionMaxWrapItemNum { get; set; }

        public ListOption GetListOption() => listOption;

        public void ShowListOption() => listOption.Show();

        public void HideListOption() => listOption.Hide();
    }
}
