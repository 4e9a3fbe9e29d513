// Stand-in for the TV UI framework's tab bar: one text tile per tab; Left/Right (Up/Down for a
// vertical bar) move between the tabs and raise a FocusChanged tab event with { from, to }.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class Tab : Component
    {
        public enum EventTypes
        {
            FocusChanged,
        }

        public class TabItemData
        {
            public TabItemData(string text, string iconUrl, string preset)
            {
                Text = text;
                IconUrl = iconUrl;
                Preset = preset;
            }

            public string Text { get; }
            public string IconUrl { get; }
            public string Preset { get; }
        }

        public class TabEventArgs : EventArgs
        {
            public EventTypes EventType { get; set; }
            /// <summary>{ tab that lost focus, tab that got it }.</summary>
            public int[] index = new int[2];
        }

        private readonly List<TextTileSingleLine> tabs = new List<TextTileSingleLine>();
        private int focused = -1;

        public Tab(string preset = "")
        {
            Preset = preset;
        }

        public event EventHandler<TabEventArgs> TabEvent;

        public int TabItemCount => tabs.Count;
        public UnitSize TabItemSize { get; set; } = new UnitSize(0, 0);
        public bool NavigationKeyConsumeEnabled { get; set; } = true;

        public void AddTabItem(TabItemData data)
        {
            var tile = new TextTileSingleLine(data.Preset) { MainText = data.Text, Name = "Tab" + tabs.Count };
            tabs.Add(tile);
            Add(tile);
        }

        public void SetFocusTo(int index)
        {
            if (index < 0 || index >= tabs.Count) return;
            int from = focused;
            focused = index;
            FocusManager.Instance.SetCurrentFocusView(tabs[index]);
            var args = new TabEventArgs { EventType = EventTypes.FocusChanged };
            args.index[0] = from;
            args.index[1] = index;
            TabEvent?.Invoke(this, args);
        }

        protected override bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down || focused < 0) return false;
            bool vertical = Preset != null && Preset.Contains("TabV");
            string next = vertical ? "Down" : "Right";
            string previous = vertical ? "Up" : "Left";
            if (e.Key.KeyPressedName == next && focused + 1 < tabs.Count)
            {
                SetFocusTo(focused + 1);
                return true;
            }
            if (e.Key.KeyPressedName == previous && focused > 0)
            {
                SetFocusTo(focused - 1);
                return true;
            }
            return false;
        }
    }
}
