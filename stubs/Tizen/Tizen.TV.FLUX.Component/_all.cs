using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
//> Stand-in for the TV UI framework's component: a component base with an Execute event (Return on it).
    public class Component : ComponentBase
    {
        public class ExecuteEventArgs : EventArgs
        {
        }

        public event EventHandler<ExecuteEventArgs> Execute;

        public string ThemeBackgroundColorChip { get; set; }


        public string BackgroundImage { get; set; }

        protected override bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return" && Execute != null && !Disabled)
            {
                Execute(this, new ExecuteEventArgs());
                return true;
            }
            return false;
        }
    }

//> Stand-in for the TV UI framework's button base: capsule shapes.
    public class ButtonBase : Component
    {
        public enum CapsuleTypes
        {
            NONE,
            BOTH,
            PAIR,
            Adaptive,
        }
    }

//> Stand-in for the TV UI framework's icon button: its icon URL shows in the printed tree.
    public class ButtonBasicIcon : ButtonBase
    {
        public ButtonBasicIcon(string presetName = "C_ButtonBasicIcon_01", string name = null)
        {
            Preset = presetName;
            if (name != null) Name = name;
            Focusable = true;
        }

        public string IconResourceURL { get; set; } = "";

        internal override string TreeUrl => IconResourceURL;
    }

//> Stand-in for the TV UI framework's tooltip: a label attached to a component.
    public class Tooltip : Component
    {
        public enum ArrowImagePosition
        {
            TOP,
            BOTTOM,
            LEFT,
            RIGHT,
        }

        public Tooltip(string presetName = null, string name = null)
        {
            Preset = presetName;
            if (name != null) Name = name;
        }

        public string Label { get; set; } = "";
        public int MultiLineMaxWidth { get; set; }

        internal override string TreeText => Label;
    }

//> Stand-in for the TV UI framework's divider line.
    public class Divider : Component
    {
        public Divider(string presetName = null)
        {
            Preset = presetName;
        }
    }

//> Stand-in for the TV UI framework's loading animation.
    public class Loading : Component
    {
        public Loading(string presetName = null)
        {
            Preset = presetName;
        }
    }

//> Stand-in for the TV UI framework's selection component: Return toggles its check state and raises StateChangeEvent.
    public class Selection : Component
    {
        public class StateChangeEventArgs : EventArgs
        {
            public bool CheckState { get; set; }
        }

        public event EventHandler<StateChangeEventArgs> StateChangeEvent;

        public bool CheckState { get; set; }

        internal override string TreeText => CheckState ? "on" : "off";

        protected override bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return" && !Disabled)
            {
                CheckState = !CheckState;
                StateChangeEvent?.Invoke(this, new StateChangeEventArgs { CheckState = CheckState });
                return true;
            }
            return base.OnKeyEvent(sender, e);
        }
    }

//> Stand-in for the TV UI framework's on/off switch.
    public class Switch : Selection
    {
        public Switch(string presetName = null)
        {
            Preset = presetName;
            Focusable = true;
        }
    }

//> Stand-in for the TV UI framework's popup base: title, buttons and their events.
    public class PopupBase : Component
    {
        public class ButtonEventArgs : EventArgs
        {
            public int ButtonIndex { get; set; }
            public string ButtonText { get; set; }
        }

        public event EventHandler<ButtonEventArgs> ButtonEvent;

        public string Title { get; set; } = "";

        internal override string TreeText => Title;

        protected void RaiseButtonEvent(int index, string text)
        {
            ButtonEvent?.Invoke(this, new ButtonEventArgs { ButtonIndex = index, ButtonText = text });
        }
    }

//> Stand-in for the TV UI framework's bottom popup.
    public class PopupBottom : PopupBase
    {
        public PopupBottom(string presetName = null)
        {
            Preset = presetName;
        }
    }

//> Stand-in for the TV UI framework's wide input field: its text shows in the printed tree.
    public class InputFieldWide : Component
    {
        public InputFieldWide(string presetName = null)
        {
            Preset = presetName;
            Focusable = true;
        }

        public string Text { get; set; } = "";
        public string IconResourceURL { get; set; }

        internal override string TreeText => Text;
    }

//> Stand-in for the TV UI framework's grid unit position.
    public class UnitPosition
    {
        public UnitPosition(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; set; }
        public int Y { get; set; }
    }

//> Stand-in for the TV UI framework's list base: a list of components that a bridge fills.
    public class ListBase : Tizen.TV.FLUX.Component.Extension.NList
    {
        public ListBase(string presetName = null) : base(presetName)
        {
        }
    }

//> Stand-in for the TV UI framework's horizontal list.
    public class ListH : ListBase
    {
        public ListH(string presetName = null) : base(presetName)
        {
        }
    }
//> Stand-in for the TV UI framework's list adapter base: the list asks it for groups, items and their views.
    public abstract class Bridge
    {
        internal Action Changed;

        public virtual string GetItemViewType(int groupIndex, int itemIndex) => "";
        public virtual Component OnCreateItemView(string viewType) => null;
        public virtual void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
        }
        public virtual void OnUnBindItemView(string itemViewType, Component itemView)
        {
        }
        public virtual void OnDestroyItemView(Component tile)
        {
        }
        public virtual Component OnCreateGroupTitle(string titleType) => null;
        public virtual void OnBindGroupTitle(Component titleView, int groupIndex)
        {
        }
        public virtual void OnDestroyGroupTitle(Component titleView)
        {
        }
        public virtual int GetGroupCount() => 0;
        public virtual int GetItemCount(int groupIndex) => 0;
        public virtual string GetTitleText(int groupIndex) => "";
        public virtual void GetTitleTextProperty(int groupIndex, Dictionary<string, object> propertyMap)
        {
        }
        public virtual UnitSize GetItemSize(int groupIndex, int itemIndex, string state) => new UnitSize(0, 0);
        public virtual UnitSize ExpectedItemUnitSize(int groupIndex, int itemIndex) => new UnitSize(0, 0);
        public virtual int GetExpectedWidth(int groupIndex, int itemIndex) => 0;

        public void NotifyDataReset(bool resetFocus = false) => Changed?.Invoke();
        public void NotifyDataChanged(int groupIndex, int itemIndex, int count) => Changed?.Invoke();
        public void NotifyDataInserted(int groupIndex, int itemIndex, int count, bool a = false, bool b = false) => Changed?.Invoke();
        public void NotifyDataRemoved(int groupIndex, int itemIndex, int count, bool a = false) => Changed?.Invoke();
    }

//> Stand-in for the TV UI framework's scroll-view adapter base: items are components, with a scroll type each.
    public abstract class ScrollViewBridge : Bridge
    {
        public virtual ComponentBase OnCreateItem(string viewType) => null;
        public virtual void OnBindItem(ComponentBase itemView, int groupIndex, int itemIndex)
        {
        }
        public virtual void OnDestroyItem(ComponentBase itemView)
        {
        }
        public virtual ScrollTypes GetScrollType(int groupIndex, int itemIndex) => ScrollTypes.Focus;
        public virtual int GetUnitOffset(int groupIndex, int itemIndex) => 0;
        public virtual bool IsItemUnbindable(int groupIndex, int itemIndex) => true;
        public virtual bool IsItemFocusable(int groupIndex, int itemIndex) => true;
    }

//> Stand-in for the TV UI framework's scroll types of a scroll-view item.
    public enum ScrollTypes
    {
        Focus,
        Snap,
        Each,
        Partial,
        NoScroll,
        UnitOffset,
    }

}
