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
