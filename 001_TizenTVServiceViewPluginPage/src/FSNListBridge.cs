/*
 * Adapts a list of tile view model groups, plus one header item per group, to the NList base
 * bridge. It chooses a view type for each item, creates and binds tile views, and supplies group
 * titles, divider heights and expected sizes. Binding hooks each view's focus events. Focus gained
 * raises the view, builds text-to-speech data from the layer and group titles and the item's
 * flattened position, then updates playback key grabbing; focus lost runs the unfocus path. The
 * FirstFocus flag and per-group first-focus state choose between queued and updating speech modes,
 * and the owner listens to the visibility, item-moved and menu events raised here.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using ServicePage = Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public class FSNListBridge : NListBridge<TileViewModel, TileView>
    {
        /// <summary>
        /// Owning layer view: the source of style data, layer type, child counts and the focused
        /// position used for titles and speech data.
        /// </summary>
        private readonly NListBaseLayerView layerView;
        internal event Action LayerVisibilityChanged;
        internal event Action ShowFocusedItemMenu;
        /// <summary>
        /// Type name reported for verified view-plugin types that use recycling, so those items
        /// share one view type and CreateViewForType builds a ViewPluginWrapper for them.
        /// </summary>
        private readonly string VPTileViewType = "VPTileViewType";
        /// <summary>
        /// Set through SetTileViewAttribute and passed to every created view; BindData falls back
        /// to a default attribute built from VPGUIConfig when it is null.
        /// </summary>
        protected TileViewAttribute tileViewAttribute = null;
        public int Index { get; set; } = -1;
        /// <summary>
        /// Cleared on every focus loss, so it only holds the tile that currently has focus.
        /// </summary>
        private TileViewModel lastFocusedTile = null;
        /// <summary>
        /// Unlike lastFocusedTile this is never cleared, so GetLastFocusedTileID still answers
        /// after focus has left the list.
        /// </summary>
        private TileViewModel lastFocusedTileForFocus = null;
        private bool firstFocus = true;
        internal event Action<bool> VisibilityChanged;
        internal event Action<int, int, int> ItemMovedEvent = null;
        /// <summary>
        /// Setting true also resets the per-group first-focus state through ResetFirstFocusOnGroup;
        /// setting false leaves the group state as it is.
        /// </summary>
        internal bool FirstFocus
        {
            get => firstFocus;
            set
            {
                firstFocus = value;
                if(value)
                {
                    ResetFirstFocusOnGroup();
                }
            }
        }
        /// <summary>
        /// Stays 0 by 0 until UpdateExpectedSize is called; ExpectedItemUnitSize hands out this
        /// same object for every item.
        /// </summary>
        Tizen.TV.FLUX.UnitSize expectedItemSize = new Tizen.TV.FLUX.UnitSize(0,0);
        public FSNListBridge(NListBaseLayerView layerView, IReadOnlyList<IReadOnlyList<TileViewModel>> viewData, IReadOnlyList<TileViewModel> groupList)
            : base(viewData, groupList)
        {
            this.layerView = layerView;
        }

        public void Dispose()
        {
        }

        public string GetLastFocusedTileID()
        {
            // Returns null when no tile has gained focus yet or the focused model has no Tile.
            return lastFocusedTileForFocus?.Tile?.ID;
        }
        internal void SetTileViewAttribute(TileViewAttribute attribute)
        {
            tileViewAttribute = attribute;
        }

        /// <summary>
        /// A view comes from one of three branches. The shared plugin type, or a verified type that
        /// opts out of recycling, gets a ViewPluginWrapper; "MultiTileView" gets a MultiTileView;
        /// any other type gets an EmptyTileView. For example, a verified "HomeVideoRecentPreview"
        /// keeps its own name in GetItemType and still gets a wrapper here through the second
        /// condition. Default focus and select motion and focusability are switched off on every
        /// created view.
        /// </summary>
        protected override TileView CreateViewForType(string type)
        {
            using (CheckTime ct = new CheckTime(""))
            {
                TileView view = null;
                FSLogger.DebugC("CreateViewForType = %s1", type);
                if (type == VPTileViewType || (Singleton<ViewPluginManager>.GetInstance().Verification(type) && !UseRecycler(type)) )
                {
                    view = new ViewPluginWrapper(tileViewAttribute);
                }
                else if(type == "MultiTileView")
                {
                    view = new MultiTileView(tileViewAttribute);
                }
                else
                {
                    view = new EmptyTileView(tileViewAttribute);
                }
                view.TileType = type;
                view.DefaultFocusMotionEnabled = false;
                view.DefaultSelectMotionEnabled = false;
                view.Focusable = false;
                return view;
            }
        }

        protected override string GetItemType(TileViewModel data)
        {
            // A null item or null type is reported as "Undefined".
            string type = data?.Type ?? "Undefined";
            // Verified types that use recycling collapse into the single shared type; every other
            // type keeps its own name.
            if (Singleton<ViewPluginManager>.GetInstance().Verification(type) && UseRecycler(type))
            {
                return VPTileViewType;
            }
            return type;
        }

        /// <summary>
        /// Only "HomeVideoRecentPreview" opts out of recycling.
        /// </summary>
        private static bool UseRecycler(string type)
        {
            switch (type)
            {
                case "HomeVideoRecentPreview":
                    return false;
                default:
                    return true;
            }
        }

        public override string GetItemViewType(int groupIndex, int itemIndex)
        {
            string type = GetItemType(GetDataItem(groupIndex, itemIndex));
            FSLogger.DebugC("(%d1, %d2 => type: %s1)", groupIndex, itemIndex, type);
            return  type;
        }

        /// <summary>
        /// Falls back to lastFocusedTile when the wrapper carries no model, and clears
        /// lastFocusedTile on every path.
        /// </summary>
        protected override void Tile_FocusLost(object sender, EventArgs e)
        {
            TileViewWrapper tileView = sender as TileViewWrapper;
            if(tileView == null)
            {
                lastFocusedTile = null;
                return;
            }
            FSLogger.CheckTimeC("focus lost START");
            TileViewModel tvm = tileView.tvm;
            if(tvm == null && lastFocusedTile != null)
            {
                tvm = lastFocusedTile;
            }
            if(tvm != null)
            {
                FSLogger.ErrorC("tile=%s1", tvm.Tile?.ID);
                TileViewUnFocused(tileView, tvm);
            }
            lastFocusedTile = null;
        }
        
        /// <summary>
        /// With a position, full speech data is built: the layer title, the group title and
        /// subtitle, a mode keyed by group index (only for "group" and "layerwithgroup" title
        /// types, otherwise group 0), and the flattened index with the layer's total child count.
        /// Without a position only the mode is set, keyed by group 0.
        /// </summary>
        public void TileViewFocused(TileView tileview, int groupIndex, int itemIndex, TileViewModel tile, bool withPosition = false, string fixedAreaTitle = null)
        {
            if(withPosition)
            {
                string layertitle;
                // The layer title is read before GetTtsModeFromType runs, because a default-mode
                // result clears FirstFocus, and GetLayerTitle returns a title only while
                // FirstFocus is true.
                GetLayerTitle(out layertitle);
                string title, subtitle;
                GetGroupTitle(groupIndex, out title, out subtitle);
                TtsPlayer.Mode mode = GetTtsModeFromType((layerView.StyleData.TitleData.Type == "group" || layerView.StyleData.TitleData.Type == "layerwithgroup") ? groupIndex : 0, tile);
                FSLogger.InfoC("mode=%s1, tile=%s2", FSLogger.GetEnumName(mode), tile.Tile?.ID);

                TTSItemData ttsItemData;
                // The grouped flag is true only for the group title types, and never for a
                // "systemeditlist" layer.
                if((layerView.StyleData.TitleData.Type == "group" || layerView.StyleData.TitleData.Type == "layerwithgroup") && layerView.GetLayerType() != "systemeditlist")
                {
                    ttsItemData = new TTSItemData(true, layerView.GetTotalChildCount(), GetStaticItemIndex(groupIndex, itemIndex));
                }
                else
                {
                    ttsItemData = new TTSItemData(false, layerView.GetTotalChildCount(), GetStaticItemIndex(groupIndex, itemIndex));
                }

                // For "dynamiclist" layers the subtitle comes from the layer's root tile, or is a
                // single space when that tile has none.
                if (layerView.GetLayerType() == "dynamiclist")
                    subtitle = layerView.GetRootTile()?.CurrentElement?.Subtitle ?? " ";
                LayerView.ttsData.SetTTSData(mode, ttsItemData, layertitle, title, subtitle, fixedAreaTitle);
                tileview.OnFocused(tile, MakeTTS.MakeTtsString(tile, LayerView.ttsData, layerView is PartialUINListLayerView));
            }
            else
            {
                TtsPlayer.Mode mode = GetTtsModeFromType(0, tile);
                FSLogger.InfoC("tile=%s1, mode=%s2", tile.Tile?.ID, FSLogger.GetEnumName(mode));
                LayerView.ttsData.SetTTSData(mode);
                tileview.OnFocused(tile, MakeTTS.MakeTtsString(tile, LayerView.ttsData, layerView is PartialUINListLayerView));
            }
            // The tile's own focused notification follows the view's OnFocused call, so the view
            // has its speech string first.
            tile.Tile?.InvokeFocused();
        }

        /// <summary>
        /// Converts a group-relative index into a flat index by adding the visible child counts of
        /// all earlier groups. With counts 3 and 5 for groups 0 and 1, group 2 item 1 gives 1 + 3 +
        /// 5 = 9.
        /// </summary>
        int GetStaticItemIndex(int groupIndex, int itemIndex)
        {
            int totalChildCount = 0;
            for(int i=0; i< groupIndex; i++)
            {
                totalChildCount += layerView.GetVisibleChildCount(i);
            }
            return itemIndex + totalChildCount;
        }

        public void TileViewUnFocused(TileView tileview, TileViewModel tile)
        {
            tileview.OnUnfocused(tile);
            tile.Tile?.InvokeUnfocused();
        }

        /// <summary>
        /// Steps run in order: raise the view, turn off its dummy resource, then speak and record
        /// the tile. A null focused position falls back to group 0, item 0 without position data.
        /// </summary>
        protected override void Tile_FocusGained(object sender, EventArgs e)
        {
            TileViewWrapper tileView = sender as TileViewWrapper;
            if(tileView == null)
            {
                return;
            }
            tileView.RaiseToTop();
            tileView.UpdateDummyResource(false);

            TileViewModel tvm = tileView.tvm;
            if (tvm != null)
            {
                ListViewModel.Position postion = layerView.GetFocusedComponetIndex();

                TileViewFocused(tileView, postion != null ? postion.Group : 0, postion != null ? postion.Item : 0, tvm, postion != null);
                // Set before UpdateGrabKeyList runs, because that check reads lastFocusedTile.
                lastFocusedTile = tvm;
                lastFocusedTileForFocus = tvm;
                // The layer is taken as the parent two levels above the currently focused tile;
                // key grabbing is updated only when that parent exists.
                Tile layerTile = NewPageModel.GetInstance().GetParent(CurrentState.FocusedTile, 2);
                if (layerTile!= null)
                {
                    FSLogger.ErrorC("Layer: %s1, Tile: %s2[%s3]", layerTile.ID, tvm.Tile?.ID, tvm.Type);
                    UpdateGrabKeyList(IsSystemLayer(layerTile.ID));
                }
            }
            FSLogger.CheckTimeC("focus gained END");
        }

        /// <summary>
        /// When the window lacks focus, the keys are ungrabbed regardless of the tile. Otherwise
        /// they are grabbed for the recent-app tile, for a system layer, or for an auto-play tab
        /// while the recent-app view is shown, and ungrabbed in every other case.
        /// </summary>
        void UpdateGrabKeyList(bool isSystemLayer = false)
        {
            if (!CurrentState.WindowFocused)
            {
                FSLogger.InfoC("Current Window is not focused , UnGrab the PlayBack keys");
                PlayBackKeyManager.GetInstance().UnGrabPlaybackKeyList();
                return;
            }

            if (IsRecentAppTileFocused(lastFocusedTile) || isSystemLayer
                || (CurrentState.ShownWithRecentApp != 0 && IsAutoPlayTabFocused(lastFocusedTile)))
            {
                PlayBackKeyManager.GetInstance().GrabPlaybackKeyList();
            }
            else
            {
                PlayBackKeyManager.GetInstance().UnGrabPlaybackKeyList();
            }
        }
        
        /// <summary>
        /// A null tile returns false. Three fixed IDs match directly; otherwise the tile matches
        /// when the "layer_style" in its UI extension JSON is one of the three listed layouts.
        /// </summary>
        public bool IsOnNowLayer(Tile tile)
        {
            if (tile == null)
            {
                return false;
            }

            FSLogger.InfoC("Tile Id : %s1", tile.ID);
            if (tile.ID == "s/livetv.row@OnNow" || tile.ID == "d/dhcategory@TerraCategory_GROUP_ID_ONNOW" ||
                tile.ID == "d/dhcategory@TerraCategory_GROUP_ID_LIVETV_SETUP")
            {
                return true;
            }

            List<string> layouts = new List<string>()
            {
                "onnow01", "onnow02", "onnowtop"
            };

            if (tile?.CurrentElement?.UiExtensionObject != null)
            {
                string layer_style = JsonMap.ParseGetValueStr(tile.CurrentElement.UiExtensionObject, "layer_style");
                if (layouts.Contains(layer_style))
                {
                    FSLogger.InfoC("Tile UIExtensionObject.layer_style : %s1", layer_style);
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Only the three listed layer IDs count as system layers.
        /// </summary>
        private bool IsSystemLayer(string id)
        {
            if (id == "d/menu.category" || id == "s/source" || id == "s/setting")
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Matches only while ShownWithRecentApp is nonzero, and then only the fixed recent tile
        /// ID.
        /// </summary>
        private bool IsRecentAppTileFocused(TileViewModel tile)
        {
            if (CurrentState.ShownWithRecentApp != 0)
            {
                return tile.Tile?.ID == "s/livetv.recent_pig@Recent";
            }
            return false;
        }
        /// <summary>
        /// Returns false when there is no extension object, when parsing fails, or when
        /// "auto_play_tab" is missing, because GetValueOrDefault gives false. The parser is
        /// disposed after reading.
        /// </summary>
        private bool IsAutoPlayTabFocused(TileViewModel tile)
        {
            bool isautoplaytab = false;
            if (tile?.CurrentElement?.UiExtensionObject != null)
            {
                JsonMap jsonMap = new JsonMap();
                if (jsonMap.Parse(tile?.CurrentElement?.UiExtensionObject))
                {
                    isautoplaytab = jsonMap.GetValueBool(jsonMap.GetNode("auto_play_tab")).GetValueOrDefault();
                }
                jsonMap.Dispose();
            }
            return isautoplaytab;
        }

        /// <summary>
        /// The groupCount argument is used as the key for per-group first-focus state. Top banners
        /// ignore speech once, and button previews and setup views get fixed modes. Preview types
        /// get the recent-app mode for the recent tile ID and the default mode otherwise. Launcher
        /// and content types queue a bundle on the first focus in a group and update the current
        /// speech after that.
        /// </summary>
        public TtsPlayer.Mode GetTtsModeFromType(int groupCount, TileViewModel tile)
        {
            TtsPlayer.Mode resultMode = TtsPlayer.Mode.TTS_MODE_FORCE_NONE;

            switch (tile.Type)
            {
                case "TopBannerImageView":
                case "TopBannerSetupView":
                case "TopBannerVideoView":
                case "AdTopBannerView": resultMode = TtsPlayer.Mode.TTS_MODE_FORCE_IGNORE_ONCE; break;
                case "HomeVideoPreview":
                case "HomeVideoRecentPreview":
                case "VirtualScreenView":
                    resultMode = tile.Tile?.ID == "s/livetv.recent_pig@Recent" ? TtsPlayer.Mode.TTS_MODE_RECENT_APP : GetDefaultTtsMode(groupCount);
                    break;
                case "ButtonPreview":
                    resultMode = TtsPlayer.Mode.TTS_MODE_BUTTON; break;
                case "AdsLauncher":
                case "Content":
                case "HomeEditView":
                case "IconTitleLauncher":
                case "SourceLauncherIcon":
                case "WebAppLauncher":
                case "SourceLauncherMovable":
                case "HomeMenuView":
                    resultMode = GetFirstFocusOnGroup(groupCount) ? TtsPlayer.Mode.TTS_MODE_BUNDLE_FORCE_QUEUE : TtsPlayer.Mode.TTS_MODE_UPDATE_CURRENT;
                    // Clears only the group flag; unlike GetDefaultTtsMode, this branch leaves
                    // FirstFocus unchanged.
                    SetFirstFocusOnGroup(groupCount, false);
                    break;
                case "SetupPreview":
                case "PreferenceSetupView":
                case "OnNowSetupView":
                case "MVSetupPreview": 
                    resultMode = TtsPlayer.Mode.TTS_MODE_SETUP_FORCE_INTERRUPT; break;
                default: resultMode = GetDefaultTtsMode(groupCount); break;
            }

            return resultMode;
        }
        /// <summary>
        /// Queues speech on the first focus in the group and forces none afterwards. It clears both
        /// the group flag and FirstFocus, so later calls to GetLayerTitle return null until
        /// FirstFocus is set true again.
        /// </summary>
        private TtsPlayer.Mode GetDefaultTtsMode(int groupCount)
        {
            TtsPlayer.Mode resultMode = TtsPlayer.Mode.TTS_MODE_FORCE_NONE;

            resultMode = GetFirstFocusOnGroup(groupCount) ? TtsPlayer.Mode.TTS_MODE_FORCE_QUEUE : TtsPlayer.Mode.TTS_MODE_FORCE_NONE;
            SetFirstFocusOnGroup(groupCount, false);
            FirstFocus = false;
            return resultMode;
        }

        /// <summary>
        /// Reverses BindData. It removes the focus handlers and the size callback, and switches the
        /// view to its dummy resource when the list uses a local recycler.
        /// </summary>
        public override void OnUnBindItemView(string itemViewType, Tizen.TV.FLUX.Component.Component itemView)
        {
            FSLogger.InfoC("UnBindData %s1", itemViewType);
            base.OnUnBindItemView(itemViewType, itemView);
            TileViewWrapper view = itemView as TileViewWrapper;

            if (view != null)
            {
                FSLogger.InfoC("TileViewWrapper ID %s1", view.tvm?.Tile?.ID);
                if (ListInfo != null && ListInfo.UseLocalRecycler)
                {
                    view.UpdateDummyResource(true);
                }
                view.WrapperSizeChanged = null;
            }
            if (itemView != null)
            {
                itemView.FocusGained -= Tile_FocusGained;
                itemView.FocusLost -= Tile_FocusLost;
            }
        }

		/// <summary>
		/// Layers whose type starts with "system" get a fixed divider height of 18; all others use
		/// the style's content height.
		/// </summary>
		public override void GetGroupDividerProperty(int groupIndex, Dictionary<string, object> propertyMap)
        {
			base.GetGroupDividerProperty(groupIndex, propertyMap);
            if((layerView.GetLayerType()?.StartsWith("system") ?? false))
            {
                propertyMap.Add("UnitSizeHeight", 18);
            }
            else
            {
                propertyMap.Add("UnitSizeHeight", layerView.StyleData.ContentHeight);
            }
        }

        /// <summary>
        /// Passed to group titles as a delegate, so they can query the layer's focus when they need
        /// it; it gives false without a layer view.
        /// </summary>
        private bool HasFocus()
        {
            return layerView?.Focused ?? false;
        }

        public override Tizen.TV.FLUX.Component.Component OnCreateGroupTitle(string titleType)
        {
			FSLogger.DebugC("OnCreateGroupTitle = %s1", titleType);
            // A subtitle line is enabled only for the "layerwithsub" and "groupwithsub" title
            // types.
            bool uselayerwithsub = ( layerView?.StyleData?.TitleData?.Type == "layerwithsub" || layerView?.StyleData?.TitleData?.Type == "groupwithsub");
            var titleView = new CustomGroupTitle(HasFocus, uselayerwithsub, layerView?.StyleData?.TitleData?.ShowAttribute);
            return titleView;
        }

        public override void OnDestroyGroupTitle(Tizen.TV.FLUX.Component.Component titleView)
        {
            // The base handler runs first, then a CustomGroupTitle has OnDestroy called and is
            // disposed.
            base.OnDestroyGroupTitle(titleView);
            CustomGroupTitle customGroupTitle = titleView as CustomGroupTitle;
            if(customGroupTitle != null)
            {
                customGroupTitle.OnDestroy();
                customGroupTitle.Dispose();
                customGroupTitle = null;
            }
        }
        public override void OnBindGroupTitle(Tizen.TV.FLUX.Component.Component titleView, int groupIndex)
        {
			string title, subtitle;
			// Text comes from GetGroupTitle, so it follows the same title-type rules used for
			// speech.
			GetGroupTitle(groupIndex, out title, out subtitle);
			FSLogger.DebugC("GetOnBindGroupTitle groupIndex %d1, %s1 ,%s2", groupIndex, title, subtitle);
            CustomGroupTitle groupTitle = titleView as CustomGroupTitle;
            if(groupTitle != null)
            {
                groupTitle.UpdateText(title, subtitle, layerView.StyleData);
            }
        }

        /// <summary>
        /// Yields the layer title only for the "layerwithgroup" type while FirstFocus is true; in
        /// every other case it yields null.
        /// </summary>
        void GetLayerTitle(out string layertitle)
        {
            layertitle = null;

            switch(layerView.StyleData.TitleData.Type)
            {
                case "layerwithgroup":
                {
                    //Layer Title
                    if (FirstFocus)
                    {
                        layertitle = layerView.StyleData.TitleData.Title;
                    }
                    break;
                }
            }
        }

		/// <summary>
		/// Picks the title source by title type. Layer-style types read the layer title, and
		/// "layerwithsub" also reads the layer subtitle. The group types read the group header
		/// item, and replace an empty title or subtitle with a single space. Unknown types leave
		/// both values null.
		/// </summary>
		void GetGroupTitle(int groupIndex, out string title, out string subtitle)
        {
            TileViewModel groupTileView = GetGroupItem(groupIndex);

            title = null;
            subtitle = null;
            switch(layerView.StyleData.TitleData.Type)
            {
                case "layer":
                case "dynamiclist":
                case "dynamicscaledlist":
                {
                    // No Group Title, Get Layer title from Hash table.
                    title = layerView.StyleData.TitleData.Title;
                }
                break;
                case "layerwithsub":
                {
                    // No group Title, get Layer title and subtitle from Hash table
                    title = layerView.StyleData.TitleData.Title;
                    subtitle = layerView.StyleData.SubtitleData.Title;
                }
                break;
                case "groupwithsub":
                {
                    if (string.IsNullOrEmpty(groupTileView?.CurrentElement?.Title))
                    {
                        title = " ";
                    }
                    else
                    {
                        title = groupTileView.CurrentElement.Title;
                    }
                    if (string.IsNullOrEmpty(groupTileView?.CurrentElement?.Subtitle))
                    {
                        subtitle = " ";
                    }
                    else
                    {
                        subtitle = groupTileView.CurrentElement.Subtitle;
                    }
                }
                break;
                case "layerwithgroup":
                case "group":
                {
                    //Group Title
                    if (string.IsNullOrEmpty(groupTileView?.CurrentElement?.Title))
                    {
                        title = " ";
                    }
                    else
                    {
                        title = groupTileView.CurrentElement.Title;
                    }
                }
                break;
            }
        }

        public override void DisposeItem(TileView view)
        {
            view.DisposeItem();
            view = null;
        }

        /// <summary>
        /// The divider after a group is shown only when the next group's header item has a Tile.
        /// The assert guards against the last group, which has no next group.
        /// </summary>
        public bool IsGroupDividerVisible(int groupIndex)
        {
            FSLogger.Assert(groupIndex != GetGroupCount() - 1, "Error group index, it's the last group!");
            return GetGroupItem(groupIndex+1)?.Tile == null ? false : true;
        }

        internal void OnVisibilityChanged(bool isVisible)
        {
            FSLogger.DebugC("background visibility changed to %s1", isVisible ? "T" : "F");
            VisibilityChanged?.Invoke(isVisible);
        }

        internal void OnLayerVisibilityChanged()
        {
            FSLogger.DebugC("OnLayerVisibilityChanged");
            LayerVisibilityChanged?.Invoke();
        }
        /// <summary>
        /// Subscribers are notified before the base class handles the move.
        /// </summary>
        public override void OnItemMoved(int groupIndex, int fromIndex, int toIndex)
        {
            ItemMovedEvent?.Invoke(groupIndex, fromIndex, toIndex);
            base.OnItemMoved(groupIndex, fromIndex, toIndex);
        }
        /// <summary>
        /// Every bound view gets the attribute and the focus handlers, which OnUnBindItemView
        /// removes. Only a TileViewWrapper then gets NList mode, the size callback (when one is
        /// set), the menu callbacks and the data bind. Its dummy resource is turned off unless the
        /// layer uses nulled resources.
        /// </summary>
        protected override void BindData(TileView view, TileViewModel data)
        {
            view.Attribute = tileViewAttribute ?? 
                new TileViewAttribute(VPGUIConfig.DEFAULT_FOCUSED_SCALE, VPGUIConfig.DEFAULT_SELECTED_SCALE, VPGUIConfig.DEFAULT_CONTENT_HEIGHT); 
            view.FocusGained += Tile_FocusGained;
            view.FocusLost += Tile_FocusLost;
            FSLogger.DebugC("BindData %s1", data?.Type);
            TileViewWrapper viewWrapper = view as TileViewWrapper;
            if( viewWrapper != null)
            {
                viewWrapper.NListMode = true;

                if (SizeChanged != null)
                {
                    viewWrapper.WrapperSizeChanged = SizeChanged;
                }
				viewWrapper.ShowMenuByExcute = new Action(ShowMenu);
                viewWrapper.ShowMenuByTouch = new Action<Tile>(ShowMenuByTouch);
                view.BindData(data);
                if(!layerView.UseNulledResource)
                {
                    viewWrapper.UpdateDummyResource(false);
                }
            }
        }

        /// <summary>
        /// Focus moves to the touched tile before the menu is requested, so the menu opens for that
        /// tile.
        /// </summary>
        private void ShowMenuByTouch(Tile tile)
        {
            layerView.SetFocus(false, tile, true);
            ShowMenu();
        }

		private void ShowMenu()
		{
			ShowFocusedItemMenu?.Invoke();
		}

		/// <summary>
		/// Feeds the size returned by ExpectedItemUnitSize for all items.
		/// </summary>
		public void UpdateExpectedSize(int width, int height)
        {
            expectedItemSize.Height = height;
            expectedItemSize.Width = width;
        }

		/// <summary>
		/// Ignores its indexes: every item gets the style's expected width converted from units to
		/// pixels.
		/// </summary>
		public override int GetExpectedWidth(int groupIndex, int itemIndex)
        {
			return DisplayMetrics.Instance.UnitToPixel(layerView.StyleData.ExpectedWidth);
        }

        public override UnitSize ExpectedItemUnitSize(int groupIndex, int itemIndex)
        {
            return expectedItemSize;
        }
    }
}
