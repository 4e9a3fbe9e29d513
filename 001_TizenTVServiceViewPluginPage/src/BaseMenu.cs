/*
 * Builds and drives a pop-up option list attached to a focused tile or list. It turns a list of
 * MenuItemData into ListOption rows and, for device tiles, into MenuItemView overlays kept in step
 * with those rows. The expected order is the constructor, then setting CurrentType and the tile
 * flags, then CreateButtons, then ShowMenu. Later, NeedUpdateMenu either refreshes rows in place
 * or tells the caller to rebuild, and HideMenu plus Dispose end the menu, either from
 * OnFocusTransition or from the owner. Key, click, focus and hover handlers report back through
 * MenuReturned strings, OnItemClicked and each item's Selected callback, and a click can open a
 * second menu depth. While a clicked item is loading, a key block and a one-shot timer hold Up,
 * Down and Return until new data or the timer releases them.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.Tv.App.CoBA.Edenview.ResourceEdenView;
using Timer = Tizen.NUI.Timer;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The virtual size properties feed every row height, padding and list height computed below,
    /// so derived menus resize by overriding them.
    /// </summary>
    internal class BaseMenu
    {
        /// <summary>
        /// When true, initial focus goes to the last row instead of defaultFocusIndex. It also
        /// decides which edge key (Down at the last row or Up at the first) reports "Up" for NOMENU
        /// menus.
        /// </summary>
        public bool bIsLocatedOnTop { get; set; } = false;

        /// <summary>
        /// One-shot flag read by GetShowLoadingFlag at depth 2 of the network tile. When it is set,
        /// the next update reports no loading and clears it. A next-depth click also clears it.
        /// </summary>
        public bool ShowToastPopup { get; set; } = false;

        public Action Destroyed { get; set; }
        public Action OnItemClicked { get; set; }
        /// <summary>
        /// Receives the strings "none", "down", "Up", "Left", "Right" or "NeedUpdateMenu",
        /// depending on which key or action ended or changed the menu.
        /// </summary>
        public Action<string> MenuReturned { get; set; }

        /// <summary>
        /// True between ShowMenu and HideMenu. HideMenu returns early while it is false, so the
        /// Hide callbacks and Destroyed run once per show.
        /// </summary>
        public bool FlagShow { get; private set; }

        /// <summary>
        /// Tile whose ID and current element drive the network-tile loading rules, the next-depth
        /// lookups and the loading-screen event.
        /// </summary>
        public Tile SelectedTile { get; set; } = null;

        /// <summary>
        /// Row height in list units. ShowMenu also uses it to pick the text size: below 7 gets the
        /// smaller point size.
        /// </summary>
        protected virtual int ButtonItemHeight { get => 10; }
        protected virtual ushort TopPadding { get => 2; }
        protected virtual ushort LeftPadding { get => 3; }
        /// <summary>
        /// Set when Back or Down queues a deferred MenuReturned. The queued callback fires only if
        /// the flag is still set, so TrySetFocus and ShowMenu, which reset it, cancel a pending
        /// return.
        /// </summary>
        private bool requestMenuReturn = false;
        /// <summary>
        /// The width of 38 stays fixed; the constructor replaces Height based on the row count.
        /// </summary>
        protected UnitSize normalSize = new UnitSize(38, 28);
        /// <summary>
        /// Source entries. Rows and overlays are indexed to match it, and the update paths replace
        /// it with the newest list.
        /// </summary>
        protected List<MenuItemData> dataList = null;
        /// <summary>
        /// Must be set before CreateButtons, which uses it for the list name and row gap.
        /// OnKeyEvent and OnFocusTransition also branch on it.
        /// </summary>
        public FocusType CurrentType = FocusType.NOMENU;
        protected bool movableMenu = true;
        protected ListOption buttonListOption = null;
        protected int defaultFocusIndex = 0;
        protected object parent = null;
        private FluxAnimation showMenuAni = null;
        /// <summary>
        /// Index of the focused row. It is -1 while hidden, which makes PlayShowTts return without
        /// speaking.
        /// </summary>
        private int focusIndex = -1;
        /// <summary>
        /// When true, the next spoken text carries the position prefix. BEFORE_SNAP_FOCUS sets it
        /// again.
        /// </summary>
        private bool isFirst = true;
        public bool isFirstTile = false;
        public bool isLastTile = false;
        /// <summary>
        /// Must be set before CreateButtons. Device tiles get empty row text and show their content
        /// through MenuItemView overlays instead.
        /// </summary>
        public bool isDeviceTile = false;

        /// <summary>
        /// True while a clicked item is loading. ItemKeyEvent then swallows Up, Down and Return.
        /// </summary>
        private bool keyBlock = false;
        /// <summary>
        /// Set by a next-depth click whose items are still connecting. UpdateDeviceTile then
        /// ignores updates that still report loading, so the temporary CONNECTING look stays on
        /// screen.
        /// </summary>
        private bool skipNeedToUpdateMenu = false;
        /// <summary>
        /// Created lazily by StartKeyBlock and reused afterwards, with its interval reset on each
        /// block.
        /// </summary>
        private Timer loadingTimer = null;
        /// <summary>
        /// Upper bound on the list height in UpdateListSize. With default sizes it equals the
        /// constructor's three-row height (10 * 3 + 6).
        /// </summary>
        protected readonly int maxHeightSize = 36;
        protected readonly int deviceWidthSize = 50;

        /// <summary>
        /// Row data handed to buttonListOption and kept index-aligned with its rows, so its count
        /// is the menu's current row count.
        /// </summary>
        private List<ListOption.ItemData> itemDataList = null;
        /// <summary>
        /// Per-row overlays for device tiles, appended as rows become loaded. Its count can trail
        /// itemDataList while rows are not loaded yet, which is why indexes are checked against its
        /// Count.
        /// </summary>
        protected List<MenuItemView> menuItemList = null;
        /// <summary>
        /// Menu depth: 1 at start, 2 after a next-depth click, and back to 1 on Back.
        /// </summary>
        private int currentDepth = 1;
        /// <summary>
        /// Title of the connected entry seen at depth 2. A different title in a later update clears
        /// it and suppresses loading once.
        /// </summary>
        private string connectedDeviceInfo = null;
        /// <summary>
        /// Remembers that the last depth-2 update had a connecting entry, so the first update
        /// without one ends loading.
        /// </summary>
        private bool hasConnectingBeforeData = false;

        /// <summary>
        /// With a null parent nothing is stored, leaving dataList null and the size at the default
        /// 38 by 28. Otherwise datas must be non-null. The height covers at most three rows plus
        /// padding: with defaults, 5 items give 10 * 3 + (2 + 1) * 2 = 36 and 2 items give 26.
        /// </summary>
        public BaseMenu(List<MenuItemData> datas, object parent, bool movableMenu)
        {
            if (parent != null)
            {
                this.parent = parent;
                this.movableMenu = movableMenu;
                dataList = datas;
                normalSize.Height = ButtonItemHeight * ((dataList.Count > 3) ? 3 : dataList.Count) + (TopPadding + 1) * 2;
            }
        }

        /// <summary>
        /// Builds the list, wires its handlers, attaches it to the parent and fills the rows. Call
        /// it once after the constructor and before ShowMenu, which depends on the buttonListOption
        /// and showMenuAni created here.
        /// </summary>
        public void CreateButtons()
        {
            buttonListOption = new ListOption("P_ListOption_01")
            {
                    Padding = new Extents(LeftPadding, 0, TopPadding, 0),
            };
            buttonListOption.DispatchTouchEvents = false;
            buttonListOption.DispatchGestureEvents = false;
            buttonListOption.Name = $"bListOption{CurrentType.ToString()}";

            buttonListOption.ItemHeight = ButtonItemHeight;

            // HOME_SIGNAGE and RECENTLAYER lists have no gap between rows.
            if (CurrentType == FocusType.HOME_SIGNAGE || CurrentType == FocusType.RECENTLAYER)
            {
                buttonListOption.RowGap = 0;
            }

            // Key handling hooks the inner ListV element rather than the ListOption itself.
            // Dispose unhooks it from the same element.
            var listV = buttonListOption?.GetElement("ListV") as ListV;
            if (listV != null)
            {
                listV.KeyEvent += OnKeyEvent;
            }

            buttonListOption.ItemClickEvent += OnItemClickEvent;
            buttonListOption.ListEvent += OnListEvent;
            buttonListOption.HoverEvent += ButtonListOption_HoverEvent;
            buttonListOption.UnitSize = normalSize;

            FSLogger.InfoC("CurrentType: %d1", (int)CurrentType);
            //Attach
            if (parent is FSNList)
            {
                //normalSize.Width를 할당해도 attaching 없이는 size가 0이 되버려, AttachedViewUnitSizeWidth에 normalSize.Width값으로 넣어준 것임
                FSNList fsnList = parent as FSNList;
                // Dispose detaches using the same FSNList-then-TileView test, so a parent of
                // neither type never holds the list.
                fsnList.EnableMovementMotionForAttachedView = true;
                fsnList.AttachToFocusView(buttonListOption);

                fsnList.AttachedViewUnitSizeWidth = normalSize.Width;
                fsnList.AttachedViewPadding.Start = 1;
                fsnList.AttachedViewPadding.End = 1; //이거 1px 빼주지 않으면 세로 1줄 잘림!!!!!!!

            }
            else if (parent is TileView)
            {
                var bg = parent as TileView;
                if (bg != null)
                {
                    bg.Attach(buttonListOption);
                }
            }
            // One row per data entry, in the same order. Null entries and device tiles get empty
            // text.
            itemDataList = new List<ListOption.ItemData>();
            if (dataList != null)
            {
                FSLogger.InfoC("list count : %d1", dataList.Count);
                for (int i = 0; i < dataList.Count; i++)
                {
                    ListOption.ItemData dataListItem = new ListOption.ItemData()
                    {
                        MainText = isDeviceTile ? string.Empty : dataList[i]?.Title ?? string.Empty,
                    };
                    itemDataList.Add(dataListItem);
                }
            }
            buttonListOption.AddData(itemDataList);
            // The fade animation is built once per list and replayed by ShowMenu. It targets the
            // list's Opacity.
            if (showMenuAni == null)
            {
                showMenuAni = new FluxAnimation(500);
                showMenuAni.Looping = false;
                showMenuAni.EndAction = Animation.EndActions.StopFinal;
                showMenuAni.Clear();
                showMenuAni.AnimateTo(buttonListOption, "Opacity", 1, 0, 200, VPGUIConfig.ALPHAFUNCTION_FLUX_BASIC);
            }
        }

        /// <summary>
        /// Raises the list above its siblings when hovered. Returning false leaves the hover event
        /// unconsumed.
        /// </summary>
        private bool ButtonListOption_HoverEvent(object source, View.HoverEventArgs e)
        {
            FSLogger.InfoC("hover");
            buttonListOption.RaiseToTop();

            return false;
        }

        /// <summary>
        /// Returns true when the caller must rebuild the menu and false when rows were refreshed
        /// here. For ordinary tiles, a same-length list (for example 3 rows and 3 new items)
        /// updates changed titles and enabled states in place. Any other length, or having no rows
        /// yet, returns true. Device tiles always go to UpdateDeviceTile, which grows or shrinks
        /// rows itself.
        /// </summary>
        public bool NeedUpdateMenu(List<MenuItemData> datas)
        {
            FSLogger.InfoC("");
            if (!isDeviceTile)
            {
                if (itemDataList != null && itemDataList.Count == datas.Count)
                {
                    dataList = datas;
                    FSLogger.InfoC("Device - false / Update Item");
                    for (int i = 0; i < itemDataList.Count; i++)
                    {
                        // Only rows whose title actually changed are pushed to the list.
                        if ((datas[i]?.Title ?? string.Empty) != itemDataList[i].MainText)
                        {
                            itemDataList[i].MainText = datas[i]?.Title ?? string.Empty;
                            buttonListOption.UpdateData(i, itemDataList[i]);
                        }
                    }
                    FSLogger.InfoC("Device - false / Disable Item");
                    for (int i = 0; i < dataList.Count; i++)
                    {
                        // Each entry's Show callback runs before its Enable flag is read, and a
                        // null entry counts as enabled.
                        dataList[i]?.Show?.Invoke();
                        if (dataList[i]?.Enable ?? true)
                        {
                            buttonListOption.DisableItem(i, false);
                        }
                        else
                        {
                            buttonListOption.DisableItem(i, true);
                        }
                    }
                    FSLogger.InfoC("buttonListOption.count = %d1", buttonListOption.NumOfItem);
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return UpdateDeviceTile(datas);
            }
        }
        /// <summary>
        /// Decides whether a device update still counts as loading, which drives the key block in
        /// UpdateDeviceTile. For any tile other than the one with this ID, any CONNECTING entry
        /// means loading. For that tile, depth-1 data uses the same test, and depth-2 data, seen
        /// once currentDepth is above 1, runs the one-shot checks below. Every other case gives
        /// false.
        /// </summary>
        private bool GetShowLoadingFlag(List<MenuItemData> datas)
        {
            if (SelectedTile?.ID != "s/setting.layer.network")
            {
                for (int i = 0; i< datas.Count; i++)
                {
                    if (datas[i].State == MenuItemData.MenuItemState.CONNECTING)
                    {
                        return true;
                    }
                }
                return false;
            }
            else
            {
                if ((datas?.Count ?? 0) > 0 && datas[0].MenuDepth == 1)
                {
                    for (int i = 0; i < datas.Count; i++)
                    {
                        if (datas[i].State == MenuItemData.MenuItemState.CONNECTING)
                        {
                            return true;
                        }
                    }
                    return false;
                }
                else if ((datas?.Count ?? 0) > 0 && currentDepth > 1)
                {
                    for (int i = 0; i < datas.Count; i++)
                    {
                        if (datas[i].State == MenuItemData.MenuItemState.CONNECTING)
                        {
                            hasConnectingBeforeData = true;
                            return true;
                        }
                    }
                    if (hasConnectingBeforeData)
                    {
                        FSLogger.InfoC("hasConnectingBeforeData");
                        hasConnectingBeforeData = false;
                        return false;
                    }
                    if (ShowToastPopup)
                    {
                        FSLogger.InfoC("ShowToastPopup");
                        ShowToastPopup = false;
                        return false;
                    }
                    // Tracks the connected title across calls. The first update with A connected
                    // stores A; a later one with B connected sees A != B, clears the stored title
                    // and returns false. Several connected entries with different titles in one
                    // update also return false.
                    for (int i = 0; i < datas.Count; i++)
                    {
                        if (datas[i].State == MenuItemData.MenuItemState.CONNECTED)
                        {
                            if (connectedDeviceInfo != null && connectedDeviceInfo != datas[i].Title)
                            {
                                FSLogger.InfoC("connectedDeviceInfo[%s1] != [%s2]", connectedDeviceInfo, datas[i].Title);
                                connectedDeviceInfo = null;
                                return false;
                            }
                            connectedDeviceInfo = datas[i].Title;
                        }
                    }
                    // Otherwise loading continues unless every entry is DISCONNECTED. With no
                    // title stored earlier, states {CONNECTED, DISCONNECTED} return true and
                    // {DISCONNECTED, DISCONNECTED} return false.
                    bool allDisconnected = true;
                    for (int i = 0; i < datas.Count; i++)
                    {
                        if (datas[i].State != MenuItemData.MenuItemState.DISCONNECTED)
                        {
                            allDisconnected = false;
                            break;
                        }
                    }
                    if (allDisconnected)
                    {
                        FSLogger.InfoC("Disconnected");
                        return false;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }

        }

        /// <summary>
        /// Refreshes a device menu in place and returns false once rows exist. With no rows yet,
        /// before CreateButtons or after Dispose, it returns true so the caller rebuilds.
        /// </summary>
        private bool UpdateDeviceTile(List<MenuItemData> datas)
        {
            if (itemDataList != null)
            {
                bool flagShowLoading = GetShowLoadingFlag(datas);
                // After a next-depth click on loading items, updates that still show loading are
                // skipped entirely. The first update without loading clears the skip and is
                // applied.
                if (skipNeedToUpdateMenu && flagShowLoading)
                {
                    return false;
                }
                skipNeedToUpdateMenu = false;
                dataList = datas;

                UpdateMenuList(datas);
                UpdateListSize(datas.Count);

                // The block is never turned on here, only kept or released. It stays only if it
                // was already set and loading continues; otherwise focus is restored and the timer
                // stopped.
                if (keyBlock && !flagShowLoading)
                {
                    ClearKeyBlock();
                }
                if (keyBlock && flagShowLoading)
                {
                    keyBlock = flagShowLoading;
                }
                else
                {
                    keyBlock = false;
                }

                if (!keyBlock)
                {
                    loadingTimer?.Stop();
                }

                FSLogger.ErrorC("dataList count : %d1, focusIndex : %d2", dataList?.Count ?? 0, focusIndex);
                // Re-announces the focused row, because its title may have changed.
                PlayShowTts();
                // menuItemList must exist here. Overlays are enabled or disabled only for rows
                // that already have one.
                for (int i = 0; i < dataList.Count; i++)
                {
                    dataList[i]?.Show?.Invoke();
                    if (dataList[i]?.Enable ?? true)
                    {
                        buttonListOption.DisableItem(i, false);
                        if (i < menuItemList.Count)
                        {
                            menuItemList[i]?.Enable();
                        }
                    }
                    else
                    {
                        buttonListOption.DisableItem(i,true);
                        if (i < menuItemList.Count)
                        {
                            menuItemList[i]?.Disable();
                        }
                    }
                }
                FSLogger.InfoC("buttonListOption.count = %d1", buttonListOption.NumOfItem);
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Reports whether an overlay must be rebound: true when the image URL, text or state
        /// differ from target, with null strings treated as empty. A null target can still differ
        /// by image or text, but a state difference alone returns true only for a non-null target.
        /// For example, text "A" against title "B" returns true before state is checked.
        /// </summary>
        public bool IsDataChanged(MenuItemView current, MenuItemData target)
        {
            if (current == null)
            {
                FSLogger.DebugC("MenuItemView is null!");
                return false;
            }

            var imageBox = current.GetComponent(MenuItemView.MenuItemComponent.DeviceImage) as ImageBox;
            if (imageBox != null)
            {
                if ((target?.TitleImage ?? string.Empty) != imageBox.ResourceUrl)
                {
                    return true;
                }
            }

            var textBox = current.GetComponent(MenuItemView.MenuItemComponent.DeviceText) as TextBox;
            if (textBox != null)
            {
                if ((target?.Title ?? string.Empty) != textBox.Text)
                {
                    return true;
                }
            }

            if (target?.State != current.GetState())
            {
                if (target is not null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Brings the rows and overlays to datas.Count. When growing or equal, existing rows are
        /// rebound where IsDataChanged says so, missing overlays are created for loaded rows, and
        /// then the extra entries are appended. For example, 2 rows and 4 items rebind 0 and 1 and
        /// add 2 and 3. When shrinking, the first datas.Count rows are rebound and the rest are
        /// removed.
        /// </summary>
        public void UpdateMenuList(List<MenuItemData> datas)
        {
            FSLogger.InfoC($"datas : {datas.Count}, itemdatalist : {itemDataList.Count}, menu : {menuItemList.Count}");
            if (!(datas.Count < itemDataList.Count))
            {
                FSLogger.InfoC("Device - true / Update Item / Add");
                for (int i = 0; i < itemDataList.Count; i++)
                {
                    if (i < menuItemList.Count)
                    {
                        // datas[i] is in range because datas.Count is at least itemDataList.Count
                        // in this branch.
                        if (IsDataChanged(menuItemList[i], datas[i]))
                        {
                            FSLogger.InfoC("Update Item : %d1", i);
                            menuItemList[i].BindData(datas[i]);
                        }
                    }
                    else
                    {
                        // Only rows the ListV has loaded yield an item view. Unloaded rows get no
                        // overlay until a later pass such as OnFocusChangeForDeviceTile.
                        var item = (buttonListOption?.GetElement("ListV") as ListV)?.GetLoadedItemView(0, i) as TextTileBase;
                        if (item != null)
                        {
                            FSLogger.InfoC("Create menuitemlist");
                            MenuItemView newv = new MenuItemView();
                            newv.Create(item, i);
                            newv.BindData(datas[i]);
                            menuItemList.Add(newv);
                            newv.UpdateView();
                        }
                    }
                }

                FSLogger.InfoC("Device - true / Add Item / Add");
                for (int i = itemDataList.Count; i < datas.Count; i++)
                {
                    ListOption.ItemData dataListItem = new ListOption.ItemData()
                    {
                        MainText = isDeviceTile ? string.Empty : datas[i]?.Title ?? string.Empty,
                    };
                    // itemDataList and the list rows grow together to keep indexes matched. The
                    // overlay is added only when the new row is already loaded.
                    itemDataList.Add(dataListItem);
                    buttonListOption.AddData(dataListItem);
                    var item = (buttonListOption?.GetElement("ListV") as ListV)?.GetLoadedItemView(0, i) as TextTileBase;
                    if (item != null)
                    {
                        MenuItemView newv = new MenuItemView();
                        newv.Create(item, i);
                        newv.BindData(datas[i]);
                        menuItemList.Add(newv);
                        newv.UpdateView();
                    }
                }
            }
            else
            {
                FSLogger.InfoC("Device - true / Update Item / Remove");
                for (int i = 0; i < datas.Count; i++)
                {
                    if (i < menuItemList.Count)
                    {
                        if (IsDataChanged(menuItemList[i], datas[i]))
                        {
                            menuItemList[i].BindData(datas[i]);
                        }
                    }
                }
                FSLogger.InfoC("Device - true / Remove Item / Remove");
                // Removal runs from the end down so the remaining indexes stay valid; for example,
                // 5 rows and 3 items remove index 4, then index 3.
                for (int i = itemDataList.Count - 1; i >= datas.Count; i--)
                {
                    itemDataList.RemoveAt(i);
                    buttonListOption.RemoveData(i, 1);
                    if (i < menuItemList.Count)
                    {
                        menuItemList.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Height is rows times ButtonItemHeight plus padding, capped at maxHeightSize. With
        /// defaults, 2 rows give 26, 4 rows give 46 and are capped to 36, and 0 rows give 6.
        /// </summary>
        public void UpdateListSize(int dataCount)
        {
            int newHeightSize = ButtonItemHeight * dataCount + (TopPadding + 1) * 2;
            newHeightSize = (newHeightSize > maxHeightSize) ? maxHeightSize : newHeightSize;
            buttonListOption.UnitSizeHeight = newHeightSize;
            buttonListOption.UpdateLayout();
        }

        /// <summary>
        /// Releases the animation, row data, timer, overlays and list. Each block checks its field
        /// for null, so a second call passes over them; dataList is left as it is.
        /// </summary>
        public void Dispose()
        {
            FSLogger.InfoC("");

            if (showMenuAni != null)
            {
                showMenuAni.Stop();
                showMenuAni.Clear();
                showMenuAni.Dispose();
                showMenuAni = null;
            }
            if (itemDataList != null)
            {
                itemDataList.Clear();
                itemDataList = null;
            }
            EraseUtil.DisposeAndEraseTimer(ref loadingTimer);

            if (menuItemList != null)
            {
                foreach (MenuItemView itemView in menuItemList)
                {
                    itemView.Dispose();
                }
                menuItemList.Clear();
                menuItemList = null;
            }
            // The list is detached from the same parent type it was attached to, before its
            // handlers are removed and it is disposed.
            if (buttonListOption != null)
            {
                //detach
                FSNList fsnList = parent as FSNList;
                if (fsnList != null)
                {
                    fsnList.DetachFromFocusView(buttonListOption);
                }
                else
                {
                    var bg = parent as TileView;
                    if (bg != null)
                    {
                        bg.Detach(buttonListOption);
                    }
                }

                buttonListOption.ItemClickEvent -= OnItemClickEvent;
                buttonListOption.ListEvent -= OnListEvent;
                buttonListOption.HoverEvent -= ButtonListOption_HoverEvent;

                var listV = buttonListOption.GetElement("ListV") as ListV;
                if (listV != null)
                {
                    listV.KeyEvent -= OnKeyEvent;
                }
                buttonListOption.Dispose();
                buttonListOption = null;
            }
        }


        /// <summary>
        /// Puts focus on the initial row (the last row when bIsLocatedOnTop, otherwise
        /// defaultFocusIndex) while the list is hidden during the move. With no rows it reports
        /// "none" instead. Clearing requestMenuReturn here cancels a return queued by Back or Down.
        /// </summary>
        public void TrySetFocus()
        {
            if (buttonListOption?.NumOfItem > 0)
            {
                buttonListOption?.Hide();
                requestMenuReturn = false;
                buttonListOption?.SetFocusTo(bIsLocatedOnTop ? dataList.Count - 1 : defaultFocusIndex);
                buttonListOption?.Show();
            }
            else
            {
                MenuReturned?.Invoke("none");
            }
        }

        /// <summary>
        /// Shows the menu and needs CreateButtons to have run first. It sets the focus row and
        /// refreshes enabled states. It then either fades the list in from half opacity with the
        /// shared animation or shows it fully opaque. Afterwards, device tiles get an overlay for
        /// each loaded row, while other tiles size and style each row's text.
        /// </summary>
        public void ShowMenu(bool withAni = true)
        {
            FSLogger.InfoC("%s1.ShowMenu", GetType()?.Name);

            focusIndex = bIsLocatedOnTop ? dataList.Count - 1 : defaultFocusIndex;

            FlagShow = true;
            {
                requestMenuReturn = false;
                for (int i = 0; i < dataList.Count; i++)
                {
                    dataList[i]?.Show?.Invoke();
                    if (dataList[i]?.Enable ?? true)
                    {
                        buttonListOption.DisableItem(i, false);
                    }
                    else
                    {
                        buttonListOption.DisableItem(i,true);
                    }
                }

                if (withAni)
                {
                    buttonListOption.Opacity = 0.5f;
                    buttonListOption.Show();
                    // Stopping before Play restarts the fade if it is still running from an
                    // earlier show.
                    showMenuAni.Stop();
                    showMenuAni.Play();
                }
                else
                {
                    buttonListOption.Opacity = 1.0f;
                    buttonListOption.Show();
                }
            }
            FSLogger.InfoC("listCount : %d1", dataList.Count);
            for (int i = 0; i < dataList.Count; i++)
            {
                TextTileBase item = (buttonListOption?.GetElement("ListV") as ListV)?.GetLoadedItemView(0, i) as TextTileBase;
                if (item != null)
                {
                    if (isDeviceTile)
                    {
                        MenuItemView newv = new MenuItemView();
                        newv.Create(item, i);
                        newv.BindData(dataList[i]);
                        menuItemList.Add(newv);
                        newv.UpdateView();
                    }
                    else
                    {
                        TextBox textBox = item?.GetElement("MainText") as TextBox;
                        if (textBox != null)
                        {
                            // Row width leaves out the side padding and 2 more units: with
                            // defaults, 38 - 3 * 2 - 2 = 30.
                            item.UnitSizeWidth = normalSize.Width - LeftPadding * 2 - 2;
                            // Short rows (ButtonItemHeight below 7) get the smaller T20 text; the
                            // default height of 10 gets T24.
                            if (ButtonItemHeight < 7)
                            {
                                textBox.PointSize = Constant.T20;
                                textBox.TextWeight = "QuavilorOneUI_400";
                            }
                            else
                            {
                                textBox.PointSize = Constant.T24;
                                textBox.TextWeight = "QuavilorOneUI_600";
                            }
                        }
                    }
                }
            }
            buttonListOption?.RaiseToTop();
        }

        /// <summary>
        /// Runs once per show: calls each entry's Hide callback, hides the list, raises Destroyed
        /// and resets focus. The animate argument is only logged.
        /// </summary>
        public void HideMenu(bool animate)
        {
            FSLogger.InfoC("%s1.HideMenu animate=%s2, FlagShow = %s3", GetType()?.Name, animate ? "T" : "F", FlagShow ? "T" : "F");
            if (!FlagShow)
            {
                return;
            }

            foreach (MenuItemData i in dataList)
            {
                if (i == null)
                {
                    continue;
                }
                i.Hide?.Invoke();
            }
            buttonListOption?.Hide();
            Destroyed?.Invoke();

            focusIndex = -1;
            FlagShow = false;
        }

        /// <summary>
        /// Asks the owner through MenuReturned to rebuild the menu; used when entering or leaving
        /// depth 2.
        /// </summary>
        private void RequestChangeMenu()
        {
            FSLogger.InfoC("RequestChangeMenu");
            MenuReturned?.Invoke("NeedUpdateMenu");
        }

        /// <summary>
        /// True when the selected tile's current element has menu data at currentDepth; null
        /// entries count as depth 1. It is called right after currentDepth becomes 2, so it looks
        /// for depth-2 items.
        /// </summary>
        private bool HasNextDepthItems()
        {

            var currentData = SelectedTile?.CurrentElement?.MenuData;
            if (currentData == null || currentData.Count <= 0)
            {
                return false;
            }
            var nextDepthData = currentData.FindAll(x => (x?.MenuDepth ?? 1) == currentDepth);
            if ((nextDepthData?.Count ?? 0) > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Like HasNextDepthItems but counts only entries at currentDepth in the CONNECTING state;
        /// null entries never match.
        /// </summary>
        private bool HasNextDepthLoadingItems()
        {

            var currentData = SelectedTile?.CurrentElement?.MenuData;
            if (currentData == null || currentData.Count <= 0)
            {
                return false;
            }
            var nextDepthData = currentData.FindAll(x => (x?.MenuDepth ?? 1) == currentDepth && x?.State == MenuItemData.MenuItemState.CONNECTING);
            if ((nextDepthData?.Count ?? 0) > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handles a row click. Out-of-range indexes do nothing, and any exception inside is caught
        /// and only logged. The preparing-toast check can swallow the click. Otherwise, next-depth
        /// items switch to depth 2 and then show loading, change the menu or just select. Other
        /// items may show the loading screen or start the key block before the callbacks run.
        /// </summary>
        private void OnItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            try
            {
                FSLogger.ErrorC("itemIndex = %d1, listCount = %d2", (int)e.ItemIndex, dataList.Count);
                if (dataList.Count > (int)e.ItemIndex)
                {
                    skipNeedToUpdateMenu = false;
                    if (ShowPreparingToastPopup())
                        return;

                    if (dataList[(int)e.ItemIndex]?.LaunchNextDepth ?? false)
                    {
                        // Entering depth 2 resets the per-depth state used by GetShowLoadingFlag.
                        currentDepth = 2;
                        ShowToastPopup = false;
                        connectedDeviceInfo = null;
                        hasConnectingBeforeData = false;
                        if (HasNextDepthLoadingItems())
                        {
                            skipNeedToUpdateMenu = true;
                            // The entry is set to CONNECTING with a loading time of 30 only for
                            // the bind, the check below and StartKeyBlock, which reads
                            // SelectLoadingTime for the timer interval (30 * 1000 = 30000 ms).
                            // Both values are restored afterwards, so the data keeps its own
                            // values while the overlay shows CONNECTING until a later rebind.
                            var tempState = dataList[(int)e.ItemIndex].State;
                            var tempSelectLoadingTime = dataList[(int)e.ItemIndex].SelectLoadingTime;
                            dataList[(int)e.ItemIndex].State = MenuItemData.MenuItemState.CONNECTING;
                            dataList[(int)e.ItemIndex].SelectLoadingTime = 30;
                            if (menuItemList.Count > (int)e.ItemIndex)
                            {
                                menuItemList[(int)e.ItemIndex].BindData(dataList[(int)e.ItemIndex]);
                            }
                            // Loading 화면을 보여주기 위한 keyblock처리
                            if (dataList[(int)e.ItemIndex]?.SelectLoadingTime > 0 && (dataList[(int)e.ItemIndex]?.Enable ?? false) && !VPGUIConfig.MAINTENANCE_MODE)
                            {
                                StartKeyBlock(e.ItemView, e.GroupIndex, e.ItemIndex);
                            }
                            dataList[(int)e.ItemIndex].State = tempState;
                            dataList[(int)e.ItemIndex].SelectLoadingTime = tempSelectLoadingTime;

                            OnItemClicked?.Invoke();
                            dataList[(int)e.ItemIndex].Selected?.Invoke();
                        }
                        else if (HasNextDepthItems())
                        {
                            OnItemClicked?.Invoke();
                            dataList[(int)e.ItemIndex]?.Selected?.Invoke();
                            // The menu change is requested only after the item's Selected callback
                            // has run.
                            RequestChangeMenu();
                        }
                        else
                        {
                            if (dataList[(int)e.ItemIndex]?.SelectLoadingTime > 0 && (dataList[(int)e.ItemIndex]?.Enable ?? false) && !VPGUIConfig.MAINTENANCE_MODE)
                            {
                                StartKeyBlock(e.ItemView, e.GroupIndex, e.ItemIndex);
                            }
                            OnItemClicked?.Invoke();
                            dataList[(int)e.ItemIndex]?.Selected?.Invoke();
                        }
                    }
                    else
                    {
                        // Items flagged IsShowLoading request the loading screen instead of a key
                        // block. On device tiles this happens only when that row's overlay reports
                        // the NONE state.
                        if ((dataList[(int)e.ItemIndex]?.IsShowLoading ?? false) && (dataList[(int)e.ItemIndex]?.Enable ?? false) && !VPGUIConfig.MAINTENANCE_MODE)
                        {
                            if (isDeviceTile)
                            {
                                var focusedMenuItem = menuItemList[(int)e.ItemIndex];
                                // 연결된 상태면 로딩화면이 안나오도록 함
                                if (focusedMenuItem?.GetState() == MenuItemData.MenuItemState.NONE)
                                {
                                    // Launch Loading View!
                                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SHOW_LOADING_SCREEN, new ViewEventArgs(SelectedTile, 20));
                                }
                            }
                            else
                            {
                                // Launch Loading View!
                                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SHOW_LOADING_SCREEN, new ViewEventArgs(SelectedTile, 20));
                            }
                        }
                        else if (dataList[(int)e.ItemIndex]?.SelectLoadingTime > 0 && (dataList[(int)e.ItemIndex]?.Enable ?? false) && !VPGUIConfig.MAINTENANCE_MODE)
                        {
                            StartKeyBlock(e.ItemView, e.GroupIndex, e.ItemIndex);
                        }

                        OnItemClicked?.Invoke();
                        dataList[(int)e.ItemIndex]?.Selected?.Invoke();

                        // LauncherMenu instances also report "none" after the selection.
                        if (this is LauncherMenu)
                        {
                            MenuReturned?.Invoke("none");
                        }
                    }
                }
            }
            catch
            {
                FSLogger.ErrorC("Error OnItemClickEvent");
            }
        }
        /// <summary>
        /// Blocks Up, Down and Return on the clicked item for SelectLoadingTime seconds; for
        /// example, 5 gives a 5000 ms interval. Nothing happens when itemview is null. The item and
        /// its overlay text lose focus until ClearKeyBlock gives it back, either on the timer tick
        /// or on a data update that ends loading.
        /// </summary>
        private void StartKeyBlock(Component itemview, int groupIndex, int itemIndex)
        {
            FSLogger.InfoC("");
            if (itemview != null)
            {
                keyBlock = true;
                if (loadingTimer == null)
                {
                    loadingTimer = new Timer((uint)(dataList[itemIndex].SelectLoadingTime * 1000));
                    // Returning false from Tick stops the timer after one firing.
                    loadingTimer.Tick += (source, args) =>
                    {
                        ClearKeyBlock();
                        return false;
                    };
                }
                loadingTimer.Interval = (uint)(dataList[itemIndex].SelectLoadingTime * 1000);
                itemview.KeyEvent += ItemKeyEvent;
                itemview.KillFocus();
                if (groupIndex >= 0 && itemIndex >= 0 && menuItemList != null && menuItemList.Count > itemIndex)
                {
                    menuItemList[itemIndex]?.GetComponent(MenuItemView.MenuItemComponent.DeviceText)?.KillFocus();
                }
                loadingTimer.Start();
            }
        }

        /// <summary>
        /// Releases the block and gives focus back to the row ListV reports as focused, and to that
        /// row's overlay text. The timer and the item key handler stay in place; with keyBlock
        /// false, that handler lets keys through.
        /// </summary>
        private void ClearKeyBlock()
        {
            FSLogger.InfoC("");
            keyBlock = false;
            var listV = buttonListOption?.GetElement("ListV") as ListV;
            if (listV != null)
            {
                listV.GetFocusedItemIndex(out int focusedGroupIndex, out int focusedItemIndex);
                if (focusedGroupIndex >= 0 && focusedItemIndex >= 0 && listV.GetLoadedItemView(focusedGroupIndex, focusedItemIndex) is Component loadedItemView)
                {
                    loadedItemView.SetFocus();
                    if (focusedGroupIndex >= 0 && focusedItemIndex >= 0 && menuItemList.Count > focusedItemIndex)
                    {
                        menuItemList[focusedItemIndex]?.GetComponent(MenuItemView.MenuItemComponent.DeviceText)?.SetFocus();
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the click must be swallowed. This happens only for a SystemMenu whose
        /// quick settings are not ready and whose tile's right-zone parent has this ID, and a toast
        /// is then requested. If sending the toast throws, the click goes on normally.
        /// </summary>
        private bool ShowPreparingToastPopup()
        {
            if (this is SystemMenu && !VPGUIConfig.QUICKSETTING_READY
                && NewPageModel.GetInstance().GetParent(SelectedTile, (int)TileGroupIndex.RIGHTZONE)?.ID == "s/setting")
            {
                try
                {
                    FSLogger.ErrorC("QUICKSETTING_READY[%s1]", VPGUIConfig.QUICKSETTING_READY ? "Ready" : "NotReady");
                    // Toast Popup
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SHOW_TOAST_POPUP, new ViewEventArgs("ShowToastPopup", "TV_SID_HOME_CCDEC_PREPARING_TRY_AGAIN_LATER"));
                    return true;
                }
                catch
                {
                    FSLogger.ErrorC("Error OnItemClick");
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Attached by StartKeyBlock to the clicked item. It consumes Up, Down and Return key-downs
        /// while keyBlock is set, and lets every other key, and all key-ups, through.
        /// </summary>
        private bool ItemKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.InfoC("On %s1 key pressed, key name is %s2", source.GetType().Name, e.Key.KeyPressedName);
                switch (e.Key.KeyPressedName)
                {
                    case "Down":
                    case "Up":
                    case "Return":
                        return keyBlock;
                }
            }
            return false;
        }

        /// <summary>
        /// e.param holds the focus move as from-group, from-item, to-group, to-item.
        /// </summary>
        private void OnListEvent(object sender, ListBase.ListEventArgs e)
        {
            Component view = (e.data as object[])[1] as Component;
            (int fromGroup, int fromItem, int toGroup, int toItem) = (e.param[0], e.param[1], e.param[2], e.param[3]);
            FSLogger.DebugC("%s1, Focus from : (%d1, %d2)", FSLogger.GetEnumName(e.EventType), fromGroup, fromItem);
            FSLogger.DebugC("%s1, Focus to : (%d1, %d2)", FSLogger.GetEnumName(e.EventType), toGroup, toItem);

            switch (e.EventType)
            {
                case ListBase.ListEventType.FOCUS_CHANGED:
                    // focusIndex follows the list's focus, so key edge checks and speech use the
                    // row just focused.
                    focusIndex = toItem;

                    if (focusIndex >= 0 && dataList.Count > focusIndex)
                    {
                        PlayShowTts();
                    }

                    if (isDeviceTile)
                    {
                        OnFocusChangeForDeviceTile(fromGroup, fromItem, toGroup, toItem);
                    }
                    break;

                case ListBase.ListEventType.BEFORE_SNAP_FOCUS:
                    // A snap focus resets isFirst so the next announcement repeats the position
                    // prefix.
                    isFirst = true;
                    break;
            }
        }

        /// <summary>
        /// Keeps each loaded row showing its own overlay after focus moves. For each loaded row, an
        /// overlay whose TileLayout child carries another index is detached and recreated on this
        /// row, and a row without a TileLayout child has its overlay created. Every overlay is then
        /// rebound and redrawn, and rows beyond menuItemList get new overlays. Finally the old
        /// row's text loses its highlight and the new row's gains it.
        /// </summary>
        private void OnFocusChangeForDeviceTile(int fromGroup, int fromItem, int toGroup, int toItem)
        {
            if (menuItemList == null)
            {
                return;
            }
            for (int i = 0; i < (dataList?.Count ?? 0); i++)
            {
                TextTileBase item = (buttonListOption?.GetElement("ListV") as ListV)?.GetLoadedItemView(0, i) as TextTileBase;
                if (item != null)
                {
                    if (i < menuItemList.Count)
                    {
                        MenuLayout parent = item.FindChildByName("TileLayout") as MenuLayout;
                        //Only when the parent's index is different.
                        if (parent != null)
                        {
                            if (i != parent.index)
                            {
                                FSLogger.DebugC($"current index : {i}, parent index : {parent.index}");
                                parent.Unparent();
                                menuItemList[i].Create(item, i);
                            }
                        }
                        else
                        {
                            menuItemList[i].Create(item, i);
                        }

                        menuItemList[i].BindData(dataList[i]);
                        menuItemList[i].UpdateView();
                    }
                    else
                    {
                        MenuItemView newv = new MenuItemView();
                        newv.Create(item, i);
                        newv.BindData(dataList[i]);
                        menuItemList.Add(newv);
                        newv.UpdateView();
                    }
                }
            }
            if (menuItemList.Count > fromItem)
            {
                // focusIndex equals toItem here, set just before in OnListEvent. A negative
                // fromGroup or fromItem skips the KillFocus.
                if (fromGroup >= 0 && fromItem >= 0 && itemDataList.Count > focusIndex)
                {
                    menuItemList[fromItem].GetComponent(MenuItemView.MenuItemComponent.DeviceText)?.KillFocus(); // Normal
                }
            }
            if (menuItemList.Count > toItem)
            {
                if (toGroup >= 0 && toItem >= 0 && itemDataList.Count > focusIndex)
                {
                    menuItemList[toItem].GetComponent(MenuItemView.MenuItemComponent.DeviceText)?.SetFocus(); // HighLight
                }
            }
        }

        /// <summary>
        /// Key handler on the inner ListV. Returning true consumes the key; false lets the list
        /// move focus. Any exception is logged and the key passes through.
        /// </summary>
        private bool OnKeyEvent(object source, View.KeyEventArgs keyEventArgs)
        {
            try
            {
                if (keyEventArgs.Key.State == Key.StateType.Down)
                {
                    FSLogger.DebugC("On %s1 key pressed, key name is %s2", source.GetType().Name, keyEventArgs.Key.KeyPressedName);
                    switch (keyEventArgs.Key.KeyPressedName)
                    {
                        // For HOME_SIGNAGE and RECENTLAYER, Back at depth 2 returns to depth 1,
                        // drops any key block and asks for the depth-1 menu. At depth 1 it hides
                        // the list at once and queues the return ("down" if movable, otherwise
                        // "none"). Other types report "none" immediately.
                        case "XF86Back":
                            if (CurrentType == FocusType.HOME_SIGNAGE || CurrentType == FocusType.RECENTLAYER)
                            {
                                if (currentDepth > 1)
                                {
                                    currentDepth = 1;
                                    // Focus is restored before the depth-1 menu replaces the rows.
                                    if (keyBlock)
                                    {
                                        ClearKeyBlock();
                                    }
                                    keyBlock = false;
                                    loadingTimer?.Stop();
                                    RequestChangeMenu();
                                    buttonListOption?.SetFocusTo(defaultFocusIndex);
                                    return true;
                                }

                                //Hide Dialog
                                buttonListOption.Opacity = 0.0f;
                                buttonListOption.Hide();
                                requestMenuReturn = true;
                                FSEventManager.Send(o =>
                                    {
                                        if (requestMenuReturn)
                                        {
                                            MenuReturned?.Invoke(movableMenu ? "down" : "none");
                                        }
                                    }
                                );
                                return true;
                            }
                            MenuReturned?.Invoke("none");
                            return true;
                        case "Left":
                        case "Right":
                            if (!movableMenu)
                            {
                                return true;
                            }

                            MenuReturned?.Invoke(keyEventArgs.Key.KeyPressedName);
                            return true;

                        // Down moves normally except from the last row, where it is always
                        // consumed. There, signage and recent-layer menus queue a return, hiding
                        // first only when not movable, and an on-top NOMENU menu reports "Up".
                        case "Down":
                            if (focusIndex != buttonListOption.NumOfItem - 1)
                            {
                                break;
                            }
                            if (CurrentType == FocusType.HOME_SIGNAGE || CurrentType == FocusType.RECENTLAYER)
                            {
                                if (!movableMenu)
                                {
                                    buttonListOption.Opacity = 0.0f;
                                    buttonListOption.Hide(); // 위로 이동할 수 없고, 애니메이션 적용하지 않는 경우
                                }

                                requestMenuReturn = true;
                                FSEventManager.Send(o =>
                                    {
                                        if (requestMenuReturn)
                                        {
                                            MenuReturned?.Invoke(movableMenu ? "down" : "none");
                                        }
                                    }
                                ); // 위로 이동할 수 있으면, Application 이 애니메이션한 다음에 돌려줘야.
                            }
                            else if (CurrentType == FocusType.NOMENU && bIsLocatedOnTop)
                            {
                                MenuReturned?.Invoke("Up");
                            }
                            return true;
                        // Up from the first row is always consumed, and reports "Up" only for a
                        // NOMENU menu that is not on top. From other rows the list moves focus.
                        case "Up":
                            if (focusIndex == 0)
                            {
                                if (CurrentType == FocusType.NOMENU)
                                {
                                    if (!bIsLocatedOnTop)
                                    {
                                        MenuReturned?.Invoke("Up");
                                    }
                                }
                                return true;
                            }
                            break;
                        // Return key-downs are consumed at this level.
                        case "Return":
                            return true;
                        default:
                            break;
                    }
                }
            }
            catch
            {
                FSLogger.ErrorC("Error OnKeyEvent");
            }
            return false;
        }

        /// <summary>
        /// Hides and disposes the menu once focus moves to a type other than CurrentType, for the
        /// three types checked; other CurrentType values never close here. HideMenu runs first
        /// because it uses the list before Dispose releases it.
        /// </summary>
        public virtual void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            FSLogger.DebugC("oldFocus %s1, newFocus %s2", FSLogger.GetEnumName(oldFocus.Type), FSLogger.GetEnumName(newFocus.Type));
            if (CurrentType == FocusType.NOMENU && newFocus.Type != FocusType.NOMENU ||
                CurrentType == FocusType.HOME_SIGNAGE && newFocus.Type != FocusType.HOME_SIGNAGE ||
                (CurrentType == FocusType.RECENTLAYER && newFocus.Type != FocusType.RECENTLAYER))
            {
                HideMenu(animate);
                Dispose();
            }
        }

        /// <summary>
        /// Returns 1 or 2, the only values currentDepth is ever given.
        /// </summary>
        public int CurrentDepth()
        {
            return currentDepth;
        }

        /// <summary>
        /// Speaks the focused row when TTS is enabled. The first announcement after a show or snap
        /// is the position text, then the count phrase, then the title. The count phrase is
        /// formatted with the count when there is more than one row and is a single-row phrase
        /// otherwise; three rows give the position text, the phrase filled with "3", and the title.
        /// Later calls speak only the title.
        /// </summary>
        private void PlayShowTts()
        {
            if (!TtsPlayer.FlagEnable())
            {
                return;
            }

            // An out-of-range focusIndex, such as -1 after HideMenu, is only logged.
            if (focusIndex < 0 || dataList.Count <= focusIndex)
            {
                FSLogger.ErrorC("dataCount=%d1, focusIndex=%d2 is wrong!", dataList.Count, focusIndex);
                return;
            }
            string text = null;
            if (isFirst)
            {
                isFirst = false;
                // PositionNumber
                text = ResourceEdenView.Text(ResourceEdenView.TextType.digitPosition) + " ";
                if (dataList.Count > 1)
                {
                    text += String.Format(ResourceEdenView.Text(ResourceEdenView.TextType.otherDigitPositionof), dataList.Count.ToString());
                }
                else
                {
                    text += ResourceEdenView.Text(ResourceEdenView.TextType.digit);
                }
                text = text + " " + dataList[focusIndex]?.Title;
            }
            else
            {
                text = dataList[focusIndex]?.Title ?? string.Empty;
            }
            TtsPlayer.Play(text, TtsPlayer.ContentPosition.URGENT);
        }
    }

}
