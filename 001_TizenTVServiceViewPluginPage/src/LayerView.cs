/*
 * Serves as the base view for one layer of a multi-layer page and keeps it tied to a
 * MultiLayerViewModel that it observes. The constructor and Start register the view as an
 * observer, and Stop unregisters it; the vmStart flag keeps both from repeating. CreateViews and
 * UpdateParent attach the layer's background layout (layerBg, built by a subclass in
 * CreateLayerView) to a parent layout. OnNotify routes model change events to virtual hooks that
 * subclasses fill in. The last focused group, item and offset are stored here, restored from the
 * model on SwapIn and ResetViews, and cleared on SwapOut. The class also manages a dim overlay,
 * whole-screen touch capture that feeds a "TouchOut" key, visibility propagation to group tiles,
 * and deferred disposal in OnDestroy.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public class LayerView : PageViewBase
    {
        /// <summary>
        /// The observed model. Only UpdateViewModel replaces it, and that method moves the observer
        /// registration with it. LoadPosition, SetFocus, SetLayerProperty and UpdateLayerStyleData
        /// use it directly, so they expect it to be set.
        /// </summary>
        protected MultiLayerViewModel vm;

        protected string LogTag;

        private const int NUM_OF_CREATE_REQUEST = 5;

        /// <summary>
        /// The layer's index in its parent, or -1 while the layer is not placed. UpdateParent sets
        /// it and SwapOut resets it. LayerFocusGained raises FocusGained only when it is 0 or more.
        /// </summary>
        protected int layerCount = -1;

        /// <summary>
        /// Stays true until TrySetFocus runs. ResetLayerList sets it back to true, and GetInitState
        /// reports it.
        /// </summary>
        protected bool isInitState = true;

        /// <summary>
        /// These three focus properties are written only through SetLastFocusIndex, and
        /// GetListPosition returns them as one Position.
        /// </summary>
        protected int LastFocusItemIndex { get; private set; } = 0;

        protected int LastFocusGroupIndex { get; private set; } = 0;

        protected int LastFocusOffset { get; private set; } = 0;

        /// <summary>
        /// In this class it only grows: NotifyVisibilityChange raises it to the group count when
        /// visibility did not change. For example, starting at 1 with four groups, it becomes 4.
        /// </summary>
        private int sectionCount = 1; // 이 값은 섹션의 총합 그룹수를 의미하지 않고 reset 될때마다 섹션 개수를 카운팅하기 위한 변수
        
        /// <summary>
        /// Guards EnableOutsideTouchEvent and DisableOutsideTouchEvent, so the touch handler and
        /// the enlarged touch area are applied and removed only once.
        /// </summary>
        private bool touchEnable = false;
        /// <summary>
        /// True while this view is registered as an observer on vm.
        /// </summary>
        protected bool vmStart = false;

        /// <summary>
        /// Each instance takes the next value of the static counter, and the constructor puts it
        /// into LogTag. The first instance gets 0, which gives "[LayerView_0]".
        /// </summary>
        internal readonly int Serial = lastSerial++;
        private static int lastSerial = 0;

        /// <summary>
        /// Static, so one instance is shared by every layer view.
        /// </summary>
        public static TTSData ttsData = new TTSData();
        protected string tag = "LayerBase";

        /// <summary>
        /// Created in the constructor and refreshed by UpdateLayerStyleData from the root tile. The
        /// constructor's update always sees ForcedLayerStyle as null, because a value set by the
        /// caller arrives only after construction; a later UpdateLayerStyleData picks it up.
        /// </summary>
        public LayerViewStyleData StyleData { get; protected set; }

        /// <summary>
        /// Created by SetDim(true) and released by SetDim(false) or OnDestroy. It is added to
        /// parentLayout, not to layerBg.
        /// </summary>
        protected Layout dimLayout = null;

        /// <summary>
        /// Set by CreateViews and UpdateParent and cleared by SwapOut. SetDim builds no overlay
        /// while it is null.
        /// </summary>
        protected Layout parentLayout = null;
        /// <summary>
        /// The layer's root layout. The base class never creates it; CreateLayerView is expected
        /// to. EnableOutsideTouchEvent, SetDim, UpdateParent and GetUnFocusedHeight use it
        /// directly, so it must exist before they run.
        /// </summary>
        protected Layout layerBg = null;

        /// <summary>
        /// help key to touch outside ! it may be wrong when a item is longpressed
        /// </summary>
        private Timer keyTimer = null;

        public delegate void ParentUpdateLayoutDelegator(bool withAni);

        public ParentUpdateLayoutDelegator ParentUpdateLayout = null;

        /// <summary>
        /// Raised by UpdateLayerStyleData with layerCount, LayerHeight, ScrollType and
        /// ScrollOffset.
        /// </summary>
        public event Action<int, int, string, float> UpdateBackgroundOffset = null;

        /// <summary>
        /// Raised by LayerFocusGained with this layer's index.
        /// </summary>
        public event Action<int> FocusGained = null;

        /// <summary>
        /// One of the three inputs to GetUrgentLayer.
        /// </summary>
        public bool ForcedUrgent = false;

        public bool Focused { get; protected set; } = false;
        /// <summary>
        /// Changed only by NotifyVisibilityChange, which compares against it to detect a real show
        /// or hide.
        /// </summary>
        public bool DisplayedOnScreen { get; protected set; } = false;

        /// <summary>
        /// UpdateDummyResource toggles it.
        /// </summary>
        public bool UseNulledResource { get; protected set; } = true;

        public bool SyncRow { get; set; } = false;

        public string ForcedLayerStyle { get; set; } = null;

        /// <summary>
        /// Each read returns a new FocusState instance.
        /// </summary>
        protected virtual FocusState FocusState => new FocusState(FocusType.SelectedFocus);

        protected virtual FocusState MenuFocusState => new FocusState(FocusType.MenuFocus);

        /// <summary>
        /// IsLayerInEditMode reports it; this class never sets it.
        /// </summary>
        protected bool bIsInEditMode = false;

        /// <summary>
        /// A layer view is created with the layer's view model.
        /// Layer's UI is configured automatically in terms of that.
        /// </summary>
        public LayerView(MultiLayerViewModel vm)
        {
            LogTag = $"[LayerView_{Serial}]";
            FSLogger.DebugC("%s1.ctor", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, LogTag);
            // The model is stored before Start, so Start registers this view on the model that was
            // passed in; vmStart is cleared so that registration is not skipped.
            this.vm = vm;
            vmStart = false;
            Start();
            StyleData = new LayerViewStyleData();
            // With no root tile, StyleData keeps its defaults until a later UpdateLayerStyleData
            // call.
            if (vm?.GetRoot() != null)
            {
                StyleData.Update(vm.GetRoot(), ForcedLayerStyle);
            }
        }

        /// <summary>
        /// Returning false leaves the wheel event unconsumed, so it passes on to other views.
        /// </summary>
        protected virtual bool layerBg_WheelEvent(object source, View.WheelEventArgs e)
        {
            return false;
        }

        /// <summary>
        /// Base behaviour clears the initial state and reports that no focus was set. SetFocus
        /// returns this result when the window has focus.
        /// </summary>
        internal virtual bool TrySetFocus(SetFocusType focusType, int preFocusPositionX = -1) // preFocusPositionX -1 means no previous focus position has.
        {
            isInitState = false;
            return false;
        }

        public bool IsLayerInEditMode()
        {
            return bIsInEditMode;
        }

        /// <summary>
        /// Prefers the model's saved position. Without one it rebuilds a Position from the current
        /// fields, so the values stay the same: (2,5,40) stays (2,5,40).
        /// </summary>
        private void LoadPosition()
        {
            ListViewModel.Position pos = vm.LastPosition ?? new ListViewModel.Position(LastFocusGroupIndex, LastFocusItemIndex, LastFocusOffset);
            SetLastFocusIndex(pos.Group, pos.Item, pos.Offset);
            FSLogger.InfoC("lastFocusGroupIndex = %d1, lastFocusItemIndex = %d2, lastFocusOffset = %d3", LastFocusGroupIndex, LastFocusItemIndex, LastFocusOffset);

        }

        internal virtual void SwapIn()
        {
            // CheckTime wraps the restore so its duration is measured.
            using (var timeCheck = new CheckTime("ContentLayerBaseView SwapIn"))
            {
                LoadPosition();
            }
        }

        internal int GetLayerGap()
        {
            // Returns 0 when StyleData is null.
            return StyleData?.LayerGap ?? 0;
        }

        public void UpdateViewModel(MultiLayerViewModel updateModel)
        {   
            // When the model changes, the view first unregisters from the old model so that model
            // stops notifying it; Start then registers on the new one. With the same model, Start
            // does nothing if the view is already observing.
            if (vm != updateModel)
            {   
                Stop(false);
                vm = updateModel; 
            }
            Start();
        }

        public virtual ListViewModel.Position GetListPosition()
        {
            // Returns a new snapshot, so callers cannot change the stored fields through it.
            return new ListViewModel.Position(LastFocusGroupIndex, LastFocusItemIndex, LastFocusOffset);
        }

        internal virtual void SwapOut()
        {
            // Marks the layer as unplaced and resets focus to (0,0,0). It drops the parent
            // reference without unparenting layerBg.
            layerCount = -1;
            SetLastFocusIndex(0, 0, 0);
            parentLayout = null;
        }

        private bool OnTopListKeyEvent(object sender, View.KeyEventArgs e)
        {
            // Consumes the Up key-down so focus cannot leave upward from the top list; every other
            // key returns false and passes on.
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Up")
                {
                    FSLogger.DebugC("Top list receive Up key");
                    return true;
                }
            }
            return false;
        }

        public override void CreateViews(object parent)
        {
            FSLogger.DebugC("%s1.CreateViews", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, tag);
            // Only a Layout parent is accepted. Anything else logs an error and builds no views.
            parentLayout = parent as Layout;
            if (parentLayout == null)
            {
                FSLogger.ErrorC("parent view is null");
                return;
            }

            CreateLayerView();

            // Handlers are attached only if the subclass's CreateLayerView produced layerBg.
            if (layerBg != null)
            {
                layerBg.WheelEvent += layerBg_WheelEvent;
                layerBg.TouchEvent += LayerBg_TouchEvent;
            }
        }

        private bool LayerBg_TouchEvent(object source, View.TouchEventArgs e)
        {
            // Returning true consumes every touch on the layer background, so it does not reach
            // views behind it.
            FSLogger.InfoC("");
            return true;
        }

        public override void OnNotify(PageViewModelEventArgs args)
        {
            FSLogger.DebugC("%s1.OnNotify %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, tag, args.ToString());
            // Each model event type goes to its own virtual hook. ResetAll rebuilds with default
            // focus, and unknown types are ignored.
            switch (args.Type)
            {
                case PageEventArgs.PageEventType.UpdateTile:
                    OnUpdateItem(args.GroupIndex, args.ItemIndex, args.Tile);
                    break;
                case PageEventArgs.PageEventType.RemoveTile:
                    OnRemoveItem(args.GroupIndex, args.ItemIndex);
                    break;
                case PageEventArgs.PageEventType.InsertTile:
                    OnInsertTile(args.GroupIndex, args.ItemIndex, args.Tile);
                    break;
                case PageEventArgs.PageEventType.InsertGroup:
                    OnInsertGroup(args.GroupIndex, args.Tile);
                    break;
                case PageEventArgs.PageEventType.RemoveGroup:
                    OnRemoveGroup(args.GroupIndex);
                    break;
                case PageEventArgs.PageEventType.UpdateGroup:
                    OnUpdateGroup(args.GroupIndex, args.Tile);
                    break;
                case PageEventArgs.PageEventType.ResetAll:
                    ResetViews(true);
                    break;
                case PageEventArgs.PageEventType.CancelMoveRequest:
                    OnCancelRequestMove();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Base returns false to report that no callback was registered.
        /// </summary>
        public virtual bool AddLastItemBindRequestedCallback(Action<NList> onLastVisibleItemBindRequested)
        {
            return false;
        }

        public virtual void ControlBridge(bool bind)
        {
        }

        protected virtual void OnCancelRequestMove()
        {
        }

        /// <summary>
        /// Method handles hierarchical structure tile
        /// 계층 구조를 포함하고 있거나 사용이 불가능한 tile 을 전달 받을 경우 처리됨
        /// </summary>
        protected virtual void OnInsertTile(int groupIndex, int itemIndex, TileViewModel tile, bool isPrecreation = false)
        {   
        }

        protected virtual void OnInsertGroup(int groupIndex, TileViewModel tile)
        {
        }
        protected virtual void OnRemoveGroup(int groupIndex)
        {
        }
        protected virtual void OnUpdateGroup(int groupIndex, TileViewModel tile)
        {
        }
        protected virtual void OnRemoveItem(int groupIndex, int itemIndex)
        {
        }
        protected virtual void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
        }

        public virtual void NeedUpdateLayout(bool enable)
        {
        }

        public virtual ComponentBase BaseComponent()
        {
            return null;
        }

        public virtual void SetMorphingWidth()
        {
        }

        internal virtual int GetFocusedItemPositionX()
        {
            return 0;
        }


        /// <summary>
        /// Hook in which subclasses build their views; CreateViews expects it to assign layerBg.
        /// </summary>
        protected virtual void CreateLayerView()
        {
        }

        internal virtual void ListFocusChange(int groupIndex, int itemIndex)
        {
            FocusChanged?.Invoke(groupIndex, itemIndex);
        }

        internal virtual void LayerFocusGained()
        {
            // A layer that is not placed (index -1) raises no FocusGained.
            if (layerCount >= 0)
            {
                FocusGained?.Invoke(layerCount);
            }
        }

        internal virtual void LongPressEnd()
        {
        }

        protected virtual void ItemClick(int groupIndex, int itemIndex)
        {
            OnItemClicked?.Invoke(groupIndex, itemIndex);
        }

        public event Action<int, int> FocusChanged;
        public event Action<int, int> OnItemClicked;

        public virtual void UnSelected()
        {
        }

        public virtual void OnSelected()
        {
        }

        public virtual UnitPosition GetSelectedItemPosition()
        {
            return null;
        }


        public virtual void SetLayerProperty(Tile parentTile)
        {   
            // Only the nullness of parentTile matters here. With a tile, the style data is
            // refreshed, which also raises UpdateBackgroundOffset and may change layerBg's left
            // padding.
            FSLogger.DebugC("%s1.SetBackground data=%s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, tag, TileUtils.Describe(vm.GetDataList()));

            if (parentTile == null)
            {
                return;
            }

            UpdateLayerStyleData();

            FSLogger.DebugC("%s1.SetBackground done", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, tag);
        }

        public virtual void PaddingChanged()
        {
        }

        public virtual void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null,
            bool withControlBridge = false)
        {
            // Base behaviour only restores the saved focus position and ignores its arguments.
            LoadPosition();
        }


        public override Tile GetFocusedTile()
        {
            return null;
        }


        public override void OnHide()
        {
            FSLogger.DebugC("%s1.OnHide", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, tag);
            // Hiding releases any whole-screen touch capture so touches reach other views again.
            DisableOutsideTouchEvent();
        }

        /// <summary>
        /// withAni : true -> 자체 이동 애니를 사용, 부모layer에서 이동 애니 막음
        /// withAni : false -> 자체 이동 애니 없음, 부모layer에서 항상 위치 맞춤
        /// </summary>
        public override void OnShow(bool withAni = false)
        {
            FSLogger.DebugC("%s1.OnShow, withAni = %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, tag, withAni ? "T" : "F");
        }

        public Tile GetRootTile()
        {
            return vm?.GetRoot();
        }

        internal virtual void OnEnlargeChanged()
        {
            // Enlarge and high-contrast changes both lead to a full style refresh through
            // OnRelayout.
            OnRelayout();
        }

        internal virtual void OnHighContrastChanged()
        {
            OnRelayout();
        }

        internal virtual void OnHideAfterAnimation()
        {
            FSLogger.DebugC("%s1.OnHideAfterAnimation", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, tag);
        }

        internal virtual void ResetLayerList()
        {
            FSLogger.DebugC("%s1.ResetLayerList", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, tag);
            // The next GetInitState reports true until TrySetFocus runs again.
            isInitState = true;
        }

        internal virtual void OnRelayout()
        {
            // With a non-null root, SetLayerProperty refreshes the style data again, so
            // UpdateBackgroundOffset is raised twice.
            UpdateLayerStyleData();
            SetLayerProperty(vm.GetRoot());
        }

        internal virtual void SetDim(bool isDim)
        {
            if (isDim)
            {
                // Only one overlay is built, and only while the layer has a parent. Sizing reads
                // layerBg, so layerBg must exist.
                if (dimLayout == null && parentLayout != null)
                {
                    // The height adds the layer gap so the dim also covers the space below the
                    // layer; for example, a height of 300 and a gap of 40 give 340.
                    dimLayout = new Layout(LayoutTypes.DrawableLayout)
                    {
                        Name = "Layer_dimLayout",
                        ThemeBackgroundColorChip = "CC_Dim50",
                        PositionUsesPivotPoint = true,
                        ParentOrigin = ParentOrigin.TopCenter,
                        PivotPoint = PivotPoint.TopCenter,
                        UnitSizeWidth = layerBg.UnitSize.Width,
                        UnitSizeHeight = layerBg.UnitSize.Height + GetLayerGap()
                    };

                    dimLayout.DispatchTouchEvents = false; // Prevent Layer Touch 
                    dimLayout.DispatchGestureEvents = false;
                    // The width follows the parent, while the height stays at the computed value.
                    dimLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                    dimLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
                    parentLayout.Add(dimLayout);
                    // Raised to the top so it draws over the parent's other children.
                    dimLayout.RaiseToTop();
                    dimLayout.HoverEvent += DimLayoutHoverEvent;
                    dimLayout.UpdateLayout();
                }
            }
            else
            {
                if (dimLayout != null)
                {
                    // The hover handler is removed before the overlay is released.
                    dimLayout.HoverEvent -= DimLayoutHoverEvent;
                }
                EraseUtil.DisposeAndErase(ref dimLayout);

            }
        }

        private bool DimLayoutHoverEvent(object source, View.HoverEventArgs e)
        {
            return false; // Prevent Layer Hover
        }

        protected void EnableOutsideTouchEvent()
        {
            FSLogger.InfoC("");
            // In NUI's Offset order (left, right, bottom, top), the negative left and top and the
            // positive right and bottom widen layerBg's touch area by one full window on every
            // side, so a touch anywhere on screen lands on it.
            if (touchEnable == false)
            {
                FSLogger.InfoC("");
                layerBg.TouchEvent += TouchLayoutTouchEvent;
                int maxWidth = DisplayMetrics.Instance.UnitToPixel(VPGUIConfig.WINDOW_UNIT_WIDTH);
                int maxHeight = DisplayMetrics.Instance.UnitToPixel(VPGUIConfig.WINDOW_UNIT_HEIGHT);
                layerBg.TouchAreaOffset = new Offset(-maxWidth, maxWidth, maxHeight, -maxHeight);
                // Parent gestures are turned off while the capture is active and turned back on in
                // DisableOutsideTouchEvent.
                layerBg.DispatchParentGestureEvents = false;
                touchEnable = true;
            }
        }

        protected void DisableOutsideTouchEvent()
        {
            if (touchEnable == true)
            {
                FSLogger.InfoC("");
                layerBg.TouchEvent -= TouchLayoutTouchEvent;
                layerBg.TouchAreaOffset = new Offset(0, 0, 0, 0);
                layerBg.DispatchParentGestureEvents = true;
                // The timer is released here too, so the next capture starts without a running
                // window.
                EraseUtil.DisposeAndEraseTimer(ref keyTimer);
                touchEnable = false;
            }
        }

        private bool TouchLayoutTouchEvent(object source, View.TouchEventArgs e)
        {
            FSLogger.InfoC("");

            // Only a primary-button touch-down counts.
            if (e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                if (e.Touch.GetState(0) == PointStateType.Down)
                {
                    FSLogger.InfoC("TouchEvent");

                    // Created once and reused until DisableOutsideTouchEvent or OnDestroy releases
                    // it.
                    if (keyTimer == null)
                    {
                        keyTimer = new Timer(300);
                        keyTimer.Tick += (keySource, keyEvent) =>
                        {
                            // Returning false stops the timer after one tick, so each Start gives
                            // a single 300 ms window.
                            return false;
                        };
                    }

                    // Start restarts a running timer, so taps at 0, 200 and 600 ms feed a key at 0
                    // and 600 ms only: the tap at 200 ms extends the window to 500 ms.
                    if (keyTimer.IsRunning() == false)
                    {
                        Key keyEvent = new Key();
                        keyEvent.State = Key.StateType.Down;
                        keyEvent.KeyPressedName = "TouchOut";
                        Window.Instance.FeedKey(keyEvent);
                    }
                    keyTimer.Start();
                }
            }
            // Every touch on the enlarged area is consumed.
            return true;
        }

        internal int GetLayerCount()
        {
            return layerCount;
        }

        internal bool GetInitState()
        {
            FSLogger.InfoC("isInitState %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, isInitState ? "T" : "F");
            return isInitState;
        }

        internal virtual bool UpdateDummyResource(bool useNulledResoure)
        {
            // Returns true only when the flag actually changes. If it is already false, passing
            // false returns false; passing true stores true and returns true.
            if (UseNulledResource == useNulledResoure)
            {
                return false;
            }
            UseNulledResource = useNulledResoure;
            return true;
        }

        internal virtual bool NotifyVisibilityChange(Tile tile, bool visible)
        {
            // The group count is -1 when there is no model or group list, so it can never raise
            // sectionCount.
            int groupCount = vm?.GetGroupList()?.Count ?? -1;
            // Only a real change shows or hides the tile and every group tile, and only then is
            // true returned. Repeated calls with the same value return false and only update
            // sectionCount.
            if (DisplayedOnScreen != visible)
            {
                FSLogger.InfoC("[%s1][%s2][%s3]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, visible ? "Show" : "Hide", tile?.ID, tile?.CurrentElement?.Title);
                DisplayedOnScreen = visible;
                if (DisplayedOnScreen)
                {
                    tile?.InvokeShow();
                }
                else
                {
                    tile?.InvokeHide();
                }

                NotifyVisibilityChangeToSection(DisplayedOnScreen);
                return true;
            }
            
            if (sectionCount < groupCount)
            {
                sectionCount = groupCount;
            }
            return false;
        }

        private void NotifyVisibilityChangeToSection(bool isVisible)
        {
            // Each group tile gets the same show or hide call as the layer tile; tiles with a null
            // Tile are skipped.
            IReadOnlyList<TileViewModel> tiles = vm?.GetGroupList();
            if ( tiles != null && tiles.Count > 0 )
            {
                foreach( TileViewModel tile in tiles )
                {
                    FSLogger.DebugC("%s1 VisibilityChange : %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, tile.Tile?.ID, isVisible ? "T" : "F");
                    if( isVisible )
                    {
                        tile.Tile?.InvokeShow();
                    }
                    else
                    {
                        tile.Tile?.InvokeHide();
                    }
                }
            }
        }

        internal virtual void ReloadView()
        {
        }


        internal void UpdateParent(object parent, int count = 0)
        {
            using (var timeCheck = new CheckTime("UpdateParent"))
            {
                Layout newParent = parent as Layout;
                // The layer is re-parented only for a Layout parent whose index or identity
                // changed. The same parent with index 2 changing to 3 still unparents and re-adds
                // layerBg.
                if (newParent != null && (layerCount != count || parentLayout != newParent))
                {
                    FSLogger.DebugC("Updateparent %d1", count);
                    ContentLayerBackgroundLayout bgLayout = newParent as ContentLayerBackgroundLayout;
                    if (bgLayout != null)
                    {
                        try
                        {
                            // A content background layout holds one layer child. A different child
                            // already there is removed before layerBg becomes its ChildLayout.
                            Layout child = bgLayout.ChildLayout;
                            if (child != null && child != layerBg)
                            {
                                FSLogger.InfoC("Find RemoveChild %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, child.Name);
                                // The child is looked up by name, so a child with an empty or
                                // blank name is not removed.
                                View childToRemove = string.IsNullOrWhiteSpace(child.Name) == false ? bgLayout.FindChildByName(child.Name) : null;
                                if (childToRemove != null)
                                {
                                    bgLayout.Remove(childToRemove);
                                    FSLogger.InfoC("RemoveChild - END %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, childToRemove.Name);
                                }
                            }
                        } catch (Exception e)
                        {
                            // A failed removal is only logged, so re-parenting and the ChildLayout
                            // update still happen.
                            FSLogger.ErrorC("RemoveChild Exception, %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, e.Message);
                        }
                        bgLayout.ChildLayout = layerBg;
                    }

                    (layerBg).Unparent();
                    // layerBg is detached from any former parent before it is added to the new
                    // one.
                    parentLayout = newParent;
                    parentLayout.Add(layerBg);
                }
                else if (newParent == null)
                {
                    (layerBg).Unparent();
                    parentLayout = null;
                }
                // The index is stored on every path, even when no re-parenting happened.
                layerCount = count;
            }
        }

        internal virtual bool HasFocus()
        {
            return false;
        }

        internal int GetTotalChildCount()
        {
            return vm?.GetTotalChildCount() ?? 0;
        }

        internal int GetVisibleChildCount(int groupIndex)
        {
            return vm?.GetVisibleChildCount(groupIndex) ?? 0;
        }

        internal virtual string GetLayerType()
        {
            return VPGUIConfig.DEFAULT_LAYER_TYPE;
        }

        public override void OnDestroy()
        {
            FSLogger.DebugC("OnDestroy");
            // Observing stops and layerBg is detached at once. Releasing the overlay, timer and
            // background is deferred through FSEventManager, so those fields may stay set until
            // that callback runs.
            Stop(false);
           
            layerBg?.Unparent();
            if (layerBg != null)
            {
                layerBg.WheelEvent -= layerBg_WheelEvent;
                layerBg.TouchEvent -= LayerBg_TouchEvent;
            }

            FSEventManager.Send<FSEventManager.Object>((o) =>
            {
                DisableOutsideTouchEvent();
                if (dimLayout != null)
                {
                    dimLayout.HoverEvent -= DimLayoutHoverEvent;
                }
                EraseUtil.DisposeAndErase(ref dimLayout);
                EraseUtil.DisposeAndEraseTimer(ref keyTimer);
                EraseUtil.DisposeAndEraseLayout(ref layerBg);
            }, null, FSEventManager.Priority.Normal);
        }

        protected void SetLastFocusIndex(int groupIndex, int itemIndex, int offset)
        {
            // The only writer of the three LastFocus properties.
            FSLogger.InfoC("%s1.SetLastFocusIndex[%d1x%d2]", groupIndex, itemIndex, 9999999L, 9999999L, 9999999L, tag);

            LastFocusGroupIndex = groupIndex;
            LastFocusItemIndex = itemIndex;
            LastFocusOffset = offset;
        }


        public virtual int GetMorphingHeight(out bool morphing)
        {
            // Base behaviour reports no morphing and a height of 0.
            morphing = false;
            return 0;
        }

        public virtual bool IsNeedDelayMorphingWithLongPress()
        {
            return true;
        }

        // Focus is out if called.
        public int GetUnFocusedHeight()
        {
            // Resets layerBg to the style's unfocused height only when it differs. The relayout
            // always runs, and the style height is returned. StyleData and layerBg must both
            // exist.
            if (layerBg.UnitSizeHeight != StyleData.LayerHeight)
            {
                layerBg.UnitSizeHeight = StyleData.LayerHeight;
            }

            layerBg.UpdateLayout();
            return StyleData.LayerHeight;
        }

        public virtual void ScrollStarted()
        {
        }

        public virtual void ScrollFinished()
        {
        }

        public override void Start()
        {
            // Guarded by vmStart, so repeated Start calls register the observer only once.
            if (vmStart == false)
            {
                vm?.AddObserver(this);
            }
            vmStart = true;
        }

        public virtual void OnItemClick(Tile tile)
        {
        }

        public override void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {   
        }

        public override void Stop(bool keepVM)
        {
            // Unregisters only if registered. The base class does not use keepVM.
            if (vmStart == true)
            {
                vm?.RemoveObserver(this);
            }
            vmStart = false;
        }

        public override bool SetFocus(bool defaultFocus, Tile curr, bool withAni = false)
        {
            // A tile not found in the model gives no position, and the call returns false.
            ListViewModel.Position pos = vm.GetPosition(curr);
            if (pos != null)
            {
                FSLogger.InfoC("TrySetFocus Group(Tile focusTile, bool withAnimation) %d1, Item %d2", pos.Group, pos.Item);
                // The group and item are stored, but the previous scroll offset is kept.
                SetLastFocusIndex(pos.Group, pos.Item, LastFocusOffset);

                // When the window is not focused, the position is only stored for later and true
                // is returned.
                if (CurrentState.WindowFocused)
                {
                    return TrySetFocus(SetFocusType.AutoFocus);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Don't cancle focus animation
        /// </summary>
        protected bool GetUrgentLayer()
        {
            // True if the style marks the layer urgent, if it is focused, or if ForcedUrgent is
            // set.
            return StyleData.UrgentLayer || Focused || ForcedUrgent;
        }

        public override void OnStateChanged(string state, object param1, object param2 = null)
        {
        }

        protected virtual void UpdateLayerStyleData()
        {
            StyleData.Update(vm.GetRoot(), ForcedLayerStyle);
            // Listeners get the layer index with the new height and scroll settings after every
            // refresh.
            UpdateBackgroundOffset?.Invoke(layerCount, StyleData.LayerHeight, StyleData.ScrollType, StyleData.ScrollOffset);

            if (layerBg != null)
            {
                // Full-content layers get no left padding; all others leave room for the folded
                // sidebar. Relayout runs only when the padding actually changes.
                if (layerBg.LayoutParam.Padding.Left != (StyleData.FullContent ? 0 : VPGUIConfig.SIDEBAR_FOLDED_WIDTH))
                {
                    layerBg.LayoutParam.Padding.Left = StyleData.FullContent ? 0 : VPGUIConfig.SIDEBAR_FOLDED_WIDTH;
                    layerBg.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// This and the following edit and move requests return false in the base class, meaning
        /// the request is not handled.
        /// </summary>
        public virtual bool TryStartMoveMode(int focusedLayerCount)
        {
            return false;
        }

        public override bool RequestMenu(Tile tile)
        {
            return false;
        }

        public override bool RequestMove(Tile tile, bool timeout = false)
        {
            return false;
        }

        public override bool CancelMoveMode()
        {
            return false;
        }

        public virtual bool SelectToEdit(Tile tile)
        {
            return false;
        }

    }
}
