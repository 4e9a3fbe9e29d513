// WARNING!!!!! don`t change namespace
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Multimedia;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVWindowControl;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.System;
using Tizen.TV.NUI.VideoWindowControl;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// A home-screen video tile. It hosts a MediaComponent, lays title and subtitle text over it,
    /// and attaches or detaches the TV window's live video as PlayState changes. It also listens
    /// for the LastService string config and the HdrItemContentsNoPreview int config. Callers drive
    /// it in this order: Create, then UpdateView, then PrePlay, Play and Stop. Destroy releases the
    /// command registration, both config listeners, the text widgets, the media, the timer and the
    /// base view.
    /// </summary>
    internal class VPVideoView : VPFlexibleViewBase, IConfigStrListener, IHandleService, IConfigIntListener
    {
        /// <summary>
        /// Static counter shared by every instance. Each constructor increments it and keeps the
        /// new value as its label, so the third view created logs as "[3]".
        /// </summary>
        private static int baseLabel = 0;
        protected string label;
        /// <summary>
        /// The two Name values mark which title text box variant exists. CreateTitleTextBox
        /// compares titleTextBox.Name with them to decide whether the box must be replaced or can
        /// be reused.
        /// </summary>
        private readonly string singleLineTextBoxName = "singleLineTitleTextBox";
        private readonly string multiLineTextBoxName = "multiLineTitleTextBox";
        /// <summary>
        /// Vertical container added into the media that holds the title box, the subtitle widgets
        /// or the lock row. While it is null no text area exists, and TextTileVisibility returns
        /// false at once.
        /// </summary>
        private Layout textLayout;
        private TextBox titleTextBox;
        private TextBox subTitle1TextBox;
        private TextBox subTitle2TextBox;
        private Layout subtitle1Layout;
        private Layout channelLockSubtitleLayout;
        private TextBox channelNameTextBox;
        private TextBox channelNumberTextBox;
        /// <summary>
        /// Stays true until the first timed show of a recent tile that has a VideoCanvasView main
        /// content. OnChange(IntKey) sets it back to true when HdrItemContentsNoPreview becomes 0.
        /// </summary>
        private bool firstEntryHome = true;
        /// <summary>
        /// Handle returned by RegisterCommand. It is non-null only while the tile is recent, and
        /// UpdateView or Destroy unregisters it and clears it.
        /// </summary>
        private object videoPositionChangeCommand = null;
        protected MediaComponent media = null;
        /// <summary>
        /// Title text computed in UpdateTextArea. UpdateResource and TextTileVisibility re-apply it
        /// to titleTextBox, and it is null when no title area is built.
        /// </summary>
        private string titleStr = null;
        /// <summary>
        /// Display modes compared against "AlwaysOn" and "UnfocusedOnly" in TextTileVisibility. A
        /// null value means that text is not shown by its mode.
        /// </summary>
        private string titleShowAttribute;
        private string subtitleShowAttribute;
        /// <summary>
        /// When non-null, this message replaces the title text in the title box. It makes the text
        /// visible on focus regardless of the display modes.
        /// </summary>
        private string errorMsg = null;
        /// <summary>
        /// Resized local path of the unfocused image, or the 16:9 default when blank. UpdateView
        /// fills it, and UpdateResource applies it as the media's alternative image.
        /// </summary>
        private string unfocusedIcon = null;
        protected bool isLock = false;
        protected bool isRecent = false;
        protected bool isAtsc30 = false;
        protected bool isPC144 = false;
        /// <summary>
        /// Set by CheckDummyTVPlusMode on each UpdateView. While true, the title comes from
        /// tvplus_text, the title mode is forced to "UnfocusedOnly", and the view listens for
        /// LastService changes.
        /// </summary>
        private bool isDummyTVPlusMode = false;
        /// <summary>
        /// Created on first use in DisableGeometryUpdate, with EnableGeometry as its tick handler.
        /// Destroy disposes it.
        /// </summary>
        private Timer enableGeometryTimer = null;

        /// <summary>
        /// Filled from the "extension" object of the element's UI JSON by System.Text.Json, so the
        /// property names must keep matching the JSON keys. Of these, this class reads only
        /// title_display_mode, subtitle_display_mode, is_lock, is_recent, is_atsc30, is_pc144 and
        /// tvplus_text.
        /// </summary>
        protected class VideoViewExtension
        {
            public string btn_text { get; set; }
            public string is_progress { get; set; }
            public string display_current { get; set; } = null;
            public string display_from { get; set; }
            public string display_until { get; set; }
            public string source_icon_url { get; set; }
            public bool icon_fit { get; set; }

            public string title_display_mode { get; set; }
            public string subtitle_display_mode { get; set; }
            public string error_msg { get; set; }
            public string portait_focus_icon { get; set; }
            public string default_focused_icon { get; set; }
            public string lock_focused_icon { get; set; }
            public string no_signal_focused_icon { get; set; }
            public string no_signal_title { get; set; }
            public string audio_only_focused_icon { get; set; }
            public string audio_only_title { get; set; }
            public string not_supported_focused_icon { get; set; }
            public string not_supported_title { get; set; }
            public int source_type { get; set; }

            public bool is_tvplus { get; set; }
            public int mbr_index { get; set; }

            public string action_play_url { get; set; }
            public string action_type { get; set; }

            public string source_name { get; set; }

            public string source_icon_path { get; set; }
            /// <summary>
            /// The initialisers below are the values used when the JSON omits a key. For example, a
            /// missing info_display key reads as true and a missing is_recent key reads as false.
            /// </summary>
            public string icon_type { get; set; } = "round";
            public bool force_play { get; set; } = false;
            public bool is_lock { get; set; } = false;

            public bool info_display { get; set; } = true;
            public bool is_recent { get; set; } = false;

            public bool is_atsc30 { get; set; }
            public bool is_pc144 { get; set; }

            public string tvplus_antenna_mode { get; set; }
            public string tvplus_service_mode { get; set; }
            public string tvplus_text { get; set; }

            public string badge_bg_url { get; set; }
            public string badge_text {get;set;}

            public string left_time_info {get;set;}
            public string left_hour_min_info {get;set;}
        }

        /// <summary>
        /// UpdateUIJson replaces both fields together. Either may be null, for a missing extension
        /// object or a failed parse, so most readers use null-conditional access.
        /// </summary>
        protected VideoViewExtension extension = null;
        protected UIData uiJson = null;

        // HomeVideoListController.cs uses sourceState. (Do not refactoring.)
        protected HomeVideoSourceState sourceState = HomeVideoSourceState.None;
        /// <summary>
        /// Backing field for PlayState. It starts as StopWithoutFocus, which ShowMedia refuses, so
        /// PrePlay must run before Play can attach video.
        /// </summary>
        private AutoPlayableItemState m_playState = AutoPlayableItemState.StopWithoutFocus;
        /// <summary>
        /// Records that UpdateResource turned on synchronous loading for the thumbnail, so that the
        /// next UpdateResource turns it off again.
        /// </summary>
        private bool isIBoxSynchronousLoading = false;
        /// <summary>
        /// Keeps the LastService listener registered at most once, and lets the unregister step run
        /// only after a matching register.
        /// </summary>
        private bool registerConfigStrChanged = false;

        /// <summary>
        /// The label comes from the shared counter. The int config listener added here is removed
        /// only in Destroy.
        /// </summary>
        public VPVideoView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            baseLabel++;
            label = baseLabel + "";
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.HdrItemContentsNoPreview, this); // ACR_HOME_AGING_07
        }

        /// <summary>
        /// Re-reads the UI data and the extension from the entity. UpdateView relies on both being
        /// current, and the only caller here is Create.
        /// </summary>
        protected void UpdateUIJson(Entity entity)
        {
            this.uiJson = GetUIData(entity);
            this.extension = GetVideoExtension(entity);
        }

        /// <summary>
        /// Base setup runs first. The media is created only if it does not exist yet, so a repeated
        /// Create keeps the existing media and its children, then the JSON is re-parsed. No widgets
        /// are built here; UpdateView does that.
        /// </summary>
        override public void Create(FluxView myView, Entity entity)
        {
            FSLogger.DebugC("[%s1] Create", label);
            base.Create(myView, entity);

            NoListEffect = true;

            using (new CheckTime("[" + label + "] Create VideoView"))
            {
                if (this.media == null)
                {
                    CreateMedia();
                }
                UpdateUIJson(entity);
            }
        }

        /// <summary>
        /// Only logs and delegates to the base. uiJson and extension are not refreshed here.
        /// </summary>
        override public void Update(Entity entity)
        {
            FSLogger.DebugC("[%s1] Update", label);
            base.Update(entity);
        }

        /// <summary>
        /// Acts only on LastService changes while in dummy TV Plus mode. It blanks the stored
        /// title, its mode and the visible text, then stops listening. A later UpdateView
        /// re-evaluates the mode and may register again.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            if (key == FSConfigAdapter.StrKey.LastService) // ACR_HOME_09
            {
                if (isDummyTVPlusMode)
                {
                    if (this.titleTextBox != null)
                    {
                        FSLogger.InfoC("lastService[%s1]", changedValue);
                        this.titleStr = string.Empty;
                        this.titleShowAttribute = null;
                        this.titleTextBox.Text = string.Empty;
                        titleTextBox.UpdateLayout();
                    }
                    UnregisterConfigStrChanged();
                }
            }
        }

        /// <summary>
        /// Commands delivered here, including the VideoPositionChange command registered by
        /// UpdateView, have no effect in this class.
        /// </summary>
        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
        }

        /// <summary>
        /// The order of steps matters. Icons and the error message come from the source state
        /// first, with uiJson icons as fallback. The dummy mode must be known before the title is
        /// read. isLock must be set before UpdateTextArea builds the layout. The command
        /// registration reads the isRecent value UpdateTextArea just refreshed. UpdateResource,
        /// called earlier, still sees the previous isRecent.
        /// </summary>
        protected void UpdateView(Entity entity)
        {
            using (new CheckTime("[" + label + "] UpdateView"))
            {
                string focused_url, unfocused_url, error_msg;
                GetViewDataForSourceState(extension, out focused_url, out unfocused_url, out error_msg);
                if (string.IsNullOrEmpty(focused_url)) // Priority #5, #6
                {
                    focused_url = uiJson?.focused_icon;
                }
                if (string.IsNullOrEmpty(unfocused_url)) // Priority #5, #6
                {
                    unfocused_url = uiJson?.unfocused_icon;
                }

                string focusedIcon = null;
                // The target height is ParentHeight when positive, otherwise the view's own
                // height, converted to pixels. With ParentHeight 0 and a view height of 27 units,
                // the size comes from 27 units.
                rmInstance.GetResizedLocalPath(entity, focused_url, unfocused_url, out focusedIcon, out unfocusedIcon,
                                            DisplayMetrics.Instance.UnitToPixel(ParentHeight > 0 ? ParentHeight : viewSize.Height), VPGUIDef.PPU);

                FSLogger.DebugC("[%s1] focus=%s2, unfocus=%s3", label, focusedIcon, unfocusedIcon);
                // A blank path falls back to the 16:9 default, so the media always has an
                // alternative image and CalculateImageSize always gets a path.
                if (string.IsNullOrWhiteSpace(unfocusedIcon))
                {
                    unfocusedIcon = VPGUIDef.DEFAUTL_IMAGE_16_9;
                }
                UpdateResource();
                CalculateImageSize(unfocusedIcon);

                // Must run before GetTitle and UpdateTextArea, because both branch on
                // isDummyTVPlusMode.
                CheckDummyTVPlusMode(uiJson, extension);
                var title = GetTitle(uiJson, extension);
                // The voice name is assigned only when it differs, so repeated updates with the
                // same title leave the media untouched.
                if (media != null && media.VoiceInteractionName != title)
                {
                    media.VoiceInteractionName = title;
                }
                isLock = GetLockState(extension);
                // A missing extension counts as neither ATSC 3.0 nor PC144.
                isAtsc30 = (extension?.is_atsc30) ?? false;
                isPC144 = (extension?.is_pc144) ?? false;
                bool showText = UpdateTextArea(uiJson, extension, error_msg);
                FSLogger.DebugC("[%s1] isAtsc30 - %s2, isPC144 - %s3", label, isAtsc30?"T":"F", isPC144?"T":"F");
                FSLogger.DebugC("[%s1] isLock - %s2, newLock - %s3 PlayState - %s4", label, isLock?"T":"F", (extension?.is_lock)?? false?"T":"F", FSLogger.GetEnumName(PlayState));
                FSLogger.DebugC("[%s1] showText - %s2 PlayState - %s3 isRecent - %s4", label, showText?"T":"F", FSLogger.GetEnumName(PlayState), isRecent?"T":"F");

                // Registers the command once while the tile is recent. When the tile stops being
                // recent, the handle is unregistered and cleared, so the registration follows the
                // latest is_recent value.
                if (isRecent)
                {
                    if (videoPositionChangeCommand == null)
                    {
                        // If the ServiceManager singleton is null, no command is registered and
                        // the handle stays null, so the next recent update tries again.
                        videoPositionChangeCommand = Singleton<Tizen.TV.Service.CoBA.Core.ServiceManager>.GetInstance()?.RegisterCommand("VideoPositionChange", "handle video position change event", this);
                    }
                }
                else if (!isRecent)
                {
                    if (videoPositionChangeCommand != null)
                    {
                        Singleton<Tizen.TV.Service.CoBA.Core.ServiceManager>.GetInstance()?.UnregisterCommand(videoPositionChangeCommand);
                        videoPositionChangeCommand = null;
                    }
                }
            }
        }


        /// <summary>
        /// Releases registrations before widgets. Text boxes are disposed before the layouts that
        /// contain them, and textLayout before the media it was added to, then the timer and
        /// finally the base view.
        /// </summary>
        override public void Destroy()
        {
            FSLogger.DebugC("[%s1] Destroy", label);
            if (videoPositionChangeCommand != null)
            {
                Singleton<Tizen.TV.Service.CoBA.Core.ServiceManager>.GetInstance().UnregisterCommand(videoPositionChangeCommand);
                videoPositionChangeCommand = null;
            }
            UnregisterConfigStrChanged();
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.HdrItemContentsNoPreview, this); // ACR_HOME_AGING_07
            EraseUtil.DisposeAndErase(ref subTitle1TextBox);
            EraseUtil.DisposeAndErase(ref subTitle2TextBox);
            EraseUtil.DisposeAndErase(ref subtitle1Layout);
            EraseUtil.DisposeAndErase(ref channelNameTextBox);
            EraseUtil.DisposeAndErase(ref channelNumberTextBox);
            EraseUtil.DisposeAndErase(ref channelLockSubtitleLayout);
            EraseUtil.DisposeAndErase(ref titleTextBox);
            EraseUtil.DisposeAndErase(ref textLayout);
            EraseUtil.DisposeAndErase(ref media);
            EraseUtil.DisposeAndEraseTimer(ref enableGeometryTimer);

            base.Destroy();
        }

        /// <summary>
        /// The first block always undoes synchronous loading set by an earlier call. The second
        /// sets it again while the tile is recent and the page is in a cold boot. Synchronous
        /// loading therefore lasts exactly while both conditions hold, and switches off on the
        /// first call after either ends. Both blocks assume the media exists.
        /// </summary>
        internal override void UpdateResource()
        {
            base.UpdateResource();
            if (isIBoxSynchronousLoading)
            {
                // If the element is not an ImageBox, nothing changes and the flag stays set.
                ImageBox thumbnailImage = media.GetElement("ThumbnailImage") as ImageBox;
                if (thumbnailImage != null)
                {
                    thumbnailImage.SynchronousLoading = false;
                    isIBoxSynchronousLoading = false;
                }
            }

            if (isRecent && Page.CurrentState.IsColdBoot)
            {
                ImageBox thumbnailImage = media.GetElement("ThumbnailImage") as ImageBox;
                if (thumbnailImage != null)
                {
                    thumbnailImage.SynchronousLoading = true;
                    isIBoxSynchronousLoading = true;
                }
            }

            // isDummy, from the base, wins over everything: the alternative image and the title
            // text are cleared. Otherwise the stored icon and title are re-applied only where they
            // differ, and the text visibility is refreshed for the current focus.
            if (isDummy)
            {
                if (media?.AlternativeResourceURL != null)
                {
                    this.media.AlternativeResourceURL = null;
                }
                if (this.titleTextBox != null)
                {
                    this.titleTextBox.Text = "";
                }
            }
            else
            {
                if (media != null && media.AlternativeResourceURL != this.unfocusedIcon)
                {
                    media.AlternativeResourceURL = this.unfocusedIcon;
                }
                if (titleTextBox != null && titleTextBox.Text != this.titleStr)
                {
                    titleTextBox.Text = this.titleStr;
                }
                TextTileVisibility(Focused);
            }
        }

        /// <summary>
        /// The media starts with no alternative image until UpdateResource sets one. Touch and tap
        /// input are turned off, and the corners are rounded with a stroke. textLayout is later
        /// added into this component.
        /// </summary>
        private void CreateMedia()
        {
            this.media = new MediaComponent("C_Media_01")
            {
                Name = "Media",
                AlternativeResourceURL = null,
            };
            media.UnitCornerRadiusSizeType = VPGUIDef.UNIT_CORNER_RADIUS_SIZE_TYPE;
            media.RoundCornerEnabled = true;
            media.RoundCornerStrokeEnabled = true;
            media.InputEnabler["Touch"] = false;
            media.InputEnabler["Tap"] = false;
            media.State = null;
        }

        /// <summary>
        /// Passes the tile's focus state to all three text boxes. Play focuses them and Stop
        /// removes focus, so their focused behaviour follows playback, not key focus. Boxes that do
        /// not exist are skipped.
        /// </summary>
        private void TextOverflow(bool isFocused)
        {
            if (isFocused)
            {
                subTitle1TextBox?.SetFocus();
                subTitle2TextBox?.SetFocus();
                titleTextBox?.SetFocus();
            }
            else
            {
                subTitle1TextBox?.KillFocus();
                subTitle2TextBox?.KillFocus();
                titleTextBox?.KillFocus();
            }
        }

        /// <summary>
        /// Rebuilds the text widgets from the display modes and the error message, and returns
        /// whether text ends up visible. With no title mode, no subtitle mode and no error, every
        /// text widget is disposed and false is returned. When subtitle mode is set but both
        /// subtitles are empty, the existing subtitle widgets are left as they are.
        /// </summary>
        private bool UpdateTextArea(UIData uiJson, VideoViewExtension extension, string error_msg)
        {
            this.titleShowAttribute = GetTitleShowAttribute(extension);
            this.subtitleShowAttribute = extension?.subtitle_display_mode;
            this.errorMsg = error_msg;
            // isRecent is refreshed here, not in UpdateView, so code that runs before this call
            // sees the previous value.
            isRecent = (extension?.is_recent)?? false;
            if (string.IsNullOrEmpty(this.titleShowAttribute)
                && string.IsNullOrEmpty(this.subtitleShowAttribute)
                && string.IsNullOrEmpty(errorMsg))
            {
                EraseUtil.DisposeAndErase(ref textLayout);
                EraseUtil.DisposeAndErase(ref titleTextBox);
                EraseUtil.DisposeAndErase(ref subTitle1TextBox);
                EraseUtil.DisposeAndErase(ref subTitle2TextBox);
                EraseUtil.DisposeAndErase(ref subtitle1Layout);
                EraseUtil.DisposeAndErase(ref channelNameTextBox);
                EraseUtil.DisposeAndErase(ref channelNumberTextBox);
                EraseUtil.DisposeAndErase(ref channelLockSubtitleLayout);
                return false;
            }

            // Create TitleTextArea
            if (this.titleShowAttribute != null || errorMsg != null)
            {
                this.titleStr = GetTitle(uiJson, extension);
                // The title mode takes precedence over the error. With mode "AlwaysOn" and error
                // "No signal", the box shows the title; with a null mode it shows "No signal".
                string text = (this.titleShowAttribute != null) ? this.titleStr : this.errorMsg;
                CreateTextLayout();
                CreateTitleTextBox(text);
            }
            else
            {
                this.titleStr = null;
                EraseUtil.DisposeAndErase(ref titleTextBox);
            }
            FSLogger.InfoC("[%s1] title_display_mode : %s2, subtitle_display_mode : %s3, error_msg : %s4, title_str : %s5", label,
                            this.titleShowAttribute, this.subtitleShowAttribute, this.errorMsg, this.titleStr);
            // Create SubTitleTextArea
            if (this.subtitleShowAttribute != null)
            {
                // Reads uiJson without a null check, so this branch assumes uiJson is present
                // whenever a subtitle mode is set.
                string subtitle1 = uiJson.subtitle ?? string.Empty;
                string subtitle2 = uiJson.subtitle2 ?? string.Empty;
                if (!string.IsNullOrEmpty(subtitle1) || !string.IsNullOrEmpty(subtitle2))
                {
                    CreateTextLayout();

                    // Locked tiles show the channel number and name row, other tiles show the two
                    // stacked subtitles. The widgets of the other variant are disposed first, so
                    // only one set exists at a time.
                    if (isLock)
                    {
                        EraseUtil.DisposeAndErase(ref subTitle1TextBox);
                        EraseUtil.DisposeAndErase(ref subTitle2TextBox);
                        EraseUtil.DisposeAndErase(ref subtitle1Layout);
                        CreateLockSubtitleTextBox(subtitle1, subtitle2);
                    }
                    else
                    {
                        EraseUtil.DisposeAndErase(ref channelNameTextBox);
                        EraseUtil.DisposeAndErase(ref channelNumberTextBox);
                        EraseUtil.DisposeAndErase(ref channelLockSubtitleLayout);
                        CreateSubtitleTextBox(subtitle1, subtitle2);
                    }
                }
            }
            else
            {
                EraseUtil.DisposeAndErase(ref subTitle1TextBox);
                EraseUtil.DisposeAndErase(ref subTitle2TextBox);
                EraseUtil.DisposeAndErase(ref subtitle1Layout);
                EraseUtil.DisposeAndErase(ref channelNameTextBox);
                EraseUtil.DisposeAndErase(ref channelNumberTextBox);
                EraseUtil.DisposeAndErase(ref channelLockSubtitleLayout);
            }

            textLayout?.UpdateLayout();
            // A tile counts as focused for text purposes in every play state except
            // StopWithoutFocus.
            return TextTileVisibility(PlayState != AutoPlayableItemState.StopWithoutFocus);
        }

        /// <summary>
        /// Creates the container once, then re-applies alignment and bottom padding on every call
        /// by priority: lock, then recent, then the rest. A recent tile with an error aligns Left,
        /// and without an error aligns TopLeft. The container always ends hidden;
        /// TextTileVisibility decides when it shows.
        /// </summary>
        private void CreateTextLayout()
        {
            if (textLayout == null)
            {
                textLayout = new Layout(Layout.LayoutTypes.LinearVertical);
                textLayout.LayoutParam.HeightResizePolicy = LayoutItemParam.ResizePolicyTypes.FillToParent;
                textLayout.LayoutParam.WidthResizePolicy = LayoutItemParam.ResizePolicyTypes.FillToParent;
                textLayout.LayoutParam.ItemGap = 0;
                textLayout.UnitSize = viewSize;
                media.Add(textLayout);
            }

            if (isLock)
            {
                textLayout.LayoutParam.Padding.Bottom = 5;
                textLayout.LayoutParam.Align = Layout.Aligns.TopLeft;
            }
            else if (isRecent)
            {
                textLayout.UnitSize = viewSize;
                textLayout.LayoutParam.Padding.Bottom = 1;
                textLayout.LayoutParam.Align = (errorMsg == null) ? Layout.Aligns.TopLeft : Layout.Aligns.Left;
            }
            else
            {
                textLayout.LayoutParam.Align = Layout.Aligns.Left;
                textLayout.LayoutParam.Padding.Bottom = 0;
            }
            textLayout.Hide();
        }

        /// <summary>
        /// Drops the stored title and blanks the title box. When no text area exists, nothing is
        /// created.
        /// </summary>
        protected void ClearTitle()
        {
            this.titleStr = null;
            if (textLayout != null)
            {
                CreateTitleTextBox("");
            }
        }

        /// <summary>
        /// Keeps one of two title box variants. The multi-line box is 12 units high, aligned End
        /// and Bottom, and used for recent, unlocked tiles with no error. The single-line box is 5
        /// units high, centred, and shrinks its text. The box is replaced only when the wrong
        /// variant exists, so repeated calls just update style, text and width. Requires textLayout
        /// to exist.
        /// </summary>
        private void CreateTitleTextBox(string title)
        {
            if (isRecent && errorMsg == null && !isLock)
            {
                if (titleTextBox == null || titleTextBox.Name == singleLineTextBoxName)
                {
                    EraseUtil.DisposeAndErase(ref titleTextBox);
                    titleTextBox = new TextBox("C_TextBoxMultiLine_01")
                    {
                        Name = multiLineTextBoxName,
                        ThemeTextColorChip = "CC_Basic1100",
                        TextWeight = "QuavilorOneUI_700",
                        UnitSizeHeight = 12,
                        PointSize = Constant.T28,
                        HorizontalAlign = HorizontalAlignment.End,
                        VerticalAlign = VerticalAlignment.Bottom,
                    };
                    titleTextBox.InputEnabler["Touch"] = false;
                    titleTextBox.InputEnabler["Tap"] = false;

                    textLayout.Add(titleTextBox);
                }
            }
            else
            {
                if (titleTextBox == null || titleTextBox.Name == multiLineTextBoxName)
                {
                    EraseUtil.DisposeAndErase(ref titleTextBox);
                    titleTextBox = new TextBox("C_TextBoxSingleLine_01")
                    {
                        Name = singleLineTextBoxName,
                        ThemeTextColorChip = "CC_Basic1100",
                        TextWeight = "QuavilorOneUI_600",
                        UnitSizeHeight = 5,
                        PointSize = Constant.T24,
                        HorizontalAlign = HorizontalAlignment.Center,
                        VerticalAlign = VerticalAlignment.Center,
                        OverflowOption = TextBox.LabelOverflow.ShrinkSketchOT,
                    };
                    titleTextBox.InputEnabler["Touch"] = false;
                    titleTextBox.InputEnabler["Tap"] = false;

                    textLayout.Add(titleTextBox);
                }
            }

            // On recent tiles an error restyles the box in the dimmer colour, at T16 in portrait
            // or T20 in landscape. A lock restores the standard single-line style.
            if (isRecent)
            {
                if (errorMsg != null)
                {
                    titleTextBox.ThemeTextColorChip = "CC_Basic180";
                    titleTextBox.TextWeight = "QuavilorOneUI_500";
                    titleTextBox.PointSize = (PortraitMode ? Constant.T16 : Constant.T20);
                }
                else if (isLock)
                {
                    titleTextBox.ThemeTextColorChip = "CC_Basic1100";
                    titleTextBox.TextWeight = "QuavilorOneUI_600";
                    titleTextBox.PointSize = Constant.T24;
                }
            }

            titleTextBox.Text = title;
            // The width leaves room for padding. A view 40 units wide gives 36 in landscape and 38
            // in portrait.
            titleTextBox.UnitSizeWidth = viewSize.Width - GetTextPadding();
        }

        /// <summary>
        /// Builds a fixed-size horizontal row with a gap of 2: the number first, then the name.
        /// Each text box width is measured with GetTitleSizeWidth, so an empty string gives width
        /// 0. The caller passes subtitle1 as the number and subtitle2 as the name.
        /// </summary>
        private void CreateLockSubtitleTextBox(string channelNumber, string channelName)
        {
            if (channelLockSubtitleLayout == null)
            {
                channelLockSubtitleLayout = new Layout(Layout.LayoutTypes.LinearHorizontal)
                {
                    UnitSizeHeight = 5,
                    UnitSizeWidth = viewSize.Width - GetTextPadding()
                };
                channelLockSubtitleLayout.LayoutParam.WidthResizePolicy = LayoutItemParam.ResizePolicyTypes.Fixed;
                channelLockSubtitleLayout.LayoutParam.HeightResizePolicy = LayoutItemParam.ResizePolicyTypes.Fixed;
                channelLockSubtitleLayout.LayoutParam.ItemGap = 2;
                channelLockSubtitleLayout.LayoutParam.Align = Layout.Aligns.Left;
                textLayout.Add(channelLockSubtitleLayout);
            }

            // Title
            if (channelNumberTextBox == null)
            {
                channelNumberTextBox = new TextBox("C_TextBoxSingleLine_01")
                {
                    ThemeTextColorChip = "CC_Basic180",
                    TextWeight = "QuavilorOneUI_600",
                    PointSize = Constant.T24,
                    UnitSizeHeight = 5,
                    HorizontalAlign = HorizontalAlignment.End,
                    OverflowOption = TextBox.LabelOverflow.ShrinkTail
                };
                channelLockSubtitleLayout.Add(channelNumberTextBox);
            }
            channelNumberTextBox.Text = channelNumber;
            channelNumberTextBox.UnitSizeWidth = GetTitleSizeWidth(channelNumber);

            // subtitle
            if (channelNameTextBox == null)
            {
                channelNameTextBox = new TextBox("C_TextBoxSingleLine_01")
                {
                    ThemeTextColorChip = "CC_Basic1100",
                    TextWeight = "QuavilorOneUI_700",
                    PointSize = Constant.T24,
                    UnitSizeHeight = 5,
                    HorizontalAlign = HorizontalAlignment.Begin,
                    OverflowOption = TextBox.LabelOverflow.ShrinkSketchOT
                };

                channelLockSubtitleLayout.Add(channelNameTextBox);
            }
            channelNameTextBox.Text = channelName; // KeyName
            channelNameTextBox.UnitSizeWidth = GetTitleSizeWidth(channelName);
            textLayout.UpdateLayout();
        }

        /// <summary>
        /// Adds the subtitle2 box to textLayout before subtitle1Layout, so in the vertical
        /// container subtitle2 sits above subtitle1. Sizes that depend on orientation are
        /// re-applied on every call, so a switch between portrait and landscape takes effect on the
        /// next update.
        /// </summary>
        private void CreateSubtitleTextBox(string subtitle1, string subtitle2)
        {
            // subtitle2
            if (subTitle2TextBox == null)
            {
                subTitle2TextBox = new TextBox("C_TextBoxSingleLine_01")
                {
                    ThemeTextColorChip = "CC_Basic1100",
                    TextWeight = "QuavilorOneUI_700",
                    UnitSizeHeight = 7,
                    HorizontalAlign = HorizontalAlignment.Center,
                    VerticalAlign = VerticalAlignment.Center,
                    OverflowOption = TextBox.LabelOverflow.ShrinkSketchOT
                };
                subTitle2TextBox.InputEnabler["Touch"] = false;
                subTitle2TextBox.InputEnabler["Tap"] = false;

                textLayout.Add(subTitle2TextBox);
            }
            subTitle2TextBox.PointSize = PortraitMode ? Constant.T32 : Constant.T36;
            subTitle2TextBox.Text = subtitle2;
            subTitle2TextBox.UnitSizeWidth = viewSize.Width - GetTextPadding();

            // subtitle1
            if (subtitle1Layout == null)
            {
                subtitle1Layout = new Layout(Layout.LayoutTypes.LinearVertical)
                {
                    UnitSizeHeight = 5,
                };
                subtitle1Layout.LayoutParam.Align = Layout.Aligns.TopLeft;
                textLayout.Add(subtitle1Layout);
            }
            // subtitle1Layout spans the full view width, while the text box inside it is narrowed
            // by the padding.
            subtitle1Layout.UnitSizeWidth = viewSize.Width;

            if (subTitle1TextBox == null)
            {
                subTitle1TextBox = new TextBox("C_TextBoxSingleLine_01")
                {
                    ThemeTextColorChip = "CC_Basic180",
                    TextWeight = "QuavilorOneUI_500",
                    PointSize = Constant.T28,
                    UnitSizeHeight = 6,
                    HorizontalAlign = HorizontalAlignment.Center,
                    VerticalAlign = VerticalAlignment.Center,
                    OverflowOption = TextBox.LabelOverflow.ShrinkTail
                };
                subTitle1TextBox.InputEnabler["Touch"] = false;
                subTitle1TextBox.InputEnabler["Tap"] = false;

                subtitle1Layout.Add(subTitle1TextBox);
            }
            subTitle1TextBox.UnitSizeHeight = PortraitMode ? 5 : 6;
            subTitle1TextBox.PointSize = PortraitMode ? Constant.T24 : Constant.T28;
            subTitle1TextBox.Text = subtitle1;
            subTitle1TextBox.UnitSizeWidth = viewSize.Width - GetTextPadding();
            subtitle1Layout.UpdateLayout();
        }

        /// <summary>
        /// Decides whether the text shows. When focused: an error or "AlwaysOn" shows the title and
        /// hides the subtitles. An "UnfocusedOnly" mode hides the text while playing or on
        /// non-recent tiles, and shows it otherwise. When unfocused: a title mode hides the text
        /// only for a recent tile that is playing. An "UnfocusedOnly" subtitle shows either the
        /// lock row or the subtitles. An error alone hides the text. Any other combination keeps
        /// the current visibility but returns false.
        /// </summary>
        protected bool TextTileVisibility(bool isFocused)
        {
            if (textLayout == null)
            {
                return false;
            }

            bool showText = false;

            if (isFocused)
            {
                if (errorMsg != null || this.titleShowAttribute == "AlwaysOn")
                {
                    // May recreate the title box, because the variant depends on errorMsg,
                    // isRecent and isLock.
                    CreateTitleTextBox((errorMsg != null) ? errorMsg : this.titleStr);
                    textLayout.Show();
                    subTitle2TextBox?.Hide();
                    subtitle1Layout?.Hide();
                    showText = true;
                }
                else if (titleShowAttribute == "UnfocusedOnly" || this.subtitleShowAttribute == "UnfocusedOnly")
                {
                    if (PlayState == AutoPlayableItemState.Playing || !isRecent)
                    {
                        textLayout.Hide();
                        channelLockSubtitleLayout?.Hide();
                        showText = false;
                    }
                    else
                    {
                        textLayout.Show();
                        channelLockSubtitleLayout?.Hide();
                        showText = true;
                    }
                }
            }
            else
            {
                if (titleShowAttribute == "UnfocusedOnly" || titleShowAttribute == "AlwaysOn")
                {
                    if (PlayState == AutoPlayableItemState.Playing && isRecent)
                    {
                        textLayout.Hide();
                        channelLockSubtitleLayout?.Hide();
                        showText = false;
                    }
                    else
                    {
                        CreateTitleTextBox(this.titleStr);
                        textLayout.Show();
                        showText = true;
                    }
                }
                else if (this.subtitleShowAttribute == "UnfocusedOnly")
                {
                    if (isLock)
                    {
                        subTitle2TextBox?.Hide();
                        subtitle1Layout?.Hide();
                        channelLockSubtitleLayout?.Show();
                    }
                    else
                    {
                        subTitle2TextBox?.Show();
                        subtitle1Layout?.Show();
                        channelLockSubtitleLayout?.Hide();
                    }
                    textLayout.Show();
                    showText = true;
                }
                else if (errorMsg != null)
                {
                    textLayout.Hide();
                }
            }

            // Runs on every path, so the container always tracks the latest view size.
            textLayout.UnitSize = viewSize;
            textLayout.UpdateLayout();
            return showText;
        }

        /// <summary>
        /// The setter logs and stores only real transitions. Setting the same state again does
        /// nothing.
        /// </summary>
        protected AutoPlayableItemState PlayState
        {
            get
            {
                return m_playState;
            }
            set
            {
                if (value != m_playState)
                {
                    FSLogger.ErrorC("[%s1]PlayState [%s2] -> [%s3]", label,
                        FSLogger.GetEnumName(m_playState), FSLogger.GetEnumName(value));
                    m_playState = value;
                }
            }
        }

        /// <summary>
        /// Leaves StopWithoutFocus, so the guard in ShowMedia lets the following Play through.
        /// </summary>
        protected bool PrePlay()
        {
            FSLogger.InfoC("PrePlay [%s1]", label);
            PlayState = AutoPlayableItemState.PrePlay;
            return true;
        }

        /// <summary>
        /// When ShowMedia refuses or fails, the tile drops to StopWithFocus and false is returned.
        /// On success the state becomes Playing before the text rules run, because
        /// TextTileVisibility reads PlayState.
        /// </summary>
        protected bool Play(bool audioOnly)
        {
            FSLogger.InfoC("Play [%s1]", label);

            if (!ShowMedia(audioOnly))
            {
                PlayState = AutoPlayableItemState.StopWithFocus;
                return false;
            }
            else
            {
                PlayState = AutoPlayableItemState.Playing;
                TextTileVisibility(true);
                TextOverflow(true);
                return true;
            }
        }

        protected bool Stop(StopReason reason)
        {
            FSLogger.InfoC("Stop [%s1]", label);
            // Losing focus gives StopWithoutFocus, and any other reason gives StopWithFocus. The
            // state is set first because TextTileVisibility and HideMedia read it.
            PlayState = (reason == StopReason.FocusLost) ? AutoPlayableItemState.StopWithoutFocus : AutoPlayableItemState.StopWithFocus;
            TextTileVisibility(false);
            TextOverflow(false);
            HideMedia(reason);
            return true;
        }

        /// <summary>
        /// Mutes according to the reason, then detaches the live video. AutoTune mutes video only,
        /// passing true on low and mid performance models and false otherwise. ShowThumbnail leaves
        /// the mutes alone. Any other reason mutes audio and video together. Returns false when no
        /// video was attached.
        /// </summary>
        protected bool HideMedia(StopReason reason)
        {
            FSLogger.InfoC("[%s1] HideMedia - reason=%s2, PlayState=%s3", label, FSLogger.GetEnumName(reason), FSLogger.GetEnumName(PlayState));
            if (reason == StopReason.AutoTune)
            {
                if (VPGUIDef.LOW_PERF_MODEL || VPGUIDef.MID_PERF_MODEL)
                {
                    TVServiceController.GetInstance().MuteVideo(1, true);
                    // Looks up the window hint id stored under this key, then sends a fixed value
                    // string. ShowMedia sends a different fixed string when it unmutes video.
                    uint idAnimation = (uint)Singleton<Vdb>.GetInstance().DataCustomKey("wm.video.animation.mode.id");
                    Window.Instance.SetAuxiliaryHintValue(idAnimation, "0 0 0 0 0");
                }
                else
                {
                    TVServiceController.GetInstance().MuteVideo(1, false);
                    uint idAnimation = (uint)Singleton<Vdb>.GetInstance().DataCustomKey("wm.video.animation.mode.id");
                    Window.Instance.SetAuxiliaryHintValue(idAnimation, "0 0 0 0 0");
                }
            }
            else if (reason != StopReason.ShowThumbnail)
            {
                TVServiceController.GetInstance().MuteAV(1);
                uint idAnimation = (uint)Singleton<Vdb>.GetInstance().DataCustomKey("wm.video.animation.mode.id");
                Window.Instance.SetAuxiliaryHintValue(idAnimation, "0 0 0 0 0");
            }

            if (media == null || media.MainContentView == null)
            {
                FSLogger.ErrorC("media.MainContentView is null !");
                return false;
            }
            media.HideMainContent();
            // Clearing MainContentView makes the next ShowMedia attach the TV window video again.
            media.MainContentView = null;
            return true;
        }

        /// <summary>
        /// Refuses, and returns false, for locked tiles, for StopWithoutFocus, when the page is not
        /// shown, or for recent tiles while the page is shown with recent apps. Otherwise it
        /// attaches the TV video view if none is attached and video is wanted, then unmutes by
        /// case. Returns true even for audio-only requests where no video is attached.
        /// </summary>
        protected bool ShowMedia(bool isAudioOnly)
        {
            FSLogger.ErrorC("[%s1] ShowMedia - audio only=%s2", label, isAudioOnly ? "T" : "F");
            if (isLock || PlayState == AutoPlayableItemState.StopWithoutFocus || !Page.CurrentState.Shown
                    || (Page.CurrentState.ShownWithRecentApp != Page.RecentAppSupportType.None && isRecent))
            {
                FSLogger.DebugC("Ignore ShowMedia - lock=%s1, PlayState=%s2, shown=%s3, shownWithRecentApp=%s4, isRecent=%s5", isLock?"T":"F"
                                , FSLogger.GetEnumName(PlayState), Page.CurrentState.Shown?"T":"F", FSLogger.GetEnumName(Page.CurrentState.ShownWithRecentApp), isRecent?"T":"F");
                return false;
            }

            if (media.MainContentView == null && !isAudioOnly)
            {
                media.MainContentView = TvWindowView.GetInstance().VideoView();
                // A tile narrower than the focused width uses ShowWithMorphing, which does nothing
                // in this class. Only full-width tiles reach the direct show calls below.
                if (media.UnitSizeWidth < GetFocusedWidth())
                {
                    TvWindowView.GetInstance().DisableAutoUpdateVideoGeometry(false);
                    ShowWithMorphing();
                }
                else
                {
                    if (isRecent)
                    {
                        // The delay is 300 during the first auto-tune, otherwise 1000. A delay of
                        // 1000 calls ShowMainContentWithTime(500, 1000).
                        int showDelay = (Singleton<AutoTuneTimeManager>.GetInstance().IsFirstAutoTuneTime()) ? 300 : 1000; // AutoTune 계속 되고 있으면 300
                        if (firstEntryHome)
                        {
                            // The first timed show turns off asynchronous player updates around
                            // the call, then clears firstEntryHome. If the main content is not a
                            // VideoCanvasView, nothing is shown on this path and the flag stays
                            // true.
                            if (media?.MainContentView != null && media.MainContentView is VideoCanvasView player)
                            {
                                player.AsynchronousPlayerUpdate = false;
                                media.ShowMainContentWithTime(showDelay/2, showDelay);
                                player.AsynchronousPlayerUpdate = true;
                                firstEntryHome = false;
                            }
                        }
                        else
                        {
                            media.ShowMainContentWithTime(showDelay/2, showDelay);
                        }
                    }
                    else
                    {
                        TvWindowView.GetInstance().DisableAutoUpdateVideoGeometry(false);
                        media.ShowMainContent();
                    }
                }
            }

            bool b_music = true;
            bool b_video = true;

            if(isAudioOnly)
            {
                b_video = false;
            }

            if (HomeVideoUtil.IsMuteAutoPlaySound())
            {
                b_music = false;
            }
            // Non-short-circuit & gives the same result as && for these bools. Video without muted
            // sound unmutes both. Audio-only with sound unmutes audio. Video with muted sound
            // unmutes video. Audio-only with muted sound unmutes nothing.
            if(b_music & b_video)
            {
                TVServiceController.GetInstance().MuteAV(0);
                uint idAnimation = (uint)Singleton<Vdb>.GetInstance().DataCustomKey("wm.video.animation.mode.id");
                Window.Instance.SetAuxiliaryHintValue(idAnimation, "1 480 270 1920 1080");
            }
            else if(b_music)
            {
                TVServiceController.GetInstance().MuteAudio(0);
            }
            else if(b_video)
            {
                TVServiceController.GetInstance().MuteVideo(0, false);
                uint idAnimation = (uint)Singleton<Vdb>.GetInstance().DataCustomKey("wm.video.animation.mode.id");
                Window.Instance.SetAuxiliaryHintValue(idAnimation, "1 480 270 1920 1080");
            }
            return true;
        }

        /// <summary>
        /// Hook for the case where the tile is narrower than the focused width. The base version
        /// does nothing.
        /// </summary>
        protected virtual void ShowWithMorphing()
        {
        }

        /// <summary>
        /// On the first auto-tune of a cold boot it only makes sure automatic geometry updates are
        /// enabled. Otherwise it (re)starts the timer with delayTime, so a repeated call postpones
        /// re-enabling. It then pushes a fixed geometry to the player synchronously and disables
        /// automatic updates until EnableGeometry runs.
        /// </summary>
        private void DisableGeometryUpdate(uint delayTime)
        {
            if (Singleton<AutoTuneTimeManager>.GetInstance().IsFirstEntryByColdboot() && Singleton<AutoTuneTimeManager>.GetInstance().IsFirstAutoTuneTime())
            {
                FSLogger.InfoC("this is cold-boot case , don't need to disable and enable geometry");
                if (TvWindowView.GetInstance().VideoView().DisableAutoUpdateVideoGeometry)
                {
                    TvWindowView.GetInstance().DisableAutoUpdateVideoGeometry(false);
                }
                return;
            }

            FSLogger.InfoC("[%s1] DisableGeometryUpdate PlayState[%s2] isRecent[%s3] time[%d1]", delayTime, label, FSLogger.GetEnumName(PlayState), isRecent ? "T" : "F");
            if (enableGeometryTimer == null)
            {
                // The timer is created once and reused. Only its interval changes between calls.
                enableGeometryTimer = new Timer(delayTime);
                enableGeometryTimer.Tick += EnableGeometry;
            }
            if (enableGeometryTimer.IsRunning())
            {
                enableGeometryTimer.Stop();
            }
            enableGeometryTimer.Interval = delayTime;
            enableGeometryTimer.Start();

            if (media?.MainContentView != null && media.MainContentView is VideoCanvasView player)
            {
                player.AsynchronousPlayerUpdate = false;
                player.ForceUpdateVideoGeometry(1, 1, 10, 10);
                player.AsynchronousPlayerUpdate = true;
            }

            TvWindowView.GetInstance().DisableAutoUpdateVideoGeometry(true);
        }

        private bool EnableGeometry(object source, Timer.TickEventArgs args)
        {
            FSLogger.InfoC("[%s1] EnableGeometry PlayState[%s2] isRecent[%s3]", label, FSLogger.GetEnumName(PlayState), isRecent? "T" : "F");

            // The geometry is restored only while the tile is not StopWithoutFocus. Automatic
            // updates are re-enabled in every case. Returning false stops the NUI timer, so the
            // handler runs once per Start.
            if (PlayState != AutoPlayableItemState.StopWithoutFocus)
            {
                (media?.MainContentView as VideoCanvasView)?.ForceUpdateVideoGeometry(-1, -1, -1, -1);
            }

            TvWindowView.GetInstance().DisableAutoUpdateVideoGeometry(false);

            return false;
        }

        // Called in UpdateView()
        protected virtual void GetViewDataForSourceState(VideoViewExtension extension,
                    out string focusedIcon, out string unfocusedIcon, out string errorMsg)
        {
            // The base version provides nothing, so UpdateView uses the uiJson icons and no error
            // message. Subclasses override this to supply state-specific icons and errors.
            focusedIcon = null;
            unfocusedIcon = null;
            errorMsg = null;
        }

        protected virtual bool GetLockState(VideoViewExtension extension)
        {
            // A missing extension counts as unlocked.
            return (extension?.is_lock) ?? false;
        }

        /// <summary>
        /// Recomputed on every UpdateView. The mode is on only when tvplus_text is not blank, the
        /// uiJson title is null or empty, and the LastService config equals "vc-service". The
        /// LastService listener is then registered or unregistered to match, so it exists only
        /// while the mode is on.
        /// </summary>
        private void CheckDummyTVPlusMode(UIData uiJson, VideoViewExtension extension)
        {
            isDummyTVPlusMode = false;
            if (!string.IsNullOrWhiteSpace(extension?.tvplus_text) && string.IsNullOrEmpty(uiJson?.title ?? string.Empty))
            {
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.LastService, out string svc);
                if (svc == "vc-service")
                {
                    isDummyTVPlusMode = true;
                }
            }
            if (isDummyTVPlusMode)
            {
                RegisterConfigStrChanged();
            }
            else
            {
                UnregisterConfigStrChanged();
            }
        }

        /// <summary>
        /// Never returns null: a missing source yields an empty string.
        /// </summary>
        private string GetTitle(UIData uiJson, VideoViewExtension extension)
        {
            if (isDummyTVPlusMode)
            {
                return extension?.tvplus_text ?? string.Empty;
            }
            else
            {
                return uiJson?.title ?? string.Empty;
            }
        }

        private string GetTitleShowAttribute(VideoViewExtension extension)
        {
            // Dummy mode forces "UnfocusedOnly" whatever the JSON says, so the TV Plus text
            // follows the unfocused title rules.
            if (isDummyTVPlusMode)
            {
                return "UnfocusedOnly";
            }
            else
            {
                return extension?.title_display_mode;
            }
        }

        /// <summary>
        /// Measures the text with a temporary single-line box in the channel-name font, starting at
        /// 2 by 5 units. It reads back the width after layout, disposes the box and caps the result
        /// at 24 units. An empty string gives 0, and a measured 30 gives 24.
        /// </summary>
        private int GetTitleSizeWidth(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }
            else
            {
                var measure = new TextBox("C_TextBoxSingleLine_01")
                {
                    PointSize = Constant.T24,
                    VerticalAlign = VerticalAlignment.Center,
                    UnitSize = new UnitSize(2, 5),
                    TextWeight = "QuavilorOneUI_700",
                    ThemeTextColorChip = "CC_Basic1100",
                    OverflowOption = TextBox.LabelOverflow.Shrink,
                    Text = text
                };
                measure.UpdateLayout();
                int width = measure.UnitSizeWidth;
                EraseUtil.DisposeAndErase(ref measure);
                FSLogger.InfoC($"{width}");
                return (width > 24) ? 24 : width;
            }
        }

        private int GetTextPadding()
        {
            // The padding is 2 units in portrait and 4 in landscape. It is subtracted from the
            // view width for the text boxes.
            return PortraitMode ? 2 : 4;
        }

        /// <summary>
        /// Returns null when the entity or its UI JSON is missing, when there is no "extension"
        /// object, or when parsing throws. Any exception is caught and logged with the entity ID,
        /// so callers must handle a null extension.
        /// </summary>
        protected VideoViewExtension GetVideoExtension(Entity entity)
        {
            VideoViewExtension videoViewExtension = null;
            try
            {
                if (!string.IsNullOrEmpty(entity?.CurrentElement?.UIJson)
                    && !string.IsNullOrEmpty(JsonMap.ParseGetObjectStr(entity?.CurrentElement?.UIJson, "extension")))
                {
                    videoViewExtension = global::System.Text.Json.JsonSerializer.Deserialize<VideoViewExtension>(JsonMap.ParseGetObjectStr(entity?.CurrentElement?.UIJson, "extension"));
                }
            }
            catch
            {
                FSLogger.ErrorC("[%s1] Fail to Deserialize", entity?.ID);
                videoViewExtension = null;
            }
            return videoViewExtension;
        }

        protected int GetFocusedWidth()
        {
            // ShowMedia compares the media width with this value to choose between morphing and a
            // direct show.
            return VPGUIDef.HD_MODEL ? VPGUIDef.DEFAULT_ONNOW_TILE_WIDTH_HD_MODEL : VPGUIDef.DEFAULT_ONNOW_TILE_WIDTH;
        }

        private void UnregisterConfigStrChanged()
        {
            // Only an actual registration is undone, so this is safe to call repeatedly from
            // OnChange, CheckDummyTVPlusMode and Destroy.
            if (registerConfigStrChanged)
            {
                FSLogger.InfoC("UnregisterConfig lastService [%s1]", isDummyTVPlusMode ? "T" : "F");
                FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.LastService, this); // ACR_HOME_09
                registerConfigStrChanged = false;
            }
        }

        private void RegisterConfigStrChanged()
        {
            // Skips registration when already registered, so each UpdateView in dummy mode adds at
            // most one listener.
            if (!registerConfigStrChanged)
            {
                FSLogger.InfoC("RegisterConfig lastService [%s1]", isDummyTVPlusMode ? "T" : "F");
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.LastService, this); // ACR_HOME_09
                registerConfigStrChanged = true;
            }
        }

        // VPVideoView.HdrItemContentsNoPreview IConfigIntListener
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue) // ACR_HOME_AGING_07
        {
            // Only a change of HdrItemContentsNoPreview to 0 re-arms firstEntryHome, so the next
            // recent show again does a synchronous player update. Other values are ignored.
            if (key == FSConfigAdapter.IntKey.HdrItemContentsNoPreview)
            {
                if (changedValue == 0)
                {
                    firstEntryHome = true;
                }
            }
        }
    }
}
