/*
 * Shows a live TV default channel tile that adds a single-line, centered channel-name text box to
 * an inherited image tile. Create fixes the view size, builds the text box, attaches it to the
 * tile's "AdditionalInfo2" element and fills it through UpdateView. Update repeats that fill after
 * the base class refreshes. The channel text comes from the entity's home extension, and focus
 * changes are passed to the text box alongside the base handling. Destroy releases the text box
 * before the base teardown.
 */
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// This ViewPlugin is used to display default channel in LiveTV.
    /// LiveTVDefaultChPreview is the Subclass of IconPreview.
    /// @Required Item : focused_icon, unfocused_icon
    /// @Optional Item : title, subtitle
    /// @Extension : channel_name
    /// </summary>
    /// @ingroup LiveTVDefaultPage
    /// @ingroup EdenView
    internal class VPHomeLiveTVDefaultChView : VPHomeImageTileBottom06
    {
        public static readonly string CLASS_ID = "LiveTVDefaultChPreview";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display default channel in LiveTV. "
            + "LiveTVDefaultChPreview is the Subclass of IconPreview.\n"
            + "@Required Item : focused_icon, unfocused_icon\n"
            + "@Optional Item : title, subtitle\n"
            + "@Extension : channel_name";
        protected string channelName;

        /// <summary>
        /// Fixed size of 20 by 26 units that Create assigns as ViewSize and UpdateView applies to
        /// the flux view.
        /// </summary>
        private UnitSize channelIconSize = new UnitSize(20, 26);

        /// <summary>
        /// Created in Create and disposed in Destroy. UpdateView, OnFocused and OnUnfocused
        /// dereference it, so Create must run before any of them.
        /// </summary>
        private TextBox channelTextBox = null;

        public VPHomeLiveTVDefaultChView(ViewPluginBase parent, string classId, string instanceId)
            :
            base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPHomeLiveTVDefaultChView(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.DebugC("Create: %s1 - %s2", ClassID, InstanceID);

            // Assigned before base.Create, so ViewSize already holds the channel icon size while
            // the base builds its content.
            this.ViewSize = channelIconSize;

            base.Create(myView, entity);

            this.channelTextBox = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(12, 5),
                ThemeTextColorPreset = "CP_Info190",
                PointSize = Constant.T24,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                PivotPoint = Tizen.NUI.PivotPoint.Center,
                PositionUsesPivotPoint = true,
            };
            // The text box is display-only: touch and tap input are both turned off.
            this.channelTextBox.InputEnabler["Touch"] = false;
            this.channelTextBox.InputEnabler["Tap"] = false;

            (this.imageTile.GetElement("AdditionalInfo2") as ImageTileBasic)?.Add(this.channelTextBox);

            // Fills the text box right away, so a newly created tile already shows its channel
            // name.
            UpdateView(entity);
        }

        public override void Destroy()
        {
            FSLogger.DebugC("Destroy %s1 - %s2", ClassID, InstanceID);

            EraseUtil.DisposeAndErase<TextBox>(ref channelTextBox);

            base.Destroy();
        }

        private void UpdateView(Entity entity)
        {
            UIData uiData = GetUIData(entity);
            HomeExtension extensionItem = GetHomeExtension(entity);

            // Re-applied on every update, so the flux view stays at 20 by 26 units.
            this.MyFluxView.UnitSize = this.ViewSize;

            // A null extension or a null channel_name both give an empty string, so the text box
            // is cleared rather than keeping an earlier channel's name.
            channelName = extensionItem?.channel_name ?? string.Empty;

            this.channelTextBox.Text = this.channelName;
            // Raised after the text changes so the name draws above the tile's other children. The
            // tile layout is then recomputed.
            this.channelTextBox.RaiseToTop();
            this.imageTile.UpdateLayout();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            // Focus goes to the text box before the base focus handling. OnUnfocused reverses
            // this, running the base first and then killing the text box focus.
            this.channelTextBox.SetFocus();
            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            base.OnUnfocused(selected, notifyEvent);
            this.channelTextBox.KillFocus();
        }

        public override void Update(Entity entity)
        {
            FSLogger.DebugC("Update %s1 - %s2", ClassID, InstanceID);

            // base.Update runs first, then UpdateView writes the channel name and refreshes the
            // layout.
            base.Update(entity);
            UpdateView(entity);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

    }
}
