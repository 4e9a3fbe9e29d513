/*
 * Widget classes for the nudge UI, built on FLUX components. ButtonText raises ClickedEvent when
 * Return is pressed on an enabled button, and on focus it speaks a one-shot PlayText through TTS.
 * NudgeCheckBox toggles Checked on Return, invokes ClickAction, and announces its checked state
 * when focused. NudgeLayout keeps a name-to-view dictionary so children can be added, removed,
 * found by name or reached through nested layouts with Select. Its DisposeAll tears down widget
 * children recursively. NudgeTextBox remembers its theme color chip so that a focus chip can
 * replace it on focus and be restored on focus loss.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.TV.System;
using Tizen.Applications;
using TextResources;
using System.Collections.Generic;
using Tizen.TV.Logger;

namespace NudgeService.Common.Widget
{
    public class OnButtonClickEventArgs : System.EventArgs
    {

        public OnButtonClickEventArgs()
        {
        }
    }

    public class ButtonText : ButtonBasicText
    {
        /// <summary>
        /// Raised only from OnKeyEvent. Dispose drops every subscriber.
        /// </summary>
        public event EventHandler<OnButtonClickEventArgs> ClickedEvent = null;
        /// <summary>
        /// Consumed once. OnFocusGained speaks it and then clears it, so a new value must be set
        /// before each focus that should announce it.
        /// </summary>
        private string playText = "";
        public string PlayText
        {
            set
            {
                playText = value;
                Logger.Info("playText = " + playText);
            }
        }

        /// <summary>
        /// A minimum unit size of 1x1 is set so that layouts can size the button down to one unit.
        /// </summary>
        public ButtonText(string style = "C_ButtonBasicText_01")
        : base(style)
        {
            FocusGained += OnFocusGained;
            Focusable = true;

            MinimumUnitSize = new UnitSize(1, 1);
        }

        protected override void Dispose(DisposeTypes type)
        {
            Logger.Info("");

            // Subscribers are removed on every dispose path, but the focus handler is detached
            // only on an explicit dispose.
            ReleaseAllEvent();

            ClickedEvent = null;

            if (type == DisposeTypes.Explicit)
            {
                FocusGained -= OnFocusGained;
            }

            base.Dispose(type);
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            Logger.Info("");
            // Raising the button to the top keeps the focused button drawn above its siblings.
            RaiseToTop();

            string ttsText = "";

            if (playText != "")
            {
                ttsText = Util.ConcatTtsText(ttsText, playText);
                playText = "";
            }

            // When playText was empty, Play receives an empty string.
            TtsWrapper.Instance.Play(ttsText);
        }

        public void ReleaseAllEvent()
        {
            if (ClickedEvent != null)
            {
                // The invocation list is copied into an array first, so removing delegates does
                // not disturb the loop.
                Delegate[] array = ClickedEvent.GetInvocationList();
                foreach (var del in array)
                {
                    ClickedEvent -= del as EventHandler<OnButtonClickEventArgs>;

                }
            }
        }

        public void OnLanguageChanged(Object obj)
        {
            Logger.Info("");
            bool languageChanged = (bool)obj;
        }

        protected override bool OnKeyEvent(object sender, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            Logger.Info("");
            // Only a key-down of Return on an enabled button is consumed. Any other key returns
            // false, so it passes on to other handlers.
            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Info("OnKeyEvent, key name: " + e.Key.KeyPressedName + ", Disabled = " + Disabled.ToString());

                if (e.Key.KeyPressedName == "Return" && !Disabled)
                {
                    ClickedEvent?.Invoke(this, new OnButtonClickEventArgs());
                    return true;
                }

            }

            return false;
        }
    }

    class NudgeCheckBox : TextTileSingleLine
    {
        public delegate void ClickHanlder(object obj);
        /// <summary>
        /// Invoked after Checked is flipped, so the handler sees the new value.
        /// </summary>
        public ClickHanlder ClickAction { get; set; }

        public NudgeCheckBox(UnitSize size, string title, bool defaultValue, string preset = "C_TextTileSingleLine_02") : base(preset, true)
        {
            UnitSize = size;
            MainText = title;


            
            // The null-conditional hides these elements only if the preset defines them.
            GetElement("SubText1")?.Hide();
            GetElement("MainImage")?.Hide();

            CheckBoxVisibility = true;

            Checked = defaultValue;

            KeyEvent += OnKeyEvent;
            FocusGained += OnFocusGained;

            UpdateLayout();
        }

        protected bool OnKeyEvent(object obj, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Info("OnKeyEvent, key name: " + e.Key.KeyPressedName);

                if (e.Key.KeyPressedName == "Return" && !Disabled)
                {
                    // For example, Checked false plus Return sets it true, and then ClickAction
                    // runs.
                    Checked = !Checked;
                    ClickAction?.Invoke(this);
                    return true;
                }
            }

            return false;
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            // The phrase reflects Checked at focus time: the checkbox label plus the checked or
            // unchecked text.
            string toSay = " "  + TextResources.TextResources.Resources.TV_SID_CHECKBOX_ACC + " " +
                (this.Checked ? TextResources.TextResources.Resources.TV_SID_CHECKED : TextResources.TextResources.Resources.TV_SID_UNCHECKED_KR_UN) + " " ;
            TtsWrapper.Instance.Play(toSay);
            Logger.Start();
        }
        
        protected override void Dispose(DisposeTypes type)
        {
            Logger.Info("");
            if (type == DisposeTypes.Explicit)
            {
                KeyEvent -= OnKeyEvent;
                FocusGained -= OnFocusGained;
            }
            base.Dispose(type);
        }
    }

    public class NudgeLayout : Layout
    {

        /// <summary>
        /// Created lazily by AddView or RemoveView. It holds only views added by name through
        /// AddView or the indexer.
        /// </summary>
        private Dictionary<string, View> childViews;

        public NudgeLayout(LayoutTypes value) : base(value)
        {
            MinimumUnitSize = new UnitSize(1, 1);
        }

        public NudgeLayout(LayoutTypes value, string name, UnitSize size, ResizePolicyTypes widthPolicy, ResizePolicyTypes heightPolicy, Aligns align)
            : base(value)
        {
            Name = name;
            UnitSize = size;
            ((LayoutItemParam)LayoutParam).WidthResizePolicy = widthPolicy;
            ((LayoutItemParam)LayoutParam).HeightResizePolicy = heightPolicy;
            LayoutParam.Align = align;
        }

        public void DisposeAll()
        {
            Logger.Start();
            // Walks from the last child down to the first, so removing a child never shifts the
            // indices still to be visited. Decrementing before reading keeps the unsigned index
            // from going below zero.
            uint idx = ChildCount;
            while (idx != 0)
            {
                idx--;
                View child = GetChildAt(idx);

                if (child != null)
                {
                    Logger.Info(string.Format("Child Type : {0}  {1}", child.GetType(), child.Name));

                    // Children whose type namespace is non-null and fails the
                    // Util.IsTextStartsWithEN check against "NudgeService.Common.Widget" are left
                    // attached and not disposed.
                    if (child.GetType().Namespace != null && !Util.IsTextStartsWithEN(child.GetType().Namespace, "NudgeService.Common.Widget"))
                        continue;

                    if (child is NudgeLayout || child.GetType().IsSubclassOf(typeof(NudgeLayout)))
                    {
                        NudgeLayout childLayout = child as NudgeLayout;
                        // Nested layouts empty their own children before they are removed and
                        // disposed.
                        childLayout?.DisposeAll();
                    }

                    this.Remove(child);
                    child.Dispose();
                    child = null;
                }
            }
        }

        public void AddView(string name, View value)
        {
            if (childViews == null)
                childViews = new Dictionary<string, View>();

            // A null value is ignored and nothing is registered under that name.
            if (value != null)
            {
                value.Name = name;
                this.Add(value);
                UpdateLayout();
                childViews[name] = value;
            }
        }

        public void RemoveView(string name)
        {
            if (childViews == null)
                childViews = new Dictionary<string, View>();

            if (childViews.ContainsKey(name))
            {
                // The view is detached from the layout but not disposed, so the caller still owns
                // it.
                this.Remove(childViews[name]);
                childViews.Remove(name);
                Logger.Info("Remove " + name);
            }
            else
            {
                Logger.Err("Not found " + name);
            }
        }

        public View this[string name]
        {
            get
            {
                // Returns null when no views were ever added or the name is unknown.
                if (childViews != null)
                {
                    if (childViews.ContainsKey(name))
                    {
                        return childViews[name];
                    }
                }

                return null;
            }
            set
            {
                // Assigning null removes the named view, and any other value adds it under that
                // name.
                if (value == null)
                {
                    RemoveView(name);
                }
                else
                {
                    AddView(name, value);
                }
            }
        }

        /// <summary>
        /// Needs at least one name. Every name but the last must resolve to a nested NudgeLayout.
        /// For example, Select&lt;TextBox&gt;("a","b","c") returns this["a"]["b"]["c"] as a
        /// TextBox, or null if any step is missing or of the wrong type.
        /// </summary>
        public T Select<T>(params string[] names) where T : View
        {
            NudgeLayout layout = this;

            for (int i = 0; i < names.Length - 1; i++)
            {
                layout = layout[names[i]] as NudgeLayout;
                if (layout == null)
                {
                    return null;
                }
            }

            return layout[names[names.Length - 1]] as T;
        }
    }

    public class NudgeTextBox : TextBox
    {
        private int pointSize;
        /// <summary>
        /// Caches the value and forwards it to the base. The getter returns 0 until the property is
        /// set.
        /// </summary>
        public int PointSize
        {
            get
            {
                return pointSize;
            }
            set
            {
                pointSize = value;
                base.PointSize = pointSize;
            }
        }
        private bool enlarge;
        private string themeColorChip;
        /// <summary>
        /// The stored value is what OnFocusLost restores after a focus chip was applied.
        /// </summary>
        public string ThemeTextColorChip
        {
            get
            {
                return themeColorChip;
            }
            set
            {
                themeColorChip = value;
                base.ThemeTextColorChip = themeColorChip;
            }
        }

        public NudgeTextBox(string preset = "C_TextBoxSingleLine_01", bool enlarge = false) : base(preset)
        {
            this.enlarge = enlarge;
            MinimumUnitSize = new UnitSize(1, 1);
        }

        protected override void Dispose(DisposeTypes type)
        {
            Logger.Info("");
            // The disposed flag stops repeated calls from reaching base.Dispose again.
            if (disposed)
            {
                //you don't need to do anything. this function has been called.
            }
            else
            {
                if (type == DisposeTypes.Explicit)
                {
                }
                base.Dispose(type);
            }
        }

        public void OnFocusGained(string focusChip = "CC_Basic2100")
        {
            // The focus chip replaces the displayed color only. themeColorChip is left unchanged
            // so that focus loss can restore it.
            base.ThemeTextColorChip = focusChip;
            base.OnFocusGained();
        }

        public override void OnFocusLost()
        {
            // If ThemeTextColorChip was never set, this restores null.
            base.ThemeTextColorChip = themeColorChip;
            base.OnFocusLost();
        }

        public void OnHighContrastChanged(Object obj)
        {
            Logger.Info("");
        }

        public void OnEnlargeChanged(Object obj)
        {
            Logger.Info("");
        }

        public void OnLanguageChanged(Object obj)
        {
            Logger.Info("");
        }
    }

}
