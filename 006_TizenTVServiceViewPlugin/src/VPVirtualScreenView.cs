/*
 * Shows one recent-app tile either as a still thumbnail with a title or as a live virtual screen
 * of that app, and switches between the two under the auto-play manager. Create takes a virtual
 * screen id from a static pool, builds the wrapper tile with the thumbnail layout on top of a
 * hidden live screen component, then registers with AutoPlayManager. PrePlay and Play decide
 * whether the app can be shown live; if so the app's PID is bound to the screen, the wind is shown
 * and the thumbnail hidden, while Stop, app termination and the "vs_hide" value bring the
 * thumbnail back and release the binding. Destroy unregisters, releases the screen and returns the
 * id to the pool.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.Application;
using Tizen.TV.Application.Window;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;


namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Implements IAutoPlayable so AutoPlayManager can drive PrePlay, Play and Stop, and
    /// IChangeValue so the "vs_hide" value registered in RegisterEventHandler reaches
    /// OnChangeValue.
    /// </summary>
    internal class VPVirtualScreenView : VPFlexibleViewBase, IAutoPlayable, IChangeValue
    {
        #region Constants
        public static readonly string CLASS_ID = "VirtualScreenView";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display recent app.";
        /// <summary>
        /// State name handed to the VirtualScreenComponent constructor in CreateVSC.
        /// </summary>
        private const string VirtualStateName = "FLUX";
        #endregion
        #region Instance variable
        private FLUX.Component.TextBox textBox;
        private FLUX.Component.Layout thumbnailLayout;
        private FLUX.Component.ImageTileBasic wrapperComponent;
        private FLUX.Component.VirtualScreenComponent virtualScreenComponent;
        /// <summary>
        /// Fetched from WindManager on the first SetWind that passes its isSetVSC check; until then
        /// UnsetWind logs and returns without doing anything.
        /// </summary>
        private Wind wind = null;
        private string topmostAppID = null;
        private string topmostAppStoreID = null;
        /// <summary>
        /// Cleared on each UpdateView and replaced by the parsed launch_params when present, then
        /// passed to screenController.SetAppData.
        /// </summary>
        private Dictionary<string, string> appLaunchParams = new Dictionary<string, string>();
        /// <summary>
        /// PID looked up once in Create and used in SetVSC as the parent PID of the virtual screen.
        /// </summary>
        private int myPID = -1;
        /// <summary>
        /// PID of the topmost app while it is bound to the virtual screen; reset to -1 by UnsetVSC.
        /// </summary>
        private int recentPID = -1;
        /// <summary>
        /// -1 means no id was taken from availableVSIds, in which case Destroy returns nothing to
        /// the pool.
        /// </summary>
        private int virtualScreenID = -1;
        private bool isAppTerminated = false;
        private bool isAppLocked = false;
        /// <summary>
        /// True only between a successful SetVSC and the next UnsetVSC; guards every release and is
        /// required by SetWind.
        /// </summary>
        private bool isSetVSC = false;
        /// <summary>
        /// Set by OnSelected when selection has to wait for the locked app to resume;
        /// OnAppStateChanged then performs the selection. PrePlay, Stop and UnsetVSC clear it.
        /// </summary>
        private bool isLockedAppSelected = false;
        private string lockFocusedIcon = "";
        private string focusedIcon = "";
        private VirtualScreenController screenController = null;

        /// <summary>
        /// Values passed to SetVirtualScreenDimAlpha: DimWindowDepth24 when the thumbnail is shown
        /// over the screen, DimWindowDepth32 when it is hidden.
        /// </summary>
        private readonly int DimWindowDepth32 = 1;
        private readonly int DimWindowDepth24 = 0;

        /// <summary>
        /// Shared by every instance. Create takes from the front and Destroy inserts back at the
        /// front; e.g. two views take 101 and 102, leaving [103], and destroying the first gives
        /// [101, 103], so 101 is handed out next.
        /// </summary>
        private static List<int> availableVSIds = new List<int> { 101, 102, 103 };
        /// <summary>
        /// Reported through GetPlayState; PrePlay, Play and Stop set it.
        /// </summary>
        private AutoPlayableItemState PlayState = AutoPlayableItemState.StopWithoutFocus;
        #endregion

        public VPVirtualScreenView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.InfoC("");
        }

        /// <summary>
        /// Factory that builds the view with the fixed CLASS_ID.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.InfoC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPVirtualScreenView(parent, CLASS_ID, instanceId);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        /// <summary>
        /// Order matters: event handlers and the controller come first, then the id, the component
        /// tree, the first UpdateView, and registration with AutoPlayManager last.
        /// </summary>
        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.InfoC("Create: %s1 - %s2",
                ClassID, InstanceID);
            NoListEffect = true;
            FocusLine = FocusLineEffect.ModeIndependent;
            RegisterEventHandler();
            screenController = new VirtualScreenController();
            myPID = VirtualScreenController.GetAppPid("com.quavilor.tv.csfs");

            // With all three ids in use the exception is only logged; virtualScreenID stays -1 and
            // creation carries on.
            if (availableVSIds.Count > 0)
            {
                virtualScreenID = availableVSIds[0];
                availableVSIds.RemoveAt(0);
                FSLogger.InfoC("Alloc virtual screen id %d1", virtualScreenID);
            }
            else
            {
                FSLogger.Exception(new Exception("Already create 3 virtual screen at same time , Not Support More !"));
            }

            using (var checkTime = new CheckTime("Create VirtualScreenView"))
            {
                base.Create(myView, entity);
                checkTime.Check("Start");

                wrapperComponent = new ImageTileBasic("C_ImageTileBasic_01")
                {
                    UnitSize = viewSize,
                    UnitCornerRadiusSizeType = VPGUIDef.UNIT_CORNER_RADIUS_SIZE_TYPE,
                    RoundCornerEnabled = true,
                    RoundCornerStrokeEnabled = true,
                };

                // Touch and tap are disabled on the wrapper, the text box and the live screen
                // component alike.
                wrapperComponent.InputEnabler["Touch"] = false;
                wrapperComponent.InputEnabler["Tap"] = false;
                // The same 1.0 scale in every state, so focus does not resize the tile.
                wrapperComponent.UpdateStateProperty(StateUtility.StateAll, "Scale", new Vector3(1.0f, 1.0f, 1.0f));
                myView.Add(wrapperComponent);

                // Napkin layout sized to its parent; it carries the icon as its background image
                // and holds the title box.
                thumbnailLayout = new Layout(LayoutTypes.Napkin);
                thumbnailLayout.Name = "ThumbnailImage";
                thumbnailLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ParentSize;
                thumbnailLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ParentSize;
                thumbnailLayout.LayoutParam.Padding.Right = 2;
                thumbnailLayout.LayoutParam.Padding.Bottom = 1;
                thumbnailLayout.LayoutParam.Align = Aligns.MiddleCenter;

                if (VPGUIDef.ROUND_CORNER_SUPPORT)
                {
                    thumbnailLayout.UnitCornerRadius = VPGUIDef.UNIT_CORNER_RADIUS_SIZE;
                }

                wrapperComponent.Add(thumbnailLayout);
                // CreateVSC later puts the live screen under this layout, so the thumbnail covers
                // the screen whenever it is shown.
                thumbnailLayout.LowerToBottom();


                // Title box filling the thumbnail layout with text aligned to the bottom right.
                textBox = new TextBox("C_TextBoxMultiLine_01")
                {
                    Name = "EdenVSTextBox",
                    ThemeTextColorChip = "CC_Basic1100",
                    TextWeight = "QuavilorOneUI_700",
                    PointSize = FLUX.Component.Constant.T28,
                    HorizontalAlign = HorizontalAlignment.End,
                    VerticalAlign = VerticalAlignment.Bottom,
                };
                textBox.InputEnabler["Touch"] = false;
                textBox.InputEnabler["Tap"] = false;
                textBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ParentSize;
                textBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ParentSize;
                thumbnailLayout.Add(textBox);

                // Must follow the thumbnail setup, because CreateVSC adds to wrapperComponent and
                // lowers the screen below thumbnailLayout.
                CreateVSC();

                // Runs after all components exist, since UpdateView resizes and fills each of
                // them.
                UpdateView(entity);

                // Registered last, so auto-play callbacks only reach a fully built view.
                AutoPlayManager.GetInstance().Register(this);
            }
        }

        /// <summary>
        /// Teardown reverses Create: stop auto-play and events first so no callback lands
        /// mid-destroy, reset the dim and raise state, release the PID and wind, dispose
        /// components, then return the id.
        /// </summary>
        public override void Destroy()
        {
            FSLogger.DebugC("Destroy");
            AutoPlayManager.GetInstance().Unregister(this);
            UnregisterEventHandler();
            UpdateVSCThumbnailVisible(false);
            DestroyVSC();

            EraseUtil.DisposeAndErase(ref textBox);
            EraseUtil.DisposeAndErase(ref thumbnailLayout);
            EraseUtil.DisposeAndErase(ref wrapperComponent);

            screenController.Dispose();

            // InitInstantOn is called only when IsViewPluginRecycled is false.
            if(!IsViewPluginRecycled())
            {
                screenController.InitInstantOn();
            }


            // The Contains check keeps an id from appearing twice in the pool if Destroy runs
            // again.
            if (virtualScreenID != -1 && !availableVSIds.Contains(virtualScreenID))
            {
                availableVSIds.Insert(0, virtualScreenID);
                FSLogger.InfoC("Return back virtual screen id %d1", virtualScreenID);
                virtualScreenID = -1;
            }
            base.Destroy();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC("OnFocused");
            base.OnFocused(notifyEvent);
            // Null-conditional because Destroy erases wrapperComponent.
            wrapperComponent?.SetFocus();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.DebugC("OnUnfocused");
            base.OnUnfocused(selected, notifyEvent);
            wrapperComponent?.KillFocus();
        }

        /**
         * @brief   After expand event, this function is called.
         */
        public override void OnSelected()
        {
            FSLogger.DebugC("OnSelected %s1 - %s2 ", ClassID, InstanceID);
            isLockedAppSelected = false;
            base.OnSelected();

            // A locked app that is still running while the live screen shows its thumbnail gets
            // its selection deferred until OnAppStateChanged sees it resume; any other case hands
            // selection to AutoPlayManager, whose delegate calls screenController.OnSelected.
            if (screenController.IsLockState(isAppLocked)
                && IsVSCThumbnailVisible()
                && CommonApp.IsRunning(topmostAppID))
            {
                FSLogger.InfoC("To avoid pin popup, wait to be app resumed.");
                isLockedAppSelected = true;
            }
            else AutoPlayManager.GetInstance().NotifyOnSelect(this, delegate
            {
                screenController.OnSelected();
                return true;
            });
        }

        public override void Update(Entity entity)
        {
            FSLogger.DebugC("Update");
            base.Update(entity);
            UpdateView(entity);
        }

        #region Implementation
        /// <summary>
        /// Reads the entity's UI data and home extension into fields, picks the icon by lock state,
        /// resizes all components when viewSize changed, and passes the app data to the controller.
        /// </summary>
        private void UpdateView(Entity entity)
        {
            FSLogger.ErrorC("CurrentMode = %s1", FSLogger.GetEnumName(CurrentState.CurrentMode));
            var uiData = GetUIData(entity);
            var homeExtension = GetHomeExtension(entity);

            topmostAppID = homeExtension?.app_id;
            topmostAppStoreID = homeExtension?.app_store_id;
            isAppLocked = homeExtension?.is_lock ?? false;

            appLaunchParams.Clear();
            if (!string.IsNullOrEmpty(homeExtension?.launch_params?.ToString()))
            {
                // launch_params must be a JSON object with string values, e.g. {"mode":"a"} gives
                // key "mode" with value "a"; a JSON null yields an empty dictionary.
                appLaunchParams = JsonSerializer.Deserialize<Dictionary<string, string>>(homeExtension.launch_params.ToString())
                    ?? new Dictionary<string, string>();

                if(appLaunchParams != null)
                {
                    foreach(var item in appLaunchParams)
                    {
                        FSLogger.InfoC("launch param  , key[%s1] : value[%s2]", item.Key, item.Value);
                    }
                }
            }

            // Resolves focused_icon to a local path; in portrait mode it is replaced by the home
            // extension's portait_focus_icon as given.
            rmInstance.GetLocalPath(entity, uiData.focused_icon, out focusedIcon);

            if (CurrentState.PortraitMode)
            {
                focusedIcon = homeExtension?.portait_focus_icon;
            }

            // Falls back to the normal icon when no lock icon is supplied.
            lockFocusedIcon = homeExtension?.lock_focused_icon ?? focusedIcon;

            // Size comes from the icon that will actually be shown, which depends on the
            // controller's lock state.
            CalculateImageSize(screenController.IsLockState(isAppLocked) ? lockFocusedIcon : focusedIcon);
            // All four components are resized only when the computed size differs from the current
            // one.
            if (MyFluxView.UnitSize != viewSize)
            {
                this.MyFluxView.UnitSize = this.viewSize;
                this.wrapperComponent.UnitSize = this.viewSize;
                this.wrapperComponent.UpdateLayout();

                if (virtualScreenComponent != null)
                {
                    virtualScreenComponent.UnitSize = this.viewSize;
                    virtualScreenComponent.UpdateLayout();
                }

                this.thumbnailLayout.UnitSize = this.viewSize;
                this.thumbnailLayout.UpdateLayout();
            }

            this.textBox.Text = uiData.title ?? "";
            // Title is 4 units narrower than the thumbnail layout and 12 units high.
            this.textBox.UnitSize = new UnitSize(this.thumbnailLayout.UnitSizeWidth - 4, 12);
            this.textBox.UpdateLayout();

            FSLogger.DebugC("title: %s1, app_id: %s2, app_store_id: %s3",
                this.textBox.Text, homeExtension?.app_id, homeExtension?.app_store_id);
            FSLogger.DebugC("is_lock: %s1", isAppLocked ? "T" : "F");

            // Recomputed on every update from whether the topmost app is running.
            isAppTerminated = !CommonApp.IsRunning(topmostAppID);

            if (screenController.IsLockState(isAppLocked))
            {
                this.thumbnailLayout.BackgroundImage = lockFocusedIcon;
            }
            else
            {
                this.thumbnailLayout.BackgroundImage = focusedIcon;
            }

            // BPID is sent only when the entity is a CompCSFS; otherwise null is passed.
            screenController.SetAppData(this.MyEntity?.ID, (this.MyEntity as CompCSFS)?.BPID,
                topmostAppStoreID, isAppLocked, appLaunchParams);

            this.thumbnailLayout.UpdateLayout();
        }

        public override void VisibilityChanged(bool isVisible, bool isEntirely)
        {
            base.VisibilityChanged(isVisible, isEntirely);
            AutoPlayManager.GetInstance().NotifyOnVisibilityChange(this, isVisible);
        }

        public void OnChangeValue(Vdb.StringKey key, string value)
        {
        }

        public void OnChangeValue(Vdb.IntegerKey key, int value)
        {
        }

        /// <summary>
        /// Only a true bool for "vs_hide" acts: the thumbnail state is reset, the PID binding
        /// released if held, and the wind hidden.
        /// </summary>
        public void OnChangeValue(string key, object value)
        {
            switch (key)
            {
                case "vs_hide":
                    FSLogger.InfoC("vs_hide. isSetVSC: %s1", isSetVSC ? "T" : "F");
                    if (value is bool b && b)
                    {
                        // Hide thumbnail
                        UpdateVSCThumbnailVisible(false);

                        if (isSetVSC)
                        {
                            UnsetVSC();
                        }
                        UnsetWind();
                    }
                    break;
            }
        }

        /// <summary>
        /// The live screen starts hidden and is placed below thumbnailLayout; HideThumbnail shows
        /// it later.
        /// </summary>
        private void CreateVSC()
        {
            virtualScreenComponent = new VirtualScreenComponent("C_VirtualScreenComponent_01", virtualScreenID, VirtualStateName, false);
            virtualScreenComponent.Name = "EdenVSComponent";
            virtualScreenComponent.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ParentSize;
            virtualScreenComponent.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ParentSize;
            virtualScreenComponent.InputEnabler["Touch"] = false;
            virtualScreenComponent.InputEnabler["Tap"] = false;
            virtualScreenComponent.UnitCornerRadiusSizeType = VPGUIDef.UNIT_CORNER_RADIUS_SIZE_TYPE;
            virtualScreenComponent.RoundCornerEnabled = true;

            virtualScreenComponent.Hide();
            wrapperComponent.Add(virtualScreenComponent);
            virtualScreenComponent.LowerBelow(thumbnailLayout);

            virtualScreenComponent.UnitSize = viewSize;
            virtualScreenComponent.UpdateLayout();
        }

        /// <summary>
        /// The binding and wind are released before the component is disposed.
        /// </summary>
        private void DestroyVSC()
        {
            FSLogger.DebugC("isSetVSC: %s1", isSetVSC ? "T" : "F");
            if (isSetVSC)
            {
                UnsetVSC();
            }
            UnsetWind();
            EraseUtil.DisposeAndErase(ref virtualScreenComponent);
        }

        /// <summary>
        /// lightWeight skips the virtual screen thumbnail update; Stop passes true for the
        /// ShowThumbnail and AutoTune reasons.
        /// </summary>
        private void ShowThumbnail(bool lightWeight = false)
        {
            thumbnailLayout.Show();
            virtualScreenComponent?.Hide();

            if (!lightWeight)
            {
                UpdateVSCThumbnailVisible(true);
            }
        }

        /// <summary>
        /// The virtual screen thumbnail is switched off only when it is currently on.
        /// </summary>
        private void HideThumbnail()
        {
            thumbnailLayout.Hide();
            virtualScreenComponent?.Show();

            if (IsVSCThumbnailVisible())
            {
                UpdateVSCThumbnailVisible(false);
            }
        }

        /// <summary>
        /// Toggles the component's thumbnail mode and the dim and stacking of the virtual screen;
        /// does nothing before CreateVSC or after DestroyVSC.
        /// </summary>
        private void UpdateVSCThumbnailVisible(bool visible)
        {
            if (virtualScreenComponent == null)
            {
                return;
            }

            FSLogger.InfoC("UnitSize[%d1, %d2] CurrentSize[%d3, %d4]",
                virtualScreenComponent.UnitSize.Width, virtualScreenComponent.UnitSize.Height,
                (int)(virtualScreenComponent.CurrentSize.Width * virtualScreenComponent.WorldScale.X),
                (int)(virtualScreenComponent.CurrentSize.Height * virtualScreenComponent.WorldScale.Y));

            // Manual geometry updates need a real on-screen width; e.g. CurrentSize.Width 0 or
            // WorldScale.X 0 gives false even when visible is true.
            virtualScreenComponent.ManualScreenGeometryUpdate =
                (virtualScreenComponent.CurrentSize.Width * virtualScreenComponent.WorldScale.X == 0) ? false : visible;

            FSLogger.InfoC("ManualScreenGeometryUpdate[%s1]",
                virtualScreenComponent.ManualScreenGeometryUpdate ? "T" : "F");

            virtualScreenComponent.ThumbnailVisible = visible;

            // Showing the thumbnail enables the dim and lowers the virtual screen; hiding it
            // disables the dim and raises the screen.
            if (visible)
            {
                VirtualScreenLinker.Instance().EnableVirtualScreenDim(virtualScreenID, 0, 0, 0, 0, 0xff);
                VirtualScreenLinker.Instance().SetVirtualScreenDimAlpha(virtualScreenID, DimWindowDepth24);
                VirtualScreenLinker.Instance().LowerVirtualScreen(virtualScreenID);
            }
            else
            {
                VirtualScreenLinker.Instance().SetVirtualScreenDimAlpha(virtualScreenID, DimWindowDepth32);
                VirtualScreenLinker.Instance().DisableVirtualScreenDim(virtualScreenID);
                VirtualScreenLinker.Instance().RaiseVirtualScreen(virtualScreenID);
            }

            virtualScreenComponent.UpdateLayout();
        }

        private bool IsVSCThumbnailVisible()
        {
            if (virtualScreenComponent == null)
            {
                return false;
            }

            return virtualScreenComponent.ThumbnailVisible;
        }

        /// <summary>
        /// Sets the parent PID first, then binds the topmost app's PID. If the app has no PID it
        /// returns false and isSetVSC stays false, which makes the following SetWind a no-op.
        /// </summary>
        private bool SetVSC()
        {
            VirtualScreenLinker.Instance().SetParentPID(virtualScreenID, myPID);
            recentPID = VirtualScreenController.GetAppPid(topmostAppID);

            FSLogger.InfoC("PID: %d1", recentPID);
            if (recentPID == -1)
            {
                return false;
            }

            VirtualScreenController.VirtualScreenAssignPID(recentPID, virtualScreenID);
            isSetVSC = true;
            return true;
        }

        /// <summary>
        /// Also clears any deferred locked-app selection, since the app is no longer bound.
        /// </summary>
        private void UnsetVSC()
        {
            FSLogger.InfoC("recentPID: %d1", recentPID);
            VirtualScreenController.VirtualScreenReleasePID(recentPID, virtualScreenID);
            recentPID = -1;
            isSetVSC = false;
            isLockedAppSelected = false;
        }

        /// <summary>
        /// Shows the wind only while an app is bound to the virtual screen.
        /// </summary>
        private void SetWind()
        {
            if (!isSetVSC)
            {
                FSLogger.InfoC("no show wind");
                return;
            }

            if (wind == null)
            {
                wind = WindManager.GetWind();
            }
            FSLogger.ErrorC("ShowWind");
            wind.ShowWind();
        }

        /// <summary>
        /// In landscape mode the wind stays up while IsViewPluginRecycled is true.
        /// </summary>
        private void UnsetWind()
        {
            FSLogger.InfoC("");
            if (wind == null)
            {
                FSLogger.ErrorC("wind is null");
                return;
            }

            if (!CurrentState.PortraitMode && IsViewPluginRecycled())
            {
                FSLogger.InfoC("Do not hide wind");
                return;
            }
            FSLogger.ErrorC("HideWind");
            wind.HideWind();
        }

        /// <summary>
        /// True only when the state is shown, the tab has focus and the selected page tile id
        /// equals the fixed id below; a missing tile compares as "".
        /// </summary>
        private bool IsViewPluginRecycled()
        {
            var resumePageId = CurrentStateManager.SelectedPageTile?.ID ?? "";
            FSLogger.InfoC("Shown: %s1 FocusToPage: %s2 PageId: %s3",
                FSLogger.GetEnumName(CurrentState.CurrentMode),
                CurrentState.IsFocused(FocusType.Tab) ? "T" : "F",
                resumePageId);
            return CurrentState.Shown && CurrentState.IsFocused(FocusType.Tab) && resumePageId == "d/media.category";
        }

        /// <summary>
        /// Returns true when the thumbnail must stay: portrait mode, a locked state, the app
        /// running in the background, the view not visible or off-screen, or the app terminated.
        /// E.g. a visible tile at (100, 200) with its app running in the foreground and unlocked
        /// returns false, so Play goes live.
        /// </summary>
        private bool IsThumbnailVisibleCase()
        {
            FSLogger.InfoC("PortraitMode %s1", PortraitMode ? "T" : "F");

            if (CurrentState.PortraitMode)
            {
                return true;
            }

            var bRet = false;
            if (!string.IsNullOrEmpty(topmostAppID))
            {
                // Any failure to query the app is logged and leaves bRet false.
                try
                {
                    if (!ApplicationManager.IsRunning(topmostAppID))
                    {
                        // Only ever set to true here; UpdateView is what resets it.
                        isAppTerminated = true;
                    }

                    using (var runningContext = new ApplicationRunningContext(topmostAppID))
                    {
                        if (runningContext.State == ApplicationRunningContext.AppState.Background)
                        {
                            bRet = true;
                        }
                    }
                }
                catch (InvalidOperationException)
                {
                    FSLogger.ErrorC("InvalidOperation - %s1 is not exist!!", topmostAppID);
                }
                catch (ArgumentException ex)
                {
                    FSLogger.DebugC("ArgumentException: %s1", ex.Message);
                }
                catch (Exception ex)
                {
                    FSLogger.Exception(ex);
                }
            }


            // -1 marks an unknown position when the view has no body, which fails the visibility
            // test below.
            var x = -1f;
            var y = -1f;
            if ((this.MyFluxView?.HasBody() ?? false))
            {
                x = (this.MyFluxView.ScreenPosition?.X ?? -1);
                y = (this.MyFluxView.ScreenPosition?.Y ?? -1);
            }

            FSLogger.InfoC("screen position x : %d1 ; y : %d2", (long)x, (long)y);

            var isAppVisibleCase = true;
            if (!(isVisible && x >= 0 && y >= 0))
            {
                FSLogger.ErrorC("VP is not entirely visible.");
                isAppVisibleCase = false;
            }

            FSLogger.InfoC("isAppTerminated: %s1, IsLockState: %s2, isBackground: %s3",
                isAppTerminated ? "T" : "F",
                screenController.IsLockState() ? "T" : "F",
                bRet ? "T" : "F");

            // Live playback needs a visible, on-screen view and a running app; the lock state or a
            // background app forces the thumbnail regardless.
            return !(isAppVisibleCase && !isAppTerminated) || screenController.IsLockState() || bRet;
        }

        /// <summary>
        /// Handler for ApplicationManager.ApplicationTerminated, added in RegisterEventHandler.
        /// </summary>
        private void ApplicationTerminated(object sender, ApplicationTerminatedEventArgs e)
        {
            //main view is not exist
            if (CurrentState.ShownWithRecentApp != RecentAppSupportType.Support) return;

            //not valid vp
            if (!isAppLocked && IsVSCThumbnailVisible()) return;

            // Acts only for the app this tile shows: marks it terminated, restores the full
            // thumbnail and releases the binding and wind.
            if (topmostAppID == e?.ApplicationRunningContext?.ApplicationId)
            {
                FSLogger.ErrorC("Terminated App: %s1", topmostAppID);

                isAppTerminated = true;
                ShowThumbnail(false);

                if (isSetVSC)
                {
                    UnsetVSC();
                }
                UnsetWind();
            }
        }

        /// <summary>
        /// Performs the selection deferred by OnSelected once the bound PID reports state 2 while
        /// the deferral is still pending.
        /// </summary>
        private void OnAppStateChanged(object sender, AppStateChangeEventArgs e)
        {
            if (e.Pid == recentPID && isLockedAppSelected && e.State == 2)
            {
                screenController.OnSelected();
            }
        }

        /// <summary>
        /// Every subscription here is removed in UnregisterEventHandler, which Destroy calls first.
        /// </summary>
        private void RegisterEventHandler()
        {
            Singleton<Vdb>.GetInstance().RegisterListener("vs_hide", this);
            ApplicationManager.ApplicationTerminated += ApplicationTerminated;
            AppManagerExtension.appStateChanged += OnAppStateChanged;
        }

        private void UnregisterEventHandler()
        {
            Singleton<Vdb>.GetInstance().UnregisterListener("vs_hide", this);
            ApplicationManager.ApplicationTerminated -= ApplicationTerminated;
            AppManagerExtension.appStateChanged -= OnAppStateChanged;
        }
        #endregion

        #region Implementation of IAutoPlayable
        /// <summary>
        /// Fixed answers for AutoPlayManager: never ATSC 3.0, always recent, no video source data.
        /// </summary>
        public bool IsAtsc30() { return false; }

        /// <summary>
        /// Identifies the tile by its entity id; null after the entity is gone.
        /// </summary>
        public string TileName()
        {
            return this.MyEntity?.ID;
        }

        public bool IsRecent() { return true; }

        public HomeVideoSourceData GetSourceData() { return null; }

        /// <summary>
        /// Auto-plays for this tile's own entity or for a tile that IsAutoPlayTabTile accepts.
        /// </summary>
        public bool WantToAutoPlay(Tile tile)
        {
            if (tile?.ID == MyEntity?.ID) return true;

            if (IsAutoPlayTabTile(tile)) return true;

            return false;
        }

        /// <summary>
        /// Refuses when invisible, when auto-play sound is muted, in portrait mode, or when recent
        /// apps are not supported, leaving StopWithFocus; otherwise enters PrePlay and drops any
        /// deferred selection.
        /// </summary>
        public bool PrePlay()
        {
            FSLogger.InfoC("PrePlay [%s1]", TileName());

            if (MyFluxView == null)
            {
                FSLogger.ErrorC("The ViewPlugin already destroy !");
                return false;
            }

            //Check audio mute.
            bool audioMuteAutoPlay = HomeVideoUtil.IsMuteAutoPlaySound();
            if (!isVisible || audioMuteAutoPlay || CurrentState.PortraitMode || CurrentState.ShownWithRecentApp != RecentAppSupportType.Support)
            {
                FSLogger.InfoC("visible[%s1] mute_auto_play_sound[%s2] PortraitMode[%s3] ShownWithRecentApp[%s4]",
                    isVisible ? "T" : "F",
                    audioMuteAutoPlay ? "T" : "F",
                    CurrentState.PortraitMode ? "T" : "F",
                    FSLogger.GetEnumName(CurrentState.ShownWithRecentApp));
                PlayState = AutoPlayableItemState.StopWithFocus;
                return false;
            }

            isLockedAppSelected = false;
            PlayState = AutoPlayableItemState.PrePlay;
            return true;
        }

        /// <summary>
        /// Goes live only when IsThumbnailVisibleCase returns false; otherwise the thumbnail stays
        /// and the state becomes StopWithFocus.
        /// </summary>
        public bool Play(bool audioOnly)
        {
            FSLogger.InfoC("Play [%s1]", TileName());

            if (MyFluxView == null)
            {
                FSLogger.ErrorC("The ViewPlugin already destroy !");
                return false;
            }
            var checkPortrait = IsThumbnailVisibleCase();
            FSLogger.DebugC("onShowTimer with thumbnail: %s1", checkPortrait ? "T" : "F");

            // SetVSC must come before SetWind, which needs isSetVSC, and the thumbnail is hidden
            // last to reveal the live screen.
            if (!checkPortrait)
            {
                PlayState = AutoPlayableItemState.Playing;
                SetVSC();
                SetWind();
                HideThumbnail();
                return true;
            }
            PlayState = AutoPlayableItemState.StopWithFocus;
            return false;
        }

        /// <summary>
        /// Always returns to the thumbnail, unless the view is already destroyed.
        /// </summary>
        public bool Stop(StopReason reason)
        {
            FSLogger.InfoC("Stop [%s1] reason [%s2]", TileName(), FSLogger.GetEnumName(reason));

            if (MyFluxView == null)
            {
                FSLogger.ErrorC("The ViewPlugin already destroy !");
                return false;
            }

            isLockedAppSelected = false;
            // Only a focus-lost stop gives up focus. Every other reason keeps StopWithFocus.
            PlayState = reason == StopReason.FocusLost ? AutoPlayableItemState.StopWithoutFocus : AutoPlayableItemState.StopWithFocus;
            // ShowThumbnail and AutoTune stops switch the thumbnail lightly, keeping the virtual
            // screen's thumbnail state as it is.
            ShowThumbnail(reason == StopReason.ShowThumbnail || reason == StopReason.AutoTune);
            return true;
        }

        /// <summary>
        /// Auto-tune is left entirely to the controller.
        /// </summary>
        public bool AutoTune()
        {
            FSLogger.InfoC("AutoTune [%s1]", TileName());
            return screenController.AutoTune();
        }

        public void OnSourceStateChange(HomeVideoSourceState state) { }

        public AutoPlayableItemState GetPlayState()
        {
            return PlayState;
        }

        public AutoPlayableType Type()
        {
            return AutoPlayableType.App;
        }

        /// <summary>
        /// Same visibility and on-screen position test that IsThumbnailVisibleCase applies before
        /// going live.
        /// </summary>
        public bool IsFullyVisible()
        {
            if (!isVisible || MyFluxView?.HasBody() != true)
            {
                return false;
            }

            var x = MyFluxView?.ScreenPosition?.X ?? -1;
            var y = MyFluxView?.ScreenPosition?.Y ?? -1;
            FSLogger.InfoC("screen position x : %d1 , y : %d2", (long)x, (long)y);

            if (x < 0 || y < 0)
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
