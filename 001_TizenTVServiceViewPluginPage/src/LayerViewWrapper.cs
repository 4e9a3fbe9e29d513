/*
 * Hosts one layer view inside a linear layout and keeps the wrapper's size in step with that view.
 * The layer view is built by the LayerTypeManager singleton and draws into an absolute background
 * layout. BindData compares the incoming tile data with the bound data and its layer type, then
 * updates, re-targets or rebuilds the view. After that it starts the view, resizes the wrapper
 * from the view's heights and replays the recorded visibility. Most public members forward to the
 * layer view with null-safe defaults, ControlLayer turns commands into view calls, and destruction
 * can be deferred through FSEventManager.
 */
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.TV.FLUX.FluxView;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Holds at most one layer view at a time. DestroyLayerView clears currentLayerType and
    /// currentRootData at once, but it may clear layerView later.
    /// </summary>
    public class LayerViewWrapper : Layout
    {
        /// <summary>
        /// Null means nothing is bound, and the forwarding members then return false, 0 or null
        /// instead of calling through.
        /// </summary>
        private LayerView layerView = null;
        public int LayerHeight { get; set; } = 0;
        /// <summary>
        /// Raised by SizeChanged with this wrapper as the argument, after UpdateUnitSize has
        /// applied the new height.
        /// </summary>
        public Action<ComponentBase> WrapperSizeChanged = null;
        /// <summary>
        /// Passed to the layer view only when a view is created in Request mode, and reset to null
        /// by the deferred branch of DestroyLayerView.
        /// </summary>
        public Action<NList> OnLastItemBindRequested = null;
        public Action<Tile> OnDestroy = null;

        /// <summary>
        /// Last visibility stored by NotifyVisibilityChange with updateFlag true; BindData sends it
        /// again to whatever view is bound afterwards.
        /// </summary>
        private bool layerVisible = false;
        /// <summary>
        /// Compared by reference in BindData, so an equal but different TileViewModel instance
        /// counts as new data.
        /// </summary>
        private TileViewModel currentRootData = null;
        private string currentLayerType = null;
        private Layout bgLayout = null;
        private FluxAnimation swapAni = null;

        /// <summary>
        /// Result of the layer view's callback registration, read back through
        /// RegisterLastBindItemCallback.
        /// </summary>
        private bool requestLastItemBind = false;

        public LayerViewWrapper() : base(LayoutTypes.Linear)
        {
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChild;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChild;

            Name = "LayerViewWrapper";

            // The background fills the wrapper's width at a fixed height, and the wrapper copies
            // that height, so an empty wrapper still takes the default layer height.
            bgLayout = new Layout(LayoutTypes.Absolute);
            bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SizeRelativeToParent;
            bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            bgLayout.UnitSizeHeight = VPGUIConfig.DEFAULT_LAYER_HEIGHT;
            UnitSize.Height = bgLayout.UnitSize.Height;
            UnitSize.Width = VPGUIConfig.CONTENT_WIDTH;
            Add(bgLayout);
            bgLayout.UpdateLayout();
            UpdateLayout();

            swapAni = new FluxAnimation(500)
            {
                EndAction = Animation.EndActions.StopFinal
            };
        }
        /// <summary>
        /// Example: rebinding the same data object only refreshes tile properties. A different
        /// object with the same layer type keeps the view and swaps its view model. A different
        /// layer type destroys the view and builds a new one, with the bridge flag forced to true.
        /// requesetSetBridge matters only when a view is created.
        /// </summary>
        public void BindData(TileViewModel data, MultiLayerViewModel vm, bool requesetSetBridge, LastItemBindRequestedMode requesetMode)
        {
            // Leaves every field untouched, so the previously bound data stays current.
            if (Disposed || data?.Tile == null)
            {
                return;
            }

            if (layerView == null)
            {
                CreateLayerView(data, vm, requesetSetBridge, requesetMode);
            }
            else
            {
                if (currentRootData == data)
                {
                    UpdateLayerView(data);
                }
                else
                {
                    FSLogger.Info("currentLayerType: %s1", currentLayerType);
                    if (currentLayerType != Singleton<LayerTypeManager>.GetInstance().GetLayerType(data.Tile))
                    {
                        // Must destroy immediately: CreateLayerView does nothing unless layerView
                        // is already null. The deferred callback also reads the field when it
                        // runs, so it would discard the new view.
                        DestroyLayerView(false);
                        CreateLayerView(data, vm, true, requesetMode);
                    }
                    else
                    {
                        ChangeLayerView(data, vm);
                    }
                }
            }

            // Stored only after the branch, so the next call compares against this data.
            currentRootData = data;

            // Null-conditional because LayerTypeManager.Create can return null, and then no view
            // exists.
            layerView?.SwapIn();
            layerView?.Start();

            UpdateUnitSize();

            // Passes updateFlag true with the stored value, so layerVisible itself does not change
            // here.
            NotifyVisibilityChange(layerVisible, false, true);
        }
        /// <summary>
        /// Example: an unfocused height of 400 and a layer gap of 40 make the background 400 high
        /// and the wrapper 440. Does nothing when no view exists.
        /// </summary>
        private void UpdateUnitSize()
        {
            if (layerView == null)
            {
                return;
            }
            bgLayout.UnitSize.Height = layerView.GetUnFocusedHeight();
            UnitSize.Height = bgLayout.UnitSize.Height + layerView.GetLayerGap();
            UnitSize.Width = VPGUIConfig.CONTENT_WIDTH;
            UpdateLayout();

            // Raised after UpdateLayout so listeners read the updated unit size.
            SizeChanged();
        }
        /// <summary>
        /// Runs only while no view exists. currentLayerType is set even when Create fails, and it
        /// is later compared in BindData.
        /// </summary>
        private void CreateLayerView(TileViewModel data, MultiLayerViewModel vm, bool requesetSetBridge, LastItemBindRequestedMode requesetMode)
        {
            if (layerView == null)
            {
                FSLogger.Info("[%s1]", data.Tile.ID);

                currentLayerType = Singleton<LayerTypeManager>.GetInstance().GetLayerType(data.Tile);
                layerView = Singleton<LayerTypeManager>.GetInstance().Create(currentLayerType, vm);
                if (layerView != null)
                {
                    // The count goes up only when Create returns a view. The matching decrement is
                    // in DestroyLayerView.
                    CurrentState.ViewPluginLayerCount++;

                    layerView.CreateViews(bgLayout);
                    layerView.SetLayerProperty(data.Tile);
                    // A bridge request or any mode other than None resets the views with true as
                    // the third argument. Only Request mode actually registers the callback.
                    if (requesetSetBridge || requesetMode != LastItemBindRequestedMode.None)
                    {
                        AddLastItemBindRequestedCallback(requesetMode);
                        layerView.ResetViews(true, null, true);
                    }
                    else
                    {
                        layerView.ResetViews(true, null, false);
                    }
                }
                else
                {
                    FSLogger.Error("LayerView is null");
                }
            }
        }
        /// <summary>
        /// Registers nothing and only reports the flag stored by AddLastItemBindRequestedCallback.
        /// </summary>
        public bool RegisterLastBindItemCallback()
        {
            return requestLastItemBind;
        }
        /// <summary>
        /// Always returns true. For Request mode, layerView must be non-null; other modes keep the
        /// previous flag.
        /// </summary>
        public bool AddLastItemBindRequestedCallback(LastItemBindRequestedMode requesetMode)
        {
            if (requesetMode == LastItemBindRequestedMode.Request)
            {
                requestLastItemBind = layerView.AddLastItemBindRequestedCallback(OnLastItemBindRequested);
            }
            return true;
        }
        /// <summary>
        /// Keeps the same view instance and feeds it the new view model and tile before resetting
        /// its views.
        /// </summary>
        private void ChangeLayerView(TileViewModel data, MultiLayerViewModel vm)
        {
            if (layerView != null)
            {
                FSLogger.Info("[%s1]", data.Tile.ID);

                layerView.UpdateViewModel(vm);
                layerView.SetLayerProperty(data.Tile);
                layerView.ResetViews(true, null, true);
            }
        }
        /// <summary>
        /// Same data object, so only the tile properties are pushed again and no views are reset.
        /// </summary>
        private void UpdateLayerView(TileViewModel data)
        {
            if (layerView != null)
            {
                FSLogger.Info("[%s1]", data.Tile.ID);

                layerView.SetLayerProperty(data.Tile);
            }
        }
        /// <summary>
        /// Requires a bound view, since layerView is dereferenced without a check.
        /// </summary>
        public ListViewModel.Position GetListPosition()
        {
            ListViewModel.Position result = layerView.GetListPosition();
            return result;
        }
        /// <summary>
        /// Passes updateFlag false, so layerVisible keeps its value for the next BindData. The view
        /// is stopped but kept for reuse.
        /// </summary>
        public void UnBindData()
        {
            if (layerView != null)
            {
                NotifyVisibilityChange(false, false, false);
                layerView.Stop(false);
            }
        }
        protected void SizeChanged()
        {
            if (WrapperSizeChanged != null)
            {
                FSLogger.Info("WrapperSizeChanged[%d1][%d2]", UnitSizeWidth, UnitSizeHeight);
                WrapperSizeChanged(this);
            }
        }

        /// <summary>
        /// Returns null when no view is bound or the view has no root tile.
        /// </summary>
        public Tile GetRootTile()
        {
            Tile tile = layerView?.GetRootTile();
            if (tile == null)
            {
                tile = null;
            }
            return tile;
        }

        /// <summary>
        /// Returns null when no view is bound.
        /// </summary>
        public ComponentBase BaseComponent()
        {
            ComponentBase components = layerView?.BaseComponent();
            if (components == null)
            {
                components = null;
            }
            return components;
        }
        public void LongPressEnd()
        {
            layerView?.LongPressEnd();
        }
        public bool SetFocus(bool defaultFocus, Tile curr, bool withAni)
        {
            FSLogger.Info("SetFocusTo");
            return layerView?.SetFocus(defaultFocus, curr, withAni) ?? false;
        }
        /// <summary>
        /// Example: top padding 20, list top padding 10, title height 50 and title gap 8 give top
        /// 88. Layer height 400, content height 250 and layer gap 30 then give bottom 400 - 88 -
        /// 250 + 30 = 92. The title gap counts only when the title height is not zero. Both offsets
        /// are 0 when no view or style data exists.
        /// </summary>
        public void LayerVisibleOffset(out int topOffset, out int bottomOffset)
        {
            topOffset = 0;
            bottomOffset = 0;
            LayerViewStyleData styleData = layerView?.StyleData;
            if (styleData != null)
            {
                topOffset = styleData.TopPadding + styleData.ListTopPadding + (styleData.TitleData.Height == 0 ? 0 : styleData.TitleData.Height + styleData.TitleGap);
                bottomOffset = styleData.LayerHeight - topOffset - styleData.ContentHeight + styleData.LayerGap;
            }
        }
        /// <summary>
        /// Raised to the top before forwarding, so the layer is drawn above its siblings while the
        /// menu is shown.
        /// </summary>
        public bool RequestMenu(Tile tile)
        {
            RaiseToTop();
            return layerView?.RequestMenu(tile) ?? false;
        }
        /// <summary>
        /// Raised to the top before move mode starts, as in RequestMenu.
        /// </summary>
        public bool RequestMove(Tile tile, bool timeout = false)
        {
            RaiseToTop();
            return layerView?.RequestMove(tile, timeout) ?? false;
        }
        public bool CancelMoveMode()
        {
            return layerView?.CancelMoveMode() ?? false;
        }

        internal bool TrySetFocus(SetFocusType focusType, int preFocusPositionX = -1)
        {
            return layerView?.TrySetFocus(focusType, preFocusPositionX) ?? false;
        }
        internal bool GetInitState()
        {
            return layerView?.GetInitState() ?? false;
        }
        public int GetMorphingHeight(out bool morphing)
        {
            morphing = false;
            return layerView?.GetMorphingHeight(out morphing) ?? 0;
        }
        public bool IsNeedDelayMorphingWithLongPress()
        {
            return layerView?.IsNeedDelayMorphingWithLongPress() ?? false;
        }

        /// <summary>
        /// Always returns false. CheckVisibility is the only command accepted without a view,
        /// because NotifyVisibilityChange handles a null view itself. UnSubscribeKeyEvent and any
        /// command not listed do nothing.
        /// </summary>
        public bool ControlLayer(Command command, CommandArgs commandArgs = null)
        {
            if (command != Command.CheckVisibility && layerView == null)
            {
                return false;
            }
            switch (command)
            {
                case Command.UnSubscribeKeyEvent:
                    break;
                case Command.Reset:
                    layerView.ResetLayerList();
                    break;
                case Command.OnShow:
                    layerView.OnShow(false);
                    break;
                case Command.OnHide:
                    layerView.OnHide();
                    // Uses the default updateFlag, so layerVisible becomes false.
                    NotifyVisibilityChange(false);
                    break;
                case Command.OnRelayout:
                    layerView.OnRelayout();
                    // A relayout can change the view's unfocused height, so the wrapper size is
                    // recomputed.
                    UpdateUnitSize();
                    break;
                case Command.OnReloadLayer:
                    layerView.ReloadView();
                    break;
                case Command.OnHideAfterAnimation:
                    layerView.OnHideAfterAnimation();
                    break;
                case Command.OnEnlargeChanged:
                    layerView.OnEnlargeChanged();
                    break;
                case Command.OnHighContrastChanged:
                    layerView.OnHighContrastChanged();
                    break;
                case Command.CheckVisibility:
                    // param1 is the visibility and param2 the bridge flag; either one missing
                    // counts as false.
                    NotifyVisibilityChange((bool)(commandArgs?.param1 ?? false), (bool)(commandArgs?.param2 ?? false));
                    break;
                case Command.UpdateDummyResource:
                    layerView.UpdateDummyResource((bool)(commandArgs?.param1 ?? false));
                    break;
                case Command.Destroy:
                    layerView.OnHide();
                    break;
                case Command.PaddingChanged:
                    layerView.PaddingChanged();
                    break;
                case Command.SetDim:
                    layerView.SetDim((bool)(commandArgs?.param1 ?? false));
                    break;
                case Command.NeedUpdateLayout:
                    if (commandArgs != null)
                    {
                        layerView.NeedUpdateLayout((bool)commandArgs.param1);
                    }
                    break;
                case Command.CancelMoveMode:
                    layerView.CancelMoveMode();
                    break;
                case Command.Stop:
                    layerView.Stop(false);
                    break;
                case Command.Start:
                    layerView.Start();
                    break;
                case Command.ScrollStarted:
                    layerView.ScrollStarted();
                    break;
                case Command.ScrollFinished:
                    layerView.ScrollFinished();
                    break;
                case Command.ShowInformation:
                    if (layerView is CommonNListLayerView commonNListLayerView)
                    {
                        commonNListLayerView.ShowInformation(true);
                    }
                    break;
                case Command.HideInformation:
                    if (layerView is CommonNListLayerView commonNListLayerView2)
                    {
                        commonNListLayerView2.HideInformation(true);
                    }
                    break;
                case Command.OnFocusTransition:
                    // Acts only when param1 and param2 are both FocusState values; a missing
                    // param3 counts as true.
                    if (commandArgs?.param1 is FocusState prevFocusState && commandArgs.param2 is FocusState nextFocusState)
                    {
                        if (layerView == null)
                        {
                            break;
                        }

                        layerView.OnFocusTransition(prevFocusState, nextFocusState, (bool)(commandArgs.param3 ?? true));
                    }
                    break;
                case Command.RequestTabChange:
                    if (layerView is TabNListLayerView tabNListLayerView)
                    {
                        // Missing arguments become group 0, item 0, true, true.
                        tabNListLayerView.RequestTabChange((int)(commandArgs?.param1 ?? 0), (int)(commandArgs?.param2 ?? 0), (bool)(commandArgs?.param3 ?? true), (bool)(commandArgs?.param4 ?? true));
                    }
                    break;
                case Command.GameTopBannerMorphing:
                    {
                        if (layerView is GameTopImmersiveBannerLayerView gameTopImmersiveBannerLayerView)
                        {
                            gameTopImmersiveBannerLayerView.UpdateAttribute("UP_KEY_PRESSED");
                        }
                        else if (layerView is GameBannerNListLayerView gameBannerNListLayerView)
                        {
                            gameBannerNListLayerView.SetLayerBGBottomOpacity(0f);
                        }
                        break;
                    }
            }
            return false;
        }
        public void OnItemClick(Tile tile)
        {
            layerView?.OnItemClick(tile);
        }

        /// <summary>
        /// True only when the root tile's ID begins with the given bottom-layer prefix.
        /// </summary>
        public bool CheckBottomLayer()
        {
            if (layerView?.GetRootTile()?.ID != null && layerView.GetRootTile().ID.StartsWith("s/terra.bottom"))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// layerVisible is recorded even when no view is bound, so a later BindData can send it.
        /// </summary>
        public void NotifyVisibilityChange(bool visible, bool controlBridge = false, bool updateFlag = true)
        {
            if (updateFlag)
            {
                layerVisible = visible;
            }
            if (layerView == null)
            {
                return;
            }
            if (controlBridge)
            {
                // The bridge is switched on before the view receives the visibility change.
                layerView.ControlBridge(true);
            }
            layerView.NotifyVisibilityChange(GetRootTile(), visible);
        }

        public void StopImmersiveBanner()
        {
            if (layerView is TopImmersiveBannerLayerView topImmersiveBannerLayerView)
            {
                topImmersiveBannerLayerView.ScrollStarted();
            }
        }

        /// <summary>
        /// True only for edit-mode list views that have already loaded a view for this tile.
        /// </summary>
        public bool IsReadyMoveMode(Tile tile)
        {
            if (layerView is EditModeNListLayerView editModeNListLayerView)
            {
                if (editModeNListLayerView.GetLoadedItemView(tile) != null)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsSelectMode()
        {
            if (layerView is AppEditNListLayerView appEditNListLayerView)
                return appEditNListLayerView.IsSelectedMode();
            return false;
        }

        /// <summary>
        /// The toast is attached and laid out only while an app-edit view is in select mode;
        /// otherwise the call does nothing.
        /// </summary>
        public void ShowToastPopupOnBaseComponent(PopupToast toastPopup)
        {
            if (layerView is AppEditNListLayerView editLayerView)
            {
                if (editLayerView.IsSelectedMode())
                {
                    FSLogger.Info("Attach ToastPopup");
                    editLayerView.BaseComponent()?.Attach(toastPopup);
                    toastPopup.UpdateLayout();
                }
            }
        }
        /// <summary>
        /// Tears down children only on explicit disposal, and then before the base class disposes
        /// the wrapper itself.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                DisposeItem();
            }

            base.Dispose(type);
        }
        /// <summary>
        /// Uses the deferred destroy, so bgLayout and the animation are disposed right away while
        /// the view's OnDestroy runs later in the event callback.
        /// </summary>
        public void DisposeItem()
        {
            DestroyLayerView();

            EraseUtil.DisposeAndErase(ref bgLayout);
            EraseUtil.DisposeAndEraseAni(ref swapAni);
        }
        public void SetMorphingWidth()
        {
            layerView?.SetMorphingWidth();
        }

        public Layout GetBGLayout()
        {
            return bgLayout;
        }
        /// <summary>
        /// Unlike the RequestTabChange command, this always passes false as the fourth argument.
        /// </summary>
        public void RequestTabChange(int groupIndex, int itemIndex, bool withAni = false)
        {
            if (layerView is TabNListLayerView tabListLayerView)
            {
                tabListLayerView.RequestTabChange(groupIndex, itemIndex, withAni, false);
            }
        }
        /// <summary>
        /// Only the stop runs now. The view's OnDestroy, the null assignment, the layer count
        /// decrement and clearing OnLastItemBindRequested run later inside the FSEventManager
        /// callback. DisposeItem relies on that default. Without the event, all but the clearing
        /// run at once, so a new view can be created right after.
        /// </summary>
        private void DestroyLayerView(bool usingEvent = true)
        {
            // Does nothing when no view is bound.
            if (layerView != null)
            {
                FSLogger.Info("DestroyLayerView %s1", currentRootData?.Tile?.ID);

                // Stops the view at once on both paths, so it stops working before the deferred
                // cleanup runs.
                layerView.Stop(false);
                if (usingEvent)
                {
                    FSEventManager.Send<FSEventManager.Object>(o =>
                    {
                        CurrentState.ViewPluginLayerCount--;

                        layerView?.OnDestroy();
                        layerView = null;
                        OnLastItemBindRequested = null;
                    });
                }
                else
                {
                    CurrentState.ViewPluginLayerCount--;

                    layerView.OnDestroy();
                    layerView = null;
                }
                // Cleared immediately on both paths, even while the deferred callback still holds
                // the view.
                currentLayerType = null;
                currentRootData = null;
            }
        }

        public bool IsLayerInEditMode()
        {
            if (layerView == null)
            {
                return false;
            }

            return layerView.IsLayerInEditMode();
        }

        /// <summary>
        /// True only for tab list layer views.
        /// </summary>
        public bool IsTabLayerView()
        {
            if (layerView is TabNListLayerView tabLayerView)
            {
                return true;
            }

			return false;
        }

        public bool IsFocused()
        {
            return layerView?.Focused ?? false;
        }

        /// <summary>
        /// Returns null when no view is bound.
        /// </summary>
        public string GetLayerType()
        {
            return layerView?.GetLayerType();
        }
    }
}
