/*
 * A focusable check-box tile shows a title and a check mark, and toggles on Enter or a mouse
 * click. Each toggle writes the new state into both the current and the primary setting view info,
 * clears their city name and zip code, then reports the outcome through PageBackEventCB. Left and
 * Right keys are only forwarded as page events. The state can also be set from outside, and the
 * tile speaks its title and state when focused.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using CSServiceProvider.Common;
using CSServiceProvider.Model;

namespace CSServiceProvider.SrcView
{
    public class CSSPCheckBox : TextTileSingleLine
    {
        /// <summary>
        /// Created in the constructor and detached in Dispose, which calls RemoveMouseEvent on
        /// every disposal path.
        /// </summary>
        private WidgetMouseSupport mouseSupport = null;

        /// <summary>
        /// Raised with PageGoNextPageAfterEnter or PageCheckBoxUnCheck after a toggle, and with
        /// PagePressLeftKey or PagePressRightKey for arrows; nothing happens if no handler is
        /// attached.
        /// </summary>
        public event PageEventHandler<Component, PageEvent> PageBackEventCB;

        public CSSPCheckBox(Tizen.TV.FLUX.UnitSize size, Tizen.TV.FLUX.UnitSize maxSize, Tizen.TV.FLUX.UnitSize minSize, string title, bool isChecked, string preset = "C_TextTileSingleLine_01")
            : base(preset, true)
        {
            UnitSize = size;
            MaximumUnitSize = maxSize;
            MinimumUnitSize = minSize;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            MainText = title;
            // The null-conditional calls skip elements the preset does not contain.
            GetElement("SubText1")?.Hide();
            GetElement("MainImage")?.Hide();
            CheckBoxVisibility = true;
            Checked = isChecked;
            Focusable = true;
            KeyEvent += OnKeyEvent;
            UpdateLayout();

            mouseSupport = new WidgetMouseSupport();
            // Mouse clicks take the same path as Enter, so both inputs produce identical state
            // changes and events.
            mouseSupport.mouseExecute += new EventHandler<Component.ExecuteEventArgs>(Mouseclick);
            mouseSupport.SetMouseEvent(this);
        }

        void Mouseclick(object sender, Component.ExecuteEventArgs e)
        {
            SPLog.Err($"Checked = {Checked}");

            // The flip happens before anything is stored, so the saved flag and the chosen event
            // use the new value: a checked box becomes false, stores false and raises
            // PageCheckBoxUnCheck.
            Checked = !Checked;
            CommonData.curSettingViewInfo.bAllLocSelected = Checked;
            // The city fields are cleared in both directions, not only when checking.
            CommonData.curSettingViewInfo.strCityName = "";
            CommonData.curSettingViewInfo.strCityZipCode = "";
            CommonData.primarySettingViewInfo.bAllLocSelected = Checked;
            CommonData.primarySettingViewInfo.strCityName = "";
            CommonData.primarySettingViewInfo.strCityZipCode = "";

            if (Checked)
            {
                PageBackEventCB?.Invoke(this, PageEvent.PageGoNextPageAfterEnter);
            }
            else
            {
                PageBackEventCB?.Invoke(this, PageEvent.PageCheckBoxUnCheck);
            }
        }

        protected bool OnKeyEvent(object obj, View.KeyEventArgs e)
        {
            try{
                if (e.Key.State == Key.StateType.Down)
                {
                    SPLog.Err($"keyname: {e.Key.KeyPressedName},Checked: {Checked}");
                    var keyname = UIUtil.ReverseKey(e.Key.KeyPressedName);
                    if ((keyname == "Return")||(keyname == "KP_Enter"))
                    {
                        // Passing null is fine because Mouseclick never reads its event arguments.
                        Mouseclick(this,null);
                        // Returning true consumes the key; key-up events and any other key fall
                        // through to return false.
                        return true;
                    }
                    else if (keyname == "Left")
                    {
                        PageBackEventCB?.Invoke(this, PageEvent.PagePressLeftKey);
                        return true;
                    }
                    else if (keyname == "Right")
                    {
                        PageBackEventCB?.Invoke(this, PageEvent.PagePressRightKey);
                        return true;
                    }
                }
            }
            catch (Exception exp)
            {
                // A thrown exception is logged and the key is reported as unhandled.
                SPLog.All(exp.ToString());
            }
            return false;
        }

        protected override void Dispose(DisposeTypes type)
        {
            SPLog.Info("");
            if (type == DisposeTypes.Explicit)
            {
                // The key handler is unsubscribed only on explicit disposal.
                KeyEvent -= OnKeyEvent;
            }

            mouseSupport.RemoveMouseEvent(this);

            base.Dispose(type);
        }

        /// <summary>
        /// Sets only the visual state, leaving shared setting data untouched and raising no event.
        /// </summary>
        public void UpdateAllLocStatus(bool bIsChecked)
        {
            SPLog.Err($"bIsChecked: {bIsChecked}");
            Checked = bIsChecked;
        }

        /// <summary>
        /// Mirrors curSettingViewInfo.bAllLocSelected; primarySettingViewInfo is not consulted.
        /// </summary>
        public void UpdateAllLocStatus()
        {
            if (CommonData.curSettingViewInfo.bAllLocSelected)
            {
                SPLog.Err("set check on all check box");
                Checked = true;
            }
            else
            {
                SPLog.Err("set uncheck on all check box");
                Checked = false;
            }
        }

        public override void OnFocusGained()
        {
            SPLog.Err($"Checked = {Checked}");
            base.OnFocusGained();
            string tempTTS;
            tempTTS = MainText;
            // The spoken text is the title, then the check-box label, then the selected label only
            // when checked, all joined with ", ".
            tempTTS = TtsUtil.Instance.ConcatTtsText(tempTTS, CSSPTextResources.TextResources.Resources.TV_SID_CHECKBOX_ACC, ", ");

            if (Checked)
            {
                tempTTS = TtsUtil.Instance.ConcatTtsText(tempTTS, CSSPTextResources.TextResources.Resources.COM_TV_SID_SELECTED_KR_SELECT, ", ");
            }
            TtsUtil.Instance.Play(tempTTS);
        }
    }

}
