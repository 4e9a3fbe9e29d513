/*
 * Extends a tile view with pointer and touch behaviour: a floating description popup, an account
 * menu for tiles of type "VPActiveIcon", and an arrow indicator below the tile that opens a system
 * menu. The current input device is read from the FSInputDeviceManager singleton at construction
 * and on every device change, and it switches most of these paths between touch and non-touch
 * handling. Hover, long press, wheel, window touch interception and the global scroll state each
 * show or hide the popups. Handlers on shared sources are attached with a remove-then-add pair so
 * that only one subscription exists, and they are all detached in Dispose. Owners hear about size
 * changes, actions and plugin events through the public Action fields.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Application.Window;


namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class TileViewWrapper : TileView
    {
        /// <summary>
        /// Static, so one account menu is shared by every tile; the first ShowAccountMenu call
        /// creates it, and later calls rebind it to the calling tile with UpdateData.
        /// </summary>
        private static AccountMenu accountMenu;
        /// <summary>
        /// Static popup shared by all tiles, created lazily on the first ShowFloatingDescription
        /// call.
        /// </summary>
        private static FloatingDescription floatingDescription;
        private ImageBox indicator = null;
        private FluxAnimation indicatorAnimation = null;
        /// <summary>
        /// True only between a successful add in ShowIndicator and the teardown in HideIndicator;
        /// it stops the indicator being added twice and gates the indicator's touch handler.
        /// </summary>
        private bool indicatorVisible = false;
        public bool NListMode { get; set; } = false;
        /// <summary>
        /// Must be true before either UpdateIndicator or ShowIndicator will show the indicator.
        /// </summary>
        protected bool systemMenuExist = false;
        public Action<Tizen.TV.FLUX.Component.Component> WrapperSizeChanged = null;
        public Action<Tizen.TV.FLUX.Component.Component, JObject> WrapperDoAction = null;
        public Action<Tizen.TV.FLUX.Component.Component, string> WrapperViewPluginEvent = null;
        public Action ShowMenuByExcute = null;
        public Action<Tile> ShowMenuByTouch = null;
        public TileViewModel tvm = null;
        /// <summary>
        /// Cached touch-mode flag, set in the constructor and in InputDeviceChanged, that picks the
        /// touch or non-touch branch throughout the class.
        /// </summary>
        protected bool bIsCurrInputTouch = false;
        private Tizen.NUI.LongPressGestureDetector longPressGestureDetector = null;
        /// <summary>
        /// Set while the pointer is over the tile, so that ProcessScroll restores the description
        /// after scrolling only for a tile that is still hovered.
        /// </summary>
        private bool bHovered = false;

        /// <summary>
        /// A null attribute falls back to the VPGUIConfig default focused scale, selected scale and
        /// content height. The singleton keeps the InputDeviceChanged subscription, so Dispose has
        /// to remove it.
        /// </summary>
        public TileViewWrapper(TileViewAttribute attribute) : base(null)
        {
            if (attribute == null)
            {
                Attribute = new TileViewAttribute(VPGUIConfig.DEFAULT_FOCUSED_SCALE, VPGUIConfig.DEFAULT_SELECTED_SCALE, VPGUIConfig.DEFAULT_CONTENT_HEIGHT);
            }
            else
            {
                Attribute = attribute;
            }

            if(Singleton<FSInputDeviceManager>.GetInstance().CurrentInputDevice == CursorMgrUtilExtension.DevClass.DEV_CLASS_TOUCH)
            {
                bIsCurrInputTouch = true;
            }

            Singleton<FSInputDeviceManager>.GetInstance().InputDeviceChanged += InputDeviceChanged;

            WheelEvent += TileViewWrapper_WheelEvent;

            longPressGestureDetector = new LongPressGestureDetector();
            // This sets a process-wide gesture option, not one tied to this detector, so it
            // applies to every long press detector; the value is in milliseconds.
            GestureOptions.Instance.SetLongPressMinimumHoldingTime(1000);
            longPressGestureDetector.Detected += LongPressGestureDetector_Detected;
            longPressGestureDetector.Attach(this);
        }

        /// <summary>
        /// Acts only in touch mode and only on the Started state, so one long press opens the
        /// description (and the account menu for active icons) once, not on every update.
        /// </summary>
        private void LongPressGestureDetector_Detected(object source, LongPressGestureDetector.DetectedEventArgs e)
        {
            FSLogger.InfoC("bIsCurrInputTouch: %s1", bIsCurrInputTouch? "T":"F");
            if(bIsCurrInputTouch == true)
            {
                switch (e.LongPressGesture.State)
                {
                    case Gesture.StateType.Started:
                        ShowFloatingDescription();
                        if (tvm?.Type == "VPActiveIcon")
                        {
                            ShowAccountMenu();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Any wheel movement closes the description; returning false leaves the wheel event
        /// unconsumed.
        /// </summary>
        private bool TileViewWrapper_WheelEvent(object source, Tizen.NUI.BaseComponents.View.WheelEventArgs e)
        {
            HideFloatingDescription();
            return false;
        }

        /// <summary>
        /// Keeps the touch flag and the indicator in step with the device: switching to touch shows
        /// the indicator, and any other device hides it with animation.
        /// </summary>
        protected virtual void InputDeviceChanged()
        {
            if (Singleton<FSInputDeviceManager>.GetInstance().CurrentInputDevice == CursorMgrUtilExtension.DevClass.DEV_CLASS_TOUCH)
            {
                bIsCurrInputTouch = true;
                ShowIndicator(true);
            }
            else
            {
                bIsCurrInputTouch = false;
                HideIndicator(true);
            }
        }

        /// <summary>
        /// Reads only the first touch point. Motion and Down both count as hovering, so the popups
        /// are refreshed as the pointer moves. Returning false leaves the hover event unconsumed.
        /// </summary>
        public virtual bool OnHovered(object source, Tizen.NUI.BaseComponents.View.HoverEventArgs e)
        {
            PointStateType stateType = e.Hover.GetState(0);
            FSLogger.InfoC("stateType : %s1", stateType.ToString());
            FSLogger.InfoC("TILE ID: %s1", tvm?.Tile?.ID);
            switch (stateType)
            {
                case PointStateType.Motion:
                case PointStateType.Down:
                    if (tvm?.Type == "VPActiveIcon")
                    {
                        ShowAccountMenu();
                    }
                    else
                    {
                        if (!indicatorVisible)
                        {
                            ShowIndicator(true);
                        }

                        // Removing before adding keeps exactly one ProcessScroll subscription,
                        // even though Motion arrives many times.
                        VPGUIConfig.ScrollStateChanged -= ProcessScroll;
                        VPGUIConfig.ScrollStateChanged += ProcessScroll;

                        if (!VPGUIConfig.BeingScrolled)
                        {
                            ShowFloatingDescription();
                        }
                        else
                        {
                            HideFloatingDescription();
                        }
                        bHovered = true;
                    }
                    break;
                case PointStateType.Leave:
                case PointStateType.Interrupted:
                case PointStateType.Up:
                    if (tvm?.Type == "VPActiveIcon")
                    {
                        HideAccountMenu();
                    }
                    else
                    {
                        // In touch mode the indicator stays on screen after the hover ends.
                        if (indicatorVisible && !bIsCurrInputTouch)
                        {
                            HideIndicator(true);
                        }

                        VPGUIConfig.ScrollStateChanged -= ProcessScroll;
                        HideFloatingDescription();
                        bHovered = false;
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Returns early when the current element has no menu data. An empty menu list hides the
        /// shared menu instead of showing it, and the layout is refreshed in both cases.
        /// </summary>
        public void ShowAccountMenu()
        {
            if (tvm?.CurrentElement?.MenuData == null)
            {
                return;
            }
            if (accountMenu == null)
            {
                accountMenu = new AccountMenu(tvm.CurrentElement.MenuData, this)
                {
                    SelectedTile = tvm?.Tile
                };
                accountMenu.CreateEditIcon();
            }
            else
            {
                accountMenu.UpdateData(tvm.CurrentElement.MenuData, tvm?.Tile, this);
            }

            if (tvm.CurrentElement.MenuData.Count > 0)
            {
                accountMenu.ShowMenu();
            }
            else
            {
                accountMenu.HideMenu();
            }

            UpdateLayout();
        }

        public void HideAccountMenu()
        {
            accountMenu?.HideMenu();
            UpdateLayout();
        }

        /// <summary>
        /// The disposed check makes a second call a no-op. Indicator resources are released only on
        /// explicit disposal, but every event subscription is removed on either path before the
        /// base class runs.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
                return;

            if (type == DisposeTypes.Explicit)
            {
                DestroyItem();
            }
            Singleton<FSInputDeviceManager>.GetInstance().InputDeviceChanged -= InputDeviceChanged;
            bHovered = false;
            VPGUIConfig.ScrollStateChanged -= ProcessScroll;
            WheelEvent -= TileViewWrapper_WheelEvent;
            Window.Instance.InterceptTouchEvent -= WindowInstance_InterceptTouchEvent;
            longPressGestureDetector.Detected -= LongPressGestureDetector_Detected;
            longPressGestureDetector.Dispose();
            base.Dispose(type);
        }

        /// <summary>
        /// Releases the indicator and its animation before the base item teardown.
        /// </summary>
        public override void DisposeItem()
        {
            DestroyItem();
            base.DisposeItem();
        }

        /// <summary>
        /// Stops the indicator and detaches its touch handler first; the fields are passed by ref
        /// so the erase helpers can clear them.
        /// </summary>
        private void DestroyItem()
        {
            FSLogger.DebugC("Destroy");
            if (indicator != null)
            {
                indicator.Stop();
                indicator.TouchEvent -= Indicator_TouchEvent;
            }

            EraseUtil.DisposeAndEraseComponent(ref indicator);
            EraseUtil.DisposeAndEraseAni(ref indicatorAnimation);
        }

        /// <summary>
        /// SizeChanged, ViewPluginEvent and DoAction each forward to their Action field with this
        /// tile as sender and do nothing when the field is unset.
        /// </summary>
        protected void SizeChanged()
        {
            if (WrapperSizeChanged != null)
            {
                FSLogger.DebugC("WrapperSizeChanged");
                WrapperSizeChanged?.Invoke(this);
            }
        }

        protected void ViewPluginEvent(string sendData)
        {
            if (WrapperViewPluginEvent != null)
            {
                FSLogger.DebugC("ViewPluginEvent");
                WrapperViewPluginEvent?.Invoke(this, sendData);
            }
        }

        protected void DoAction(JObject obj)
        {
            if (WrapperDoAction != null)
            {
                FSLogger.DebugC("WrapperDoAction");
                WrapperDoAction?.Invoke(this, obj);
            }
        }

        /// <summary>
        /// Scroll tracking is added here only in touch mode, because in hover mode OnHovered
        /// manages it. The tile with the Recent live TV ID gets no popup. The window touch hook
        /// lets a touch-down anywhere close the popup.
        /// </summary>
        public void ShowFloatingDescription()
        {
            FSLogger.InfoC("ShowFloatingDescription: %s1", tvm?.Tile.ID);
            if(Singleton<FSInputDeviceManager>.GetInstance().CurrentInputDevice == CursorMgrUtilExtension.DevClass.DEV_CLASS_TOUCH)
            {
                VPGUIConfig.ScrollStateChanged -= ProcessScroll;
                VPGUIConfig.ScrollStateChanged += ProcessScroll;
            }
            if (tvm?.Tile?.ID== "s/livetv.recent_pig@Recent")
            {
                return;
            }

            if (floatingDescription == null)
            {
                floatingDescription = new FloatingDescription();
                FSLogger.DebugC("floatingDescription = new FloatingDescription()");
            }
            if (floatingDescription != null)
            {
                floatingDescription.ShowFloatingDescription(this);
            }
            Window.Instance.InterceptTouchEvent -= WindowInstance_InterceptTouchEvent;
            Window.Instance.InterceptTouchEvent += WindowInstance_InterceptTouchEvent;
        }

        /// <summary>
        /// Any touch-down in the window closes the description and, for active icons, the account
        /// menu. Returning false lets the touch continue to its normal target.
        /// </summary>
        private bool WindowInstance_InterceptTouchEvent(object source, Window.TouchEventArgs e)
        {
            if(e.Touch.GetState(0) == PointStateType.Down)
            {
                HideFloatingDescription();
                if (tvm?.Type == "VPActiveIcon")
                {
                    FSLogger.InfoC("HideAccountMenu");
                    HideAccountMenu();
                }
            }
            return false;
        }

        /// <summary>
        /// Scrolling hides the description. When scrolling stops, it comes back only if bHovered
        /// shows the pointer is still on this tile.
        /// </summary>
        private void ProcessScroll(bool IsScrolled)
        {
            if (IsScrolled)
            {
                HideFloatingDescription();
            }
            else
            {
                if(bHovered)
                {
                    ShowFloatingDescription();
                }
            }
        }

        /// <summary>
        /// Undoes ShowFloatingDescription: hides the shared popup and removes the window touch
        /// hook, plus the scroll hook in touch mode.
        /// </summary>
        public void HideFloatingDescription()
        {
            FSLogger.InfoC("HideFloatingDescription: %s1", tvm?.Tile?.ID);
            if (Singleton<FSInputDeviceManager>.GetInstance().CurrentInputDevice == CursorMgrUtilExtension.DevClass.DEV_CLASS_TOUCH)
            {
                VPGUIConfig.ScrollStateChanged -= ProcessScroll;
            }
            if (floatingDescription != null)
            {
                floatingDescription.HideFloatingDescription();
            }
            Window.Instance.InterceptTouchEvent -= WindowInstance_InterceptTouchEvent;
        }

        /// <summary>
        /// In touch mode this can only show the indicator, never hide it. Otherwise the tile must
        /// be focused, with no menu displayed and not moving; if not, the indicator is hidden
        /// without animation.
        /// </summary>
        public void UpdateIndicator()
        {
            FSLogger.InfoC("systemMenuExist: %s1, TILEID: %s2", systemMenuExist? " T" : "F", tvm?.Tile?.ID);
            if(bIsCurrInputTouch == true)
            {
                if (systemMenuExist)
                {
                    ShowIndicator(true);
                }
            }
            else
            {
                if (Focused && systemMenuExist && !CurrentState.MenuDisplayed && !CurrentState.MovingState)
                {
                    ShowIndicator(true);
                }
                else
                {
                    HideIndicator(false);
                }
            }
        }

        /// <summary>
        /// Returns without acting when tvm is null, or when the tile's ancestor two levels up
        /// exists and is neither the source nor the setting layer; with no ancestor the tile
        /// proceeds. The base call runs before the touch and state conditions are checked again.
        /// </summary>
        protected override void ShowIndicator(bool withAni)
        {
            if (tvm == null)
            {
                return;
            }
            var currentLayer = NewPageModel.GetInstance().GetParent(tvm.Tile, 2);
            if (currentLayer != null)
            {
                FSLogger.ErrorC("Current layer: %s1", currentLayer.ID);
                if ((currentLayer.ID != "s/source" && currentLayer.ID != "s/setting"))
                {
                    return;
                }
            }
            base.ShowIndicator(withAni);
            FSLogger.InfoC("systemMenuExist: %s1, TILEID: %s2", systemMenuExist ? " T" : "F", tvm?.Tile?.ID);
            if ((bIsCurrInputTouch && systemMenuExist) || (!bIsCurrInputTouch && systemMenuExist && !CurrentState.MenuDisplayed && !CurrentState.MovingState))
            {
                if (!bIsCurrInputTouch)
                {
                    // Set only in non-touch mode; HideIndicator resets the offset to zero.
                    TouchAreaOffset = new Offset(0, 0, 100, 0);
                }
                CreateIndicator();
                if (indicator != null && !indicatorVisible)
                {
                    // Unparenting first means Add attaches the indicator to this tile even if it
                    // was still attached elsewhere.
                    indicator.Unparent();
                    Add(indicator);
                    indicator.Show();
                    indicator.RaiseToTop();
                    indicator.Play();
                    indicatorVisible = true;
                    if (!bIsCurrInputTouch)
                    {
                        // Non-touch mode slides and fades the indicator in. Touch mode places it
                        // at its final Y at once, because it was created fully opaque.
                        indicatorAnimation.Play();
                    }
                    else
                    {
                        indicator.PositionY = CalcIndicatorPositionY();
                    }
                    indicator.TouchEvent += Indicator_TouchEvent;
                }
            }
        }

        /// <summary>
        /// Uses factor 1 for remote-key input and 2 otherwise. With factor 2, UnitToPixel(4) is
        /// computed; if that gives 24, which is above 20, 2*2*2 = 8 is subtracted to give 16. With
        /// factor 1, a result of 12 loses 1*1 to give 11.
        /// </summary>
        private int CalcIndicatorPositionY()
        {
            int nFactor = Singleton<FSInputDeviceManager>.GetInstance().CheckInputDeviceRemoteKey() ? 1 : 2;
            int pixelPositionY = DisplayMetrics.Instance.UnitToPixel(2 * nFactor);
            FSLogger.InfoC("nFactor: %d1", nFactor);

            if (pixelPositionY > 20)
            {
                pixelPositionY -= 2 * nFactor * nFactor;
            }
            else
            {
                pixelPositionY -= nFactor * nFactor;
            }
            FSLogger.InfoC("pixelPositionY: %d1", pixelPositionY);
            return pixelPositionY;
        }

        /// <summary>
        /// Uses the same layer gate as ShowIndicator. The animation and indicator are disposed
        /// rather than kept, so the next show rebuilds them through CreateIndicator.
        /// </summary>
        protected override void HideIndicator(bool withAni)
        {
            if (tvm == null)
            {
                return;
            }
            var currentLayer = NewPageModel.GetInstance().GetParent(tvm.Tile, 2);
            if (currentLayer != null)
            {
                FSLogger.ErrorC("Current layer: %s1", currentLayer.ID);
                if ((currentLayer.ID != "s/source" && currentLayer.ID != "s/setting"))
                {
                    return;
                }
            }
            FSLogger.InfoC("systemMenuExist: %s1, TILEID: %s2", systemMenuExist ? " T" : "F", tvm?.Tile?.ID);
            TouchAreaOffset = new Offset(0, 0, 0, 0);
            base.HideIndicator(withAni);
            if (indicatorVisible && indicator != null)
            {
                indicatorVisible = false;
                indicatorAnimation.Dispose();
                indicatorAnimation = null;

                indicator.TouchEvent -= Indicator_TouchEvent;
                indicator.Unparent();
                indicator.Hide();
                indicator.Dispose();
                indicator = null;
            }
        }

        /// <summary>
        /// GetFocusable and UpdateDummyResource are overridable hooks; by default the tile is
        /// focusable and dummy resource updates do nothing.
        /// </summary>
        public virtual bool GetFocusable()
        {
            return true;
        }

        public virtual void UpdateDummyResource(bool dummyResource)
        {
            
        }

        /// <summary>
        /// Reuses an existing indicator. In non-touch mode it starts hidden at opacity 0, and its
        /// state values make it opaque only when focused or hovered.
        /// </summary>
        private void CreateIndicator()
        {
            if (indicator == null)
            {
                indicator = new ImageBox()
                {
                    Name = "Indicator",
                    UnitSize = new UnitSize(22, 7),
                    ParentOrigin = ParentOrigin.BottomCenter,
                    PivotPoint = PivotPoint.TopCenter,
                    PositionUsesPivotPoint = true,
                    ResourceUrl = VPGUIConfig.FUNCTION_ARROW,
                    Opacity = bIsCurrInputTouch? 1 : 0,
                };
                indicator.InputEnabler["Touch"] = true;
                indicator.InputEnabler["Tap"] = true;

                if (!bIsCurrInputTouch)
                {
                    indicator.Hide();
                    if (indicator.State != null)
                    {
                        indicator.State.ChangeStatePropertyValue(StateUtility.Normal, "Opacity", 0f);
                        indicator.State.ChangeStatePropertyValue(StateUtility.NormalFocused, "Opacity", 1f);
                        indicator.State.ChangeStatePropertyValue(StateUtility.NormalHovered, "Opacity", 1f);
                    }
                }
            }
            if (indicatorAnimation == null)
            {
                // The 333 ms animation is built once around the current indicator: Y moves over
                // the full 0–333 ms, and opacity rises from 83 to 333 ms. Cancel is the end
                // action.
                indicatorAnimation = new FluxAnimation(333)
                {
                    EndAction = Animation.EndActions.Cancel
                };
                indicatorAnimation.AnimateTo(indicator, "PositionY", CalcIndicatorPositionY(), 0, 333, VPGUIConfig.ALPHAFUNCTION_BASIC);
                indicatorAnimation.AnimateTo(indicator, "Opacity", 1f, 83, 333, VPGUIConfig.ALPHAFUNCTION_BREATH_IN);
            }
        }

        /// <summary>
        /// Only a primary-button touch-down on a visible indicator opens the menu. In non-touch
        /// mode the indicator is then hidden. Returning true consumes every touch on the indicator.
        /// </summary>
        private bool Indicator_TouchEvent(object source, Tizen.NUI.BaseComponents.View.TouchEventArgs e)
        {
            if (e.Touch.GetState(0) == PointStateType.Down && e.Touch.GetMouseButton(0) == Tizen.NUI.MouseButton.Primary)
            {
                if (indicatorVisible)
                {
                    ShowMenuByTouch?.Invoke(tvm?.Tile);
                    if (bIsCurrInputTouch == false)
                    {
                        HideIndicator(true);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Forwards an execute event to ShowMenuByExcute and does nothing when that field is unset.
        /// </summary>
        private void IndicatorExecute(object sender, Tizen.TV.FLUX.Component.Component.ExecuteEventArgs e)
        {
            ShowMenuByExcute?.Invoke();
        }
    }
}
