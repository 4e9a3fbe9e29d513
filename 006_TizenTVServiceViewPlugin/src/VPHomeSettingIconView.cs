/*
 * Drives a settings tile whose icon is either a frame-animated JSON vector in a FrameImageBox or a
 * plain image, picked from the current element's UIJson. BindFocusAnimationData reads the
 * extension values and works out the frame range and loop counts; focus changes then play the
 * focused range or jump to the unfocused frame. Selecting a tile whose entity has more than one
 * element shrinks the plate. An update that arrives mid-shrink is held in updateEntity until the
 * hide animation ends or bounceAnimationTimer fires, then bound, and the plate grows back. A
 * select can also start a delayed loading indicator, and the tile sets pagination dots and speaks
 * its text through TTS. Create builds the timers, animations and icon, so it must run before any
 * other member.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.Tv.App.CoBA.Edenview.ResourceEdenView;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPHomeSettingIconView : VPHomeIconPreviewBase
    {
        /// <summary>
        /// Passed by Alloc as the class id of every instance it creates.
        /// </summary>
        public static readonly string CLASS_ID = "SettingPreview";
        /// <summary>
        /// Returned unchanged by Doxygen(); the keys listed here are the ones
        /// BindFocusAnimationData reads from UIJson.
        /// </summary>
        public static readonly string DOXYGEN = "This ViewPlugin is used to display settingIcon in EdenView. SettingPreview is the Subclass of IconPreview.\n" +
                "@Required Item : focused_icon, unfocused_icon, title, subtitle\n" +
                "@Extension : dim, animation_support, focused_icon_animation_count, focused_icon_animation_start_index, focused_icon_animation_end_index, unfocused_icon_index\n" +
                "@UpdateAttribute : title_bindstyle, subtitle_bindstyle";
        /// <summary>
        /// Target scale for the subtitle while the plate shrinks on select.
        /// </summary>
        private static readonly Vector3 ScaleRate_02 = new Vector3(0.2f, 0.2f, 1f);
        /// <summary>
        /// Target scale for the plate itself while it shrinks on select.
        /// </summary>
        private static readonly Vector3 ScaleRate_03 = new Vector3(0.3f, 0.3f, 1f);
        /// <summary>
        /// Full size, restored by ShowBounceAnimation.
        /// </summary>
        private static readonly Vector3 ScaleRate_1 = new Vector3(1f, 1f, 1f);

        /// <summary>
        /// Its properties carry the same names as the "extension.*" keys that
        /// BindFocusAnimationData reads through JsonMap.
        /// </summary>
        public class SettingExtension
        {
            public bool animation_support { get; set; }
            public int focused_icon_animation_count { get; set; }
            public int focused_icon_animation_start_index { get; set; }
            public int focused_icon_animation_end_index { get; set; }
            public int unfocused_icon_index { get; set; }
            public bool loading_animation_support { get; set; } = false;
            public int loading_animation_stop_count { get; set; } = 0;
        }
        /// <summary>
        /// While this one-shot 325 ms timer runs, OnSelected returns at once, so quick repeated
        /// selects are dropped.
        /// </summary>
        private Timer blockSelectTimer;

        private bool supportLoadingAnimation = false;
        /// <summary>
        /// Set from the extension value at select time; a later bind that brings a larger extension
        /// value stops the loading indicator.
        /// </summary>
        private int selectLoadingStopCount = 0; // Extension loadig animation stop count
        private int selectLoadingStopCountFromExtension = 0; // Extension loadig animation stop count
        /// <summary>
        /// Upper limit of 60 s on how long the loading indicator stays up.
        /// </summary>
        private Timer selectLoadingTimer;
        /// <summary>
        /// Delay of 2 s between a select and the start of the loading indicator.
        /// </summary>
        private Timer selectLoadingStartTimer;

        /// <summary>
        /// Zero-based position of the current element and the total element count, e.g. (2, 4) for
        /// the third of four.
        /// </summary>
        public global::System.Tuple<int, int> IndexInAllElements { get; set; }

        /// <summary>
        /// From "extension.animation_support"; when false the JSON icon shows a single still frame
        /// instead of playing.
        /// </summary>
        private bool supportFocusAnimation; // Animation support
        private FluxAnimation hideBounceAni = null;
        private FluxAnimation showBounceAni = null;

        private string startAniImagePath = null;
        private string unfocusedstartAniImagePath = null;

        /// <summary>
        /// Frame shown while unfocused, from "extension.unfocused_icon_index".
        /// </summary>
        private int unfocusedCurrentFrame = 0;
        private int frameCounts = 0;
        private int endPlayIndex = 0;
        private int startPlayIndex = 0;
        /// <summary>
        /// repeatCount full passes over startPlayIndex..endPlayIndex, then remainFrame extra frames
        /// played once by FrameImageBoxFinished.
        /// </summary>
        private int repeatCount = 0;
        private int remainFrame = 0;
        /// <summary>
        /// Cleared by PreSelected and set by every bind, so PostSelected can tell whether new data
        /// arrived after the select.
        /// </summary>
        private bool isUpdated = false;
        /// <summary>
        /// True when the focused icon path contains ".json"; focus handlers only drive frames in
        /// that case.
        /// </summary>
        private bool supportJsonAnimation = false;
        private FrameImageBox settingIcon = null;

        /// <summary>
        /// True from the start of the shrink until ShowBounceAnimation restores the plate; the tick
        /// handler and binds use it to know a grow-back is pending.
        /// </summary>
        private bool preSelectedAnimation = false;
        private bool postSelectedAnimation = false;
        /// <summary>
        /// One-shot fallback that applies a deferred update and grows the plate back if no bind has
        /// done so.
        /// </summary>
        private Timer bounceAnimationTimer = null;
        /// <summary>
        /// needToUpdate and updateEntity hold the latest entity that came in while the hide
        /// animation was playing.
        /// </summary>
        private bool needToUpdate = false;
        private Entity updateEntity = null;

        public VPHomeSettingIconView (ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC ("");
            bBGPlateRound = true;
        }

        public override void Create (FluxView myView, Entity entity)
        {
            base.Create (myView, entity);

            // The fallback fires 2 s after the shrink on Tizen Lite devices, 1 s elsewhere.
            uint tickInterval = (uint) (FSSystemProperty.IsTizenLite ? 2000 : 1000);
            bounceAnimationTimer = new Timer(tickInterval);
            // Applies any deferred entity first; that bind already grows the plate back and clears
            // preSelectedAnimation. The check below covers the case with no deferred entity.
            // Returning false makes the timer fire once.
            bounceAnimationTimer.Tick += (source, e) =>
            {
                FSLogger.InfoC("");
                UpdateViewAfterHideAni();

                /// animate
                if (preSelectedAnimation)
                {
                    ShowBounceAnimation(false);
                }

                return false;
            };
            // Sized to IconSize and centred in the plate; loads asynchronously.
            settingIcon = new FrameImageBox()
            {
                Name = "Indicator",
                UnitSize = IconSize,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                Focusable = false,
                SynchronousLoading = false
            };

            settingIcon.InputEnabler["Touch"] = false; // Don't send input event.
            settingIcon.InputEnabler["Tap"] = false; // Don't send input event.

            // Tick returns false, so each Start blocks selects for a single 325 ms period.
            blockSelectTimer = new Timer (325); // Animation mininmum time is 300ms. alittle extended.
            blockSelectTimer.Tick += (source, args) =>
            {
                return false;
            };

            selectLoadingTimer = new Timer (60000);
            selectLoadingTimer.Tick += OnSelectLoadingTimerTick;

            selectLoadingStartTimer = new Timer (2000);
            selectLoadingStartTimer.Tick += OnSelectLoadingStartTimerTick;

            // Hide runs 200 ms and show 300 ms, matching the AnimateTo durations; StopFinal leaves
            // properties at their end values when stopped.
            hideBounceAni = new FluxAnimation (200);
            hideBounceAni.EndAction = Animation.EndActions.StopFinal;
            hideBounceAni.Finished += HideBounceAniFinished;
            showBounceAni = new FluxAnimation (300);
            showBounceAni.EndAction = Animation.EndActions.StopFinal;
            showBounceAni.Finished += ShowBounceAniFinished;

            // UpdateView reads hideBounceAni.State, so it has to come after the animations are
            // built.
            imageTile.GetUIPlate()?.Add(settingIcon);
            UpdateView (entity);
        }

        private void ShowBounceAniFinished (object sender, EventArgs e)
        {
            // Once the grow-back ends, an "off" tile is dimmed to 0.4 on projectors and 0.5
            // elsewhere. This overrides the 0.5 that ShowBounceAnimation animates to.
            settingIcon.Opacity = (isOff ? (FSSystemProperty.IsProjector ? 0.4f : 0.5f) : 1f);
        }

        private void HideBounceAniFinished (object sender, EventArgs e)
        {
            UpdateViewAfterHideAni ();
        }

        private void UpdateViewAfterHideAni()
        {
            // Runs only when a shrink is active and an entity was deferred; clearing both stops
            // the same entity from being bound twice, e.g. by the animation end and then the
            // timer.
            if (preSelectedAnimation && needToUpdate && updateEntity != null)
            {
                BindFocusAnimationData(updateEntity);
                updateEntity = null;
                needToUpdate = false;
                isUpdated = true;
            }
        }
        /// <summary>
        /// Hides the base Alloc so the factory creates this subclass under CLASS_ID.
        /// </summary>
        public new static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPHomeSettingIconView(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// Finds the current element with == and stores (index, count). If the list is empty or the
        /// element is missing, the earlier value stays; (1, 1) is used only if there was never one.
        /// </summary>
        private void SetIndexInAllElements(Element element, IReadOnlyList<Element> entityElements) {
            if (entityElements == null || entityElements.Count == 0) {
                FSLogger.ErrorC ("The entity has no elements, but has current element! element UIJson is %s1", element?.UIJson);
            } else {
                var size = entityElements.Count;
                int i = 0;
                for (; i < size; i++) {
                    if (element == entityElements[i]) {
                        IndexInAllElements = Tuple.Create (i, size);
                        break;
                    }
                }
                // The loop ran to the end without a match; IndexInAllElements is left unchanged.
                if (i == size) {
                    FSLogger.ErrorC ("CurrentElement of Entity is not in Elements!");
                }
            }
            if (IndexInAllElements == null) {
                // A count of 1 turns off pagination in SetPagination and skips the shrink in
                // OnSelected.
                IndexInAllElements = Tuple.Create (1, 1);
            }
        }

        public override void OnHovered (object source, View.HoverEventArgs e)
        {
            FSLogger.DebugC ("OnHovered %s1 - %s2", ClassID, InstanceID);
            // Pointer Down or Motion counts as focus; Leave or Interrupted counts as unfocus
            // without selection.
            var state = e.Hover.GetState (0);
            base.OnHovered (source, e);
            switch (state) {
                case PointStateType.Down:
                case PointStateType.Motion:
                    OnFocused (true);
                    break;
                case PointStateType.Leave:
                case PointStateType.Interrupted:
                    OnUnfocused (false, true);
                    break;
            }
        }

        public override void OnFocused (bool notifyEvent = true) {
            FSLogger.DebugC ("OnFocused %s1 - %s2", ClassID, InstanceID);
            // Focused frames play only for remote-key input or while hovered, and only for a JSON
            // icon.
            if ((FSInputDeviceManager.GetInstance ().CheckInputDeviceRemoteKey () || bHovered) && supportJsonAnimation) {
                VectorAnimationPlay ();
            }
            base.OnFocused (notifyEvent);
        }

        public override void OnUnfocused (bool selected = false, bool notifyEvent = true) {
            FSLogger.DebugC ("OnUnfocused %s1 - %s2", ClassID, InstanceID);

            // With pointer input, an unfocus that arrives while still hovered is dropped
            // completely, base call included, so the tile stays focused under the cursor.
            if (!FSInputDeviceManager.GetInstance ().CheckInputDeviceRemoteKey () && bHovered) {
                FSLogger.DebugC ("Mouse activated and hovered.");
                return;
            }

            if (supportJsonAnimation) {
                UnFocusedVectorAnimationPlay ();
            }
            base.OnUnfocused (selected, notifyEvent);
        }

        public override void Destroy()
        {
            FSLogger.DebugC ("Destroy %s1 - %s2", ClassID, InstanceID);

            // Disposal runs inside the callback given to FSEventManager.Send, and base.Destroy is
            // called after Send returns. Handlers are detached before their owners are disposed.
            FSEventManager.Send(
                (FSEventManager.Object o) =>
                {
                    using (new CheckTime("Dispose:VPSettingIconView"))
                    {
                        blockSelectTimer.Stop();
                        blockSelectTimer.Dispose();
                        blockSelectTimer = null;

                        if (settingIcon != null)
                        {
                            settingIcon.Finished -= FrameImageBoxFinished;
                        }

                        EraseUtil.DisposeAndErase(ref settingIcon);
                        
                        if (hideBounceAni != null)
                        {
                            hideBounceAni.Finished -= HideBounceAniFinished;
                        }

                        if (showBounceAni != null)
                        {
                            showBounceAni.Finished -= ShowBounceAniFinished;
                        }
                        EraseUtil.DisposeAndEraseAni(ref hideBounceAni);
                        EraseUtil.DisposeAndEraseAni(ref showBounceAni);
                        EraseUtil.DisposeAndEraseTimer (ref bounceAnimationTimer);

                        EraseUtil.DisposeAndEraseTimer (ref selectLoadingTimer);
                        EraseUtil.DisposeAndEraseTimer (ref selectLoadingStartTimer);
                    }
                }
            );
            base.Destroy();
        }

        private void UpdateView(Entity entity)
        {
            // Binding mid-shrink would replace the icon while it is disappearing, so the entity is
            // stored and bound when the hide ends. A later update replaces an earlier deferred
            // one.
            if (preSelectedAnimation && hideBounceAni.State == Animation.States.Playing)
            {
                updateEntity = entity;
                needToUpdate = true;
            }
            else
            {
                updateEntity = null;
                needToUpdate = false;
                BindFocusAnimationData(entity);
                isUpdated = true;
            }

            FSLogger.DebugC("Exit");
        }

        public override void SetPagination (Entity entity)
        {
            base.SetPagination (entity);

            if (entity == null)
            {
                return;
            }

            SetIndexInAllElements(entity.CurrentElement, entity.Elements);

            // Item1 is zero-based and is passed as is, e.g. the third of five elements gives
            // TotalStep 5 and CurrentStep 2.
            int currentElementDotCount = IndexInAllElements.Item2;
            int currentElementDotIndex = IndexInAllElements.Item1;

            using (new CheckTime($"Dot count = {currentElementDotCount} dot index = {currentElementDotIndex}"))
            {
                // PaginationBase only support range than 2
                if (currentElementDotCount == 1)
                {
                    // A single element has no dots, so pagination is turned off on the tile.
                    if (imageTile != null)
                    {
                        imageTile.StatePaginatioEnabled = false;
                    }
                }
                else
                {
                    if (imageTile != null && !imageTile.StatePaginatioEnabled)
                    {
                        imageTile.StatePaginatioEnabled = true;
                    }

                    Pagination paginationObj = imageTile?.GetPagination();
                    if (paginationObj != null)
                    {
                        // On a count change both values are rewritten; otherwise only a changed
                        // step is written.
                        if (paginationObj.TotalStep != currentElementDotCount) {
                            paginationObj.TotalStep = currentElementDotCount;
                            paginationObj.CurrentStep = currentElementDotIndex;
                        } else if (paginationObj.CurrentStep != currentElementDotIndex) {
                            paginationObj.CurrentStep = currentElementDotIndex;
                        }

                        // Layout is refreshed after every pass with more than one element, even
                        // when nothing changed.
                        paginationObj.UpdateLayout();
                    }
                }
            }
        }

        public override void Update (Entity entity)
        {
            FSLogger.DebugC ("Update %s1 - %s2", ClassID, InstanceID);

            base.Update (entity);
            // The base update runs first, then the icon is bound or deferred.
            UpdateView(entity);
        }

        private void PreSelected()
        {
            // Initialize isUpdated
            isUpdated = false;
            // Starts the shrink; the bind that follows sets isUpdated again.
            HideBounceAnimation();
        }

        private void HideBounceAnimation()
        {
            FSLogger.InfoC("Start - preSelectedAnimation[%s1]", preSelectedAnimation ? "T" : "F");

            // Without animation support nothing shrinks and preSelectedAnimation stays as it was;
            // only postSelectedAnimation is reset.
            if (FSSystemProperty.IsAnimationSupport)
            {
                // Stops any running grow-back or earlier shrink and clears old targets before new
                // ones are added.
                bounceAnimationTimer.Stop();
                showBounceAni.Stop();
                hideBounceAni.Stop();
                hideBounceAni.Clear();

                UIPlate uiPlate = imageTile.GetUIPlate();
                if (uiPlate != null)
                {
                    hideBounceAni.AnimateTo(uiPlate, "Scale", ScaleRate_03, 0, 200, VPGUIDef.ALPHAFUNCTION_FLUX_BASIC);
                    hideBounceAni.AnimateTo(uiPlate, "Opacity", 0.2f, 0, 200, VPGUIDef.ALPHAFUNCTION_FLUX_BASIC);

                    if (supportFocusAnimation)
                    {
                        // The icon only fades with the plate when it is an animated icon.
                        hideBounceAni.AnimateTo(settingIcon, "Opacity", 0.2f, 0, 200, VPGUIDef.ALPHAFUNCTION_FLUX_BASIC);
                    }

                    TextBox subTextBox = imageTile.GetSubText();
                    if (subTextBox != null)
                    {
                        hideBounceAni.AnimateTo(subTextBox, "Scale", ScaleRate_02, 0, 200, VPGUIDef.ALPHAFUNCTION_FLUX_BASIC);
                    }

                    // Set only when a plate exists, so the later grow-back only acts after a real
                    // shrink.
                    preSelectedAnimation = true;

                    FSLogger.InfoC("End", preSelectedAnimation ? "T" : "F");
                }

                hideBounceAni.Play();
                // Started after the shrink begins, so it fires 1 or 2 s later unless a bind stops
                // it first.
                bounceAnimationTimer.Start();
            }

            postSelectedAnimation = false;
        }

        private void ShowBounceAnimation(bool forced = false)
        {
            FSLogger.InfoC("Start - preSelectedAnimation[%s1]", preSelectedAnimation ? "T" : "F");

            // forced skips both the support flag and preSelectedAnimation; the scale check in
            // BindFocusAnimationData uses it.
            if (((FSSystemProperty.IsAnimationSupport && preSelectedAnimation) || forced))
            {
                hideBounceAni.Stop();
                showBounceAni.Stop();
                showBounceAni.Clear();

                UIPlate uiPlate = imageTile.GetUIPlate();
                if (uiPlate != null)
                {
                    // Scale returns over 300 ms with the appear curve; opacity returns faster,
                    // over 217 ms.
                    showBounceAni.AnimateTo(uiPlate, "Scale", ScaleRate_1, 0, 300, VPGUIDef.ALPHAFUNCTION_FLUX_APPEAR_02);
                    showBounceAni.AnimateTo(uiPlate, "Opacity", 1f, 0, 217, VPGUIDef.ALPHAFUNCTION_FLUX_BASIC);

                    if (supportFocusAnimation)
                    {
                        // An animated icon on an "off" tile comes back to 0.5 opacity instead of
                        // full.
                        showBounceAni.AnimateTo(settingIcon, "Opacity", (isOff ? 0.5f : 1f) , 0, 217, VPGUIDef.ALPHAFUNCTION_FLUX_BASIC);
                    }

                    TextBox subTextBox = imageTile.GetSubText();
                    if (subTextBox != null)
                    {
                        showBounceAni.AnimateTo(subTextBox, "Scale", ScaleRate_1, 0, 300, VPGUIDef.ALPHAFUNCTION_FLUX_APPEAR_02);
                    }

                    // Cleared here so the tick handler and later binds do not grow the plate back
                    // again.
                    preSelectedAnimation = false;

                    FSLogger.InfoC("End", preSelectedAnimation ? "T" : "F");
                }

                showBounceAni.Play();
            }

            // Set even when the grow-back did not run.
            postSelectedAnimation = true;
        }

        private void PostSelected()
        {
            // Nothing to resync when no shrink animation took place.
            if (!FSSystemProperty.IsAnimationSupport) {
                return;
            }

            // No new data since the select, so the icon goes back to its starting frame.
            if (!isUpdated) {
                SyncUIData();
            }
        }

        private void SyncUIData()
        {
            if (supportFocusAnimation)
            {
                settingIcon.CurrentFrameIndex = startPlayIndex;
            }
        }

        /// <summary>
        /// Detaches itself, so it acts once per play. It then plays the remaining frames one time,
        /// e.g. start 10, remainFrame 5 plays frames 10..14.
        /// </summary>
        private void FrameImageBoxFinished (object sender, EventArgs args)
        {
            FrameImageBox frameImageBox = (FrameImageBox)sender;
            frameImageBox.Finished -= FrameImageBoxFinished;

            if (remainFrame > 0)
            {
                FSLogger.DebugC ("Finished callback(remainFrame : %d1)", remainFrame);

                frameImageBox.SetMinandMaxFrame (startPlayIndex, startPlayIndex + remainFrame - 1, false);
                frameImageBox.LoopCount = 1;
                frameImageBox.Play ();
            }
        }

        public override void OnSelected ()
        {
            FSLogger.DebugC ("OnSelected %s1 - %s2", ClassID, InstanceID);

            // Selects are ignored while the loading indicator is visible.
            if (imageTile.SelectLoadingVisible()){
                return;
            }

            if (blockSelectTimer.IsRunning ()){
                return;
            }

            /// Before PreSelected, terminate json Animation
            if (supportFocusAnimation && settingIcon != null)
            {
                // Detached first so stopping does not also trigger the leftover-frame playback;
                // BakeFinal keeps the frame where it stopped.
                settingIcon.Finished -= FrameImageBoxFinished;
                settingIcon.Stop(FrameImageBox.EndActions.BakeFinal);
            }
            /// Select of FocusInputEffect of Page takes focus, then blocking focus event from remote control.
            blockSelectTimer.Start ();

            int indicatorCount = IndexInAllElements.Item2;
            // Only a tile with several elements shrinks and grows on select.
            if (indicatorCount > 1)
            {
                PreSelected();
            }

            base.OnSelected ();

            // Each select restarts the 2 s delay instead of stacking a second one.
            selectLoadingStartTimer.Stop();

            if (supportLoadingAnimation) {
                // Records the stop count seen at select time for comparison in later binds.
                selectLoadingStopCount = selectLoadingStopCountFromExtension;
                selectLoadingStartTimer.Start();
            }

        }

        private void BindFocusAnimationData(Entity entity)
        {
            using (new CheckTime("BindFocusAnimationData"))
            {
                FSLogger.InfoC(
                    "preSelected: %s1, postSelected: %s2 , isSubtitleUpdated: %s3"
                    , preSelectedAnimation ? "T" : "F", postSelectedAnimation ? "T" : "F", isSubtitleUpdated ? "T" : "F");

                // This bind itself handles the grow-back below, so the fallback is no longer
                // needed.
                bounceAnimationTimer.Stop();

                /// Settings
                JsonMap settingExtension = new JsonMap();
                // Missing keys fall back to false or 0 through the ?? defaults below.
                settingExtension.Parse(entity?.CurrentElement?.UIJson);
                supportFocusAnimation = settingExtension.GetValueBool(settingExtension.GetNode("extension.animation_support")) ?? false;
                frameCounts = settingExtension.GetValueInt(settingExtension.GetNode("extension.focused_icon_animation_count")) ?? 0;
                FSLogger.DebugC("settingExtension.animation_support: %s1", supportFocusAnimation ? "T" : "F");
                FSLogger.DebugC("settingExtension.focused_icon_animation_count: %d1", frameCounts);

                /// Resource Management
                rmInstance.GetLocalPath(entity, settingExtension.GetValueStr(settingExtension.GetNode("focused_icon")), settingExtension.GetValueStr(settingExtension.GetNode("unfocused_icon")), out startAniImagePath, out unfocusedstartAniImagePath);
                FSLogger.DebugC("startAniImagePath : %s1", startAniImagePath);

                supportLoadingAnimation = settingExtension.GetValueBool(settingExtension.GetNode("extension.loading_animation_support")) ?? false;
                selectLoadingStopCountFromExtension = settingExtension.GetValueInt(settingExtension.GetNode("extension.loading_animation_stop_count")) ?? 0;
                FSLogger.DebugC("settingExtension.loading_animation_support: %s1", supportLoadingAnimation ? "T" : "F");
                FSLogger.DebugC("settingExtension.loading_animation_stop_count : %d1", selectLoadingStopCountFromExtension);

                // A bind whose extension stop count is larger than the one recorded at select
                // stops loading, e.g. 3 recorded at select and an update carrying 4.
                if (selectLoadingStopCount < selectLoadingStopCountFromExtension) {
                    StopLoadingAnimation();
                }

                // Only the ".json" substring of the focused icon path decides between vector
                // frames and a plain image.
                if (startAniImagePath.Contains(".json"))
                {
                    settingIcon.Show();

                    /// If is supported, play MinFrame ~ MaxFrame
                    /// If not, only MinFrame

                    /// Total UnFocused Animation
                    /// focusedIcon's play
                    /// leftFrames's play when isAnimationSupport == false

                    /// OnFocused is within ~ MaxFrame
                    /// OnUnfocused is within MaxFrame ~ totalFrame - 1
                    /// OnEvent      totalFrame - 1 ~

                    supportJsonAnimation = true;

                    startPlayIndex = settingExtension.GetValueInt(settingExtension.GetNode("extension.focused_icon_animation_start_index")) ?? 0;
                    unfocusedCurrentFrame = settingExtension.GetValueInt(settingExtension.GetNode("extension.unfocused_icon_index")) ?? 0;

                    // The JSON is reassigned, and opacity reset, only when the path changes, so
                    // repeated binds don't reload the same file.
                    if (settingIcon.JsonFilePath != startAniImagePath)
                    {
                        settingIcon.JsonFilePath = startAniImagePath;
                        settingIcon.Opacity = isOff ? 0.5f : 1f;
                    }

                    var totalOnFocused = settingExtension.GetValueInt(settingExtension.GetNode("extension.focused_icon_animation_end_index")) ?? 0;
                    // One pass covers start..end inclusive. With start 10, end 19 and 25 frames:
                    // passes of 10 frames, repeatCount 2, remainFrame 5. With only 6 frames,
                    // repeatCount is 0 and the range becomes 10..15.
                    repeatCount = (int)(frameCounts / (totalOnFocused - startPlayIndex + 1));
                    if (repeatCount > 0)
                    {
                        endPlayIndex = totalOnFocused;
                        remainFrame = frameCounts % (endPlayIndex - startPlayIndex + 1);
                    }
                    else
                    {
                        endPlayIndex = startPlayIndex + frameCounts - 1;
                        remainFrame = 0;
                    }

                    // Without focus animation the range becomes one frame. With remainFrame 5 and
                    // start 10 it is frame 14; without any remainder it is the old endPlayIndex.
                    if (!supportFocusAnimation)
                    {
                        if (remainFrame > 0)
                        {
                            endPlayIndex = startPlayIndex + remainFrame - 1;
                        }

                        startPlayIndex = endPlayIndex;
                        remainFrame = 0;
                        repeatCount = 0;
                    }

                    FSLogger.DebugC("startPlayIndex:%d1, endPlayIndex:%d2, frameCounts:%d3,  unfocusedCurrentFrame:%d4 Focused %s1", startPlayIndex, endPlayIndex, frameCounts, unfocusedCurrentFrame, (base.Focused ? "T" : "F"));

                    // The icon starts out in the state that matches current focus.
                    if (base.Focused)
                    {
                        FSLogger.DebugC ("Play FocusedVectorAnimation in BindData");

                        VectorAnimationPlay ();
                    }
                    else
                    {
                        FSLogger.DebugC ("Play UnfocusedVectorAnimation in BindData ");

                        UnFocusedVectorAnimationPlay ();
                    }

                } else {
                    // Non-JSON icons hide the frame box and show the focused or unfocused image
                    // according to current focus.
                    settingIcon.Hide();

                    supportJsonAnimation = false;
                    SetMainImageResourceURL(base.Focused ? startAniImagePath : unfocusedstartAniImagePath);
                }

                // Finishes a pending shrink now that new data is bound.
                if (preSelectedAnimation)
                {
                    ShowBounceAnimation(false);
                }

                // Guard for a plate left at a scale other than 1 with no grow-back running; it
                // forces a full restore.
                if (showBounceAni.State != Animation.States.Playing && imageTile.GetUIPlate() is UIPlate uiPlate && uiPlate.Scale?.X != 1)
                {
                    FSLogger.ErrorC("Scale Error");            
                    ShowBounceAnimation(true);                
                }

                // Speaks the tile only once per subtitle change, and only while focused on
                // non-signage devices.
                if (isSubtitleUpdated && base.Focused && !FSSystemProperty.IsSignage)
                {
                    isSubtitleUpdated = false;
                    PlayTTS();
                }

                // The JsonMap is disposed after every read in this bind is done.
                settingExtension.Dispose();
            }
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        private void VectorAnimationPlay ()
        {
            if (settingIcon == null) {
                return;
            }

            // With animation support the range plays repeatCount times, or once, and leftover
            // frames are chained through the Finished handler.
            if (supportFocusAnimation)
            {
                settingIcon.SetMinandMaxFrame (startPlayIndex, endPlayIndex, false);
                if (repeatCount > 0)
                {
                    settingIcon.LoopCount = repeatCount;
                }
                else
                {
                    settingIcon.LoopCount = 1;
                }

                if (remainFrame > 0)
                {
                    // Removed before being added so the handler is attached at most once.
                    settingIcon.Finished -= FrameImageBoxFinished;
                    settingIcon.Finished += FrameImageBoxFinished;
                }

                // An animation already playing is not restarted, so refocusing does not jump back
                // to the first frame.
                if (settingIcon.AnimationState != FrameImageBox.AnimationStates.Playing)
                {
                    FSLogger.DebugC ("startPlayIndex %d1 endPlayIndex %d2 repeatCount %d3", startPlayIndex, endPlayIndex, repeatCount);
                    settingIcon.Play();
                }
            }
            else
            {
                // Without focus animation the icon just holds the single frame computed in
                // BindFocusAnimationData.
                settingIcon.CurrentFrameIndex = startPlayIndex;
            }
        }

        /// <summary>
        /// Ends the loading indicator after 60 s; returning false makes it fire once.
        /// </summary>
        private bool OnSelectLoadingTimerTick (object sender, Timer.TickEventArgs args) {
            StopLoadingAnimation();
            return false;
        }

        /// <summary>
        /// Support may have been turned off by a bind during the 2 s wait; in that case the
        /// indicator is stopped instead. Each start restarts the 60 s limit.
        /// </summary>
        private void StartLoadingAnimation() {
            if (supportLoadingAnimation) {
                FSLogger.Debug("SelectLoading Start");
                selectLoadingTimer.Stop();
                imageTile.StartLoadingAnimation();
                selectLoadingTimer.Start();
            } else {
                imageTile.StopLoadingAnimation();
            }
        }

        private void StopLoadingAnimation() {
            FSLogger.Debug("SelectLoading Stop");
            // Also cancels a pending delayed start, so a stop issued during the 2 s wait prevents
            // the indicator from ever showing.
            selectLoadingStartTimer.Stop();
            selectLoadingTimer.Stop();
            imageTile.StopLoadingAnimation();
        }

        private bool OnSelectLoadingStartTimerTick (object sender, Timer.TickEventArgs args) {
            StartLoadingAnimation();
            return false;
        }

        private void UnFocusedVectorAnimationPlay () {
            FSLogger.DebugC ("%d1 %d2",startPlayIndex, endPlayIndex);

            if (settingIcon == null) {
                return;
            }

            /// Support UnFocusedAnimation with full frame when it doesn't support Animation
            if (supportJsonAnimation)
            {
                // Stops playback, keeping the frame it reached, then jumps to the configured
                // unfocused frame.
                settingIcon.Stop(FrameImageBox.EndActions.BakeFinal);
                settingIcon.CurrentFrameIndex = unfocusedCurrentFrame;
            }
        }

        protected override void UpdateTitle(string titleText, string subtitleText, bool supportMarker)
        {
            // An empty title makes the subtitle show as the single title line, with the empty
            // title passed as subtitle.
            if (string.IsNullOrEmpty(titleText)) {  // If no titleText, move subtitle to title as single
                base.UpdateTitle (subtitleText, titleText, supportMarker);
            } else {
                base.UpdateTitle (titleText, subtitleText, supportMarker);
            }

            if (supportMarker) {
                imageTile.EnableMarkup();
            }
        }

        private void PlayTTS()
        {
            // Nothing is spoken for a dim tile, an empty subtitle, or before any element position
            // is known.
            if (isDim || string.IsNullOrEmpty(imageTile.SubText) || IndexInAllElements == null)
            {
                return;
            }

            string choiceContent = "";
            int multiChoiceSize = IndexInAllElements.Item2;
            // Item1 is zero-based, so (1, 3) is spoken as item 2 of 3.
            int currentItemIndex = IndexInAllElements.Item1 + 1; //mean choice list count
            // Only several elements add the selected marker and the position phrase after the main
            // text and subtitle.
            if (multiChoiceSize > 1) 
            {
                choiceContent += imageTile.MainText;
                choiceContent += ", " + imageTile.SubText;
                choiceContent += ", " + ResourceEdenView.Text(ResourceEdenView.TextType.TWO_ROW_POSITION_INDICATOR_SELECTED);
                choiceContent += " " + string.Format(ResourceEdenView.Text(ResourceEdenView.TextType.TWO_ROW_ITEM_POSITION_INDICATOR_OF), currentItemIndex.ToString(), multiChoiceSize.ToString());
            }
            else
            {
                choiceContent += imageTile.MainText;
                choiceContent += ", " + imageTile.SubText;
            }
            TtsPlayer.Play(choiceContent, TtsPlayer.ContentPosition.TWO_ROW);
        }
    }
}
