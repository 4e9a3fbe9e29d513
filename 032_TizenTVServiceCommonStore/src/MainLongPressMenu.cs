/*
 * Builds and drives a long-press context menu for an item in a horizontal app list. RenderView
 * creates a transparent full-screen layer holding a ListOption, UpdatePosition places that list
 * beside the pressed item, and ShowView and HideView show or hide it, subscribe or unsubscribe app
 * events and restore focus. The entries live in menuDataList, which CheckDataList rebuilds: a lone
 * Cancel entry while the app installs, otherwise the base entries plus or minus the add-to-home
 * and Leave entries. UpdateItems then enables or disables each entry, and both it and the click
 * handler find entries by their text rather than by fixed slots. RenderView must run before
 * ShowView, because ShowView does nothing while ContextMenuList is null; a 20-second timer,
 * restarted on each key event, hides an idle menu.
 */
using n = Tizen.NUI;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// One instance owns one ListOption plus its background layer, and is reused across shows.
    /// HideView keeps both objects alive; DestroyView disposes them.
    /// </summary>
    internal class MainLongPressMenu
    {
        /// <summary>
        /// Created by RenderContextMenu and set back to null by DestroyView. Most methods test it
        /// for null and skip their work once it is gone.
        /// </summary>
        public ListOption ContextMenuList;
        /// <summary>
        /// Guards ShowView and HideView so that event subscriptions are added and removed once per
        /// show, and so that OnDeactiveHide and OnInstallEvent only hide a menu that is on screen.
        /// </summary>
        private bool isShowing = false;
        /// <summary>
        /// Set true when the Cancel entry should be greyed out during an install, driven by
        /// OnInstallEvent. UpdateItems applies it to item 0 while the app is installing.
        /// </summary>
        private bool dimCancle = false;
        /// <summary>
        /// The list that owns the pressed item. It is used to place the menu, to restore list
        /// focus, and to clear StateSelectEnabled on hide.
        /// </summary>
        private ListHEx downloadLinearView;

        /// <summary>
        /// The widget that had focus when the menu opened. HideView returns focus to its
        /// FocusWidget, and it serves as the anchor for network checks and message boxes.
        /// </summary>
        private FluxViewEx lastFocusWidget = null;

        /// <summary>
        /// Transparent layer that fills the popup parent and holds ContextMenuList. Showing, hiding
        /// and raising it moves the whole menu as one unit.
        /// </summary>
        private Layout bgLayout;
        /// <summary>
        /// Auto-hide timer. At most one exists at a time, because StartTimer always stops the
        /// previous one first.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// Master list of entries without the install-time Cancel entry. CheckDataList and its
        /// helpers edit it, and the shown list is reset from it or from a copy of it.
        /// </summary>
        private List<ListOption.ItemData> menuDataList;

        /// <summary>
        /// The app whose long press opened the menu. Its Id names the install event subscription
        /// and is sent to every action.
        /// </summary>
        public ListItemModel ItemModel { get; set; }

        /// <summary>
        /// Localized base entry texts filled by GetText. An LFD model gets four entries, any other
        /// model gets three.
        /// </summary>
        private string[] texts = { };
        /// <summary>
        /// Item index last given to UpdatePosition; -1 until then. SetKpiDesOnMainContextMenu
        /// reports it 1-based.
        /// </summary>
        private int lPItemIndex = -1;

        public MainLongPressMenu(FluxViewEx lastFocusWidget = null)
        {
            // Only stores the focus anchor; nothing is built until RenderView.
            this.lastFocusWidget = lastFocusWidget;
        }

        /// <summary>
        /// Builds a fresh background layer and a fresh option list for the given list and model.
        /// The background must exist first, because RenderContextMenu adds the list into it.
        /// Nothing is shown here; ShowView does that.
        /// </summary>
        public void RenderView(ListHEx linearView, ListItemModel model)
        {
            AppsLogger.Log("RenderView");
            this.downloadLinearView = linearView;
            ItemModel = model;

            RenderBGView();
            RenderContextMenu();

            AppsLogger.Log("this.contextMenuList.GetParent() = " + this.ContextMenuList.GetParent());
            // Attaches the layer under the shared popup parent only when it has no parent, so it
            // is never added twice.
            if (this.bgLayout.GetParent() == null)
            {
                AppsLogger.Log("ShowView Add Parent");
                CommonFunctions.GetPopupParent().Add(this.bgLayout);
            }
        }

        /// <summary>
        /// Does nothing unless the menu exists and is showing. The install event subscription is
        /// left in place so dimCancle keeps tracking the app while hidden.
        /// </summary>
        public void HideView()
        {
            AppsLogger.Log("HideView");
            if (null != this.ContextMenuList && this.isShowing)
            {
                PopupController.NotifyPopupHide(CommonDefines.PopupType.ContextMenu);

                // Removes the dim and the idle timer before hiding, so a pending tick cannot fire
                // on a hidden menu.
                DimView.Instance.DestroyDim();
                StopTimer();
                this.bgLayout.Hide();
                this.ContextMenuList.Hide();
                // Points the option list's focus back at its first entry and sends the popup
                // parent below the other layers.
                StoreFocusController.SetOptionListFocus(this.ContextMenuList, 0);
                CommonFunctions.GetPopupParent().LowerToBottom();
                this.isShowing = false;
                EventMediator.Remove("EVENT_DEACTIVE_HIDE_POPUP", OnDeactiveHide);
                EventMediator.Remove("EVENT_PRESSDIM_HIDE_MENU", OnDeactiveHide);
                EventMediator.Remove("EVENT_BETATEST_APP_TARGET_GRPUP_TYPE_CHANGED", OnBetaAppTargetTypeChanged);
                // Focus goes back to the remembered widget when it still has a FocusWidget. If
                // that widget is gone, for example because the item was deleted, focus is handed
                // to the download list with -1, -1. With no remembered widget, focus is left as it
                // is.
                this.downloadLinearView.StateSelectEnabled = false;
                if (lastFocusWidget != null && lastFocusWidget.FocusWidget != null)
                {
                    StoreFocusController.SetFocus(lastFocusWidget.FocusWidget);
                }
                else if (lastFocusWidget != null && lastFocusWidget.FocusWidget == null)
                {
                    AppsLogger.Log("downloaded list item was deleted");
                    StoreFocusController.SetListFocus(this.downloadLinearView, -1, -1);
                }
            }
        }

        /// <summary>
        /// The FocusWidget argument always replaces the remembered anchor, even when the guard
        /// below skips the show. The guard prevents double subscription when the menu is already
        /// visible.
        /// </summary>
        public void ShowView(ListItemModel model, FluxViewEx FocusWidget)
        {
            AppsLogger.Log("");
            lastFocusWidget = FocusWidget;
            if (null != this.ContextMenuList && !this.isShowing)
            {
                PopupController.NotifyPopupShow(CommonDefines.PopupType.ContextMenu);
                // ItemModel is set before subscribing because the install event name is built from
                // its Id. The earlier model's subscription, kept while hidden, goes first.
                EventMediator.Remove("EVENT_ID_" + ItemModel?.Id, OnInstallEvent);
                ItemModel = model;
                // The background layer, the option list and the popup parent are each raised to
                // the top, so the menu draws above the other popups.
                this.bgLayout.Show();
                this.bgLayout.RaiseToTop();

                this.ContextMenuList.Show();
                this.ContextMenuList.RaiseToTop();

                CommonFunctions.UpdateLayout(CommonFunctions.GetPopupParent());
                CommonFunctions.GetPopupParent().RaiseToTop();
                this.isShowing = true;
                // Starts the 20-second idle timeout; key presses on the list restart it.
                StartTimer();
                // The same handler serves both the deactivate and the press-dim events, and each
                // one hides the menu.
                EventMediator.On("EVENT_DEACTIVE_HIDE_POPUP", OnDeactiveHide);
                EventMediator.On("EVENT_ID_" + ItemModel.Id, OnInstallEvent);
                EventMediator.On("EVENT_PRESSDIM_HIDE_MENU", OnDeactiveHide);
                EventMediator.On("EVENT_BETATEST_APP_TARGET_GRPUP_TYPE_CHANGED", OnBetaAppTargetTypeChanged);
            }
        }
        /// <summary>
        /// Rebuilds and re-enables the entries when the beta-test target group changes, because the
        /// Leave entry depends on beta-test state.
        /// </summary>
        private void OnBetaAppTargetTypeChanged(object para)
        {
            AppsLogger.Log("");
            UpdateListText();
        }
        /// <summary>
        /// Unhooks the list's handlers and the install event subscription, then disposes the list
        /// and the layer and sets both to null. After this, ShowView and HideView do nothing until
        /// RenderView runs again.
        /// </summary>
        public void DestroyView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("");
            if (null != ContextMenuList)
            {
                this.ContextMenuList.KeyEvent -= this.OnKeyPressed;
                this.ContextMenuList.ItemClickEvent -= this.OnContextMenuListItemPress;
                this.ContextMenuList.ListEvent -= this.OnListEvent;
                EventMediator.Remove("EVENT_ID_" + ItemModel?.Id, OnInstallEvent);
                CommonFunctions.ComponentDispose(this.ContextMenuList);
                this.ContextMenuList = null;
            }

            if (null != bgLayout)
            {
                CommonFunctions.ComponentDispose(bgLayout);
                bgLayout = null;
            }
        }

        /// <summary>
        /// Places the menu beside the item at itemIndex, whose on-screen size is scaled by
        /// itemScaleValue. X is computed in layout units and Y stays in pixels.
        /// </summary>
        public void UpdatePosition(int itemIndex, float itemScaleValue)
        {
            AppsLogger.Log("itemScaleValue = " + itemScaleValue);
            var position = this.downloadLinearView.GetItemScreenPosition2D(0, itemIndex);
            this.lPItemIndex = itemIndex;
            AppsLogger.Log("UpdatePosition, position.x = " + position?.X + ", position.y = " + position?.Y);
            // The item grows by offset pixels when scaled, so half of offset (rounded up) is taken
            // off x and y to reach the scaled item's top-left corner. For example, a 200-pixel
            // item at scale 1.1 gives 220 and an offset of 20; a position x of 500 then becomes
            // 490, and the int cast truncates any fraction.
            var downloadItemW_Pix = DisplayMetrics.Instance.UnitToPixel(OSDDefines.MAIN_DOWNLOAD_ITEM_W) * itemScaleValue;
            var offset = downloadItemW_Pix - DisplayMetrics.Instance.UnitToPixel(OSDDefines.MAIN_DOWNLOAD_ITEM_W);
            AppsLogger.Log("downloadItemW_Pix :" + downloadItemW_Pix + ",offset =" + offset);
            int unitX = 0;
            int pixelX = 0;
            float pixelY = 0;
            // When the item has no screen position, unitX and pixelY stay 0 and the menu is placed
            // from the screen's left and top edges.
            if (position != null)
            {
                pixelX = (int)(position.X - Math.Ceiling(offset) / 2);
                pixelY = (float)(position.Y - Math.Ceiling(offset) / 2);
                unitX = DisplayMetrics.Instance.PixelToUnit(pixelX);
                AppsLogger.Log("unitX = " + unitX + ", pixelY =" + pixelY);
            }

            AppsLogger.Log("contextMenuList :" + this.ContextMenuList);
            if (this.ContextMenuList != null)
            {
                // Reversed layout: the menu goes on the item's right only when fewer than
                // popup-width-plus-1 units lie to its left, and otherwise on the left. Either way,
                // a gap of 1 unit separates the menu from the item.
                if (DeviceInfo.Instance.IsReversed)
                {
                    this.ContextMenuList.UnitPositionX = unitX < (OSDDefines.LONG_PRESS_POPUP_WIDTH + 1) ? unitX + OSDDefines.MAIN_DOWNLOAD_ITEM_W + 1 : unitX - OSDDefines.LONG_PRESS_POPUP_WIDTH - 1;
                }
                else
                {
                    // Normal layout: the menu goes to the right at unitX + item width + 1 when it
                    // fits before the screen edge, and otherwise to the left at unitX − 1 − popup
                    // width. With, say, screen 1920, popup 400 and item 300, the cutoff is unitX ≤
                    // 1219, so unitX 1000 places the menu at 1301 and unitX 1300 places it at 899.
                    this.ContextMenuList.UnitPositionX = unitX <= OSDDefines.Multi_SCREEN_W - OSDDefines.LONG_PRESS_POPUP_WIDTH - OSDDefines.MAIN_DOWNLOAD_ITEM_W - 1 ? unitX + OSDDefines.MAIN_DOWNLOAD_ITEM_W + 1 : unitX - 1 - OSDDefines.LONG_PRESS_POPUP_WIDTH;
                }

                // Y keeps the pixel value computed above, while X uses the unit property.
                this.ContextMenuList.PositionY = pixelY;
                AppsLogger.Log("end ");
            }
        }

        /// <summary>
        /// The layer is transparent, not focusable and fills the parent, so it takes up no visible
        /// space and the option list keeps all focus.
        /// </summary>
        private void RenderBGView()
        {
            AppsLogger.Log("");
            this.bgLayout = new Layout(LayoutTypes.RelativeLayout);
            this.bgLayout.BackgroundColor = Color.Transparent;
            this.bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            this.bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            this.bgLayout.LayoutParam.ExpandWidthToUIArea = true;
            this.bgLayout.LayoutParam.Align = Aligns.CenterLeft;
            this.bgLayout.Focusable = false;
        }

        /// <summary>
        /// Height is the entry count times the item height plus a fixed extra. For example, three
        /// entries give 3 × item height + offset. The same formula is reapplied whenever entries
        /// change.
        /// </summary>
        private void RenderContextMenu()
        {
            AppsLogger.Log("");
            List<ListOption.ItemData> dataList = this.InitDataList();
            this.ContextMenuList = new ListOption("P_ListOption_01");
            this.ContextMenuList.UnitSize = new UnitSize(OSDDefines.LONG_PRESS_POPUP_WIDTH, OSDDefines.LONG_PRESS_POPUP_ITEM_HEIGHT * dataList.Count + OSDDefines.LONG_PRESS_POPUP_ITEM_OFFSET);
            this.ContextMenuList.BackgroundColor = Color.Transparent;
            this.ContextMenuList.Padding = new Extents((ushort)OSDDefines.LIST_OPTION_PADDING_LEFT, (ushort)OSDDefines.LIST_OPTION_PADDING_RIGHT, (ushort)OSDDefines.LIST_OPTION_PADDING_TOP, (ushort)OSDDefines.LIST_OPTION_PADDING_BOTTOM);
            this.ContextMenuList.Name = "ContextMenuPopup.List";
            this.ContextMenuList.ItemHeight = OSDDefines.LONG_PRESS_POPUP_ITEM_HEIGHT;
            this.ContextMenuList.ItemDividerEnabled = true;
            AppsLogger.Log("1111");
            AppsLogger.Log("after add data,dataList.Count = " + dataList.Count);
            // The list receives menuDataList itself, as returned by InitDataList.
            this.ContextMenuList.AddData(dataList);
            this.ContextMenuList.KeyEvent += this.OnKeyPressed;
            this.ContextMenuList.ItemClickEvent += this.OnContextMenuListItemPress;
            this.ContextMenuList.ListEvent += OnListEvent;
            this.bgLayout.Add(this.ContextMenuList);

            this.ContextMenuList.UpdateLayout();
            AppsLogger.Log("end");
        }

        /// <summary>
        /// Fills texts for the current product. On an LFD model the first entry is either
        /// add-to-task-bar or add-to-favorites, depending on IsFlipProduct, and it is followed by
        /// Delete, Reinstall and View Details. Every other model gets only the last three.
        /// </summary>
        private void GetText()
        {
            if (CommonStatusFunction.IsLFDModel())
            {
                texts = new string[]
                {
                    CommonStatusFunction.IsFlipProduct() ? StoreResources.GetText(StringIDDefine.COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR):StoreResources.GetText(StringIDDefine.COM_SID_HELP_ADDTOFAVORITES_KR_FAV),
                    StoreResources.GetText(StringIDDefine.COM_SID_DELETE),
                    StoreResources.GetText(StringIDDefine.TV_SID_REINSTALL),
                    StoreResources.GetText(StringIDDefine.TV_SID_VIEW_DETAILS),

                };
            }
            else
            {
                texts = new string[]
                {
                    StoreResources.GetText(StringIDDefine.COM_SID_DELETE),
                    StoreResources.GetText(StringIDDefine.TV_SID_REINSTALL),
                    StoreResources.GetText(StringIDDefine.TV_SID_VIEW_DETAILS),
                };
            }
        }

        /// <summary>
        /// Replaces menuDataList with one plain entry per text, in the order of texts, and returns
        /// that same list.
        /// </summary>
        private List<ListOption.ItemData> InitDataList()
        {
            AppsLogger.Log("InitDataList");
            this.GetText();
            AppsLogger.Log("texts.Length : " + texts.Length);

            this.menuDataList = new List<ListOption.ItemData>();
            for (int cmi = 0; cmi < this.texts.Length; cmi++)
            {
                ListOption.ItemData data = new ListOption.ItemData();
                data.MainText = this.texts[cmi];
                this.menuDataList.Add(data);
            }
            AppsLogger.Log("InitDataList end");
            return this.menuDataList;
        }
        /// <summary>
        /// Chooses the entry set from the app's state. menuDataList is not touched in the
        /// installing branch, so it can be restored once the install ends.
        /// </summary>
        private void CheckDataList()
        {
            if (this.ContextMenuList == null)
            {
                return;
            }
            // While installing, the only entry is Cancel, and the list is sized for one item.
            if (WasWrapper.IsInstallingApp(ItemModel.Id))
            {
                AppsLogger.Log("App is installing.");
                var tempList = new List<ListOption.ItemData>();
                var data = new ListOption.ItemData();
                data.MainText = StoreResources.GetText(StringIDDefine.COM_SID_CANCEL);
                tempList.Add(data);
                this.ContextMenuList.ResetData(tempList);
                this.ContextMenuList.ItemDividerEnabled = true;
                this.ContextMenuList.UnitSizeHeight = OSDDefines.LONG_PRESS_POPUP_ITEM_HEIGHT + OSDDefines.LONG_PRESS_POPUP_ITEM_OFFSET;
                this.ContextMenuList.UpdateLayout();
                AppsLogger.Log("dataCount : " + ContextMenuList.NumOfItem);
            }
            else
            {
                AppsLogger.Log("App is installed.");
                // On every model the shown list is first rebuilt from menuDataList, which also
                // replaces a Cancel-only list left over from an install.
                if (CommonStatusFunction.IsLFDModel())
                {
                    AppsLogger.Log("LFDModel");
                    var list = getDataBeforeReset();
                    // A copy of menuDataList is shown first. CheckAddToHomeItem then inserts or
                    // removes the add-to-home entry; only the non-LFD branch also adjusts the
                    // Leave entry.
                    this.ContextMenuList.ResetData(list);
                    this.ContextMenuList.UnitSizeHeight = OSDDefines.LONG_PRESS_POPUP_ITEM_HEIGHT * (list.Count) + OSDDefines.LONG_PRESS_POPUP_ITEM_OFFSET;
                    this.ContextMenuList.UpdateLayout();
                    CheckAddToHomeItem();
                }
                else
                {
                    var list = getDataBeforeReset();
                    this.ContextMenuList.ResetData(list);
                    this.ContextMenuList.UnitSizeHeight = OSDDefines.LONG_PRESS_POPUP_ITEM_HEIGHT * (list.Count) + OSDDefines.LONG_PRESS_POPUP_ITEM_OFFSET;
                    this.ContextMenuList.UpdateLayout();
                    CheckAddToHomeItem();
                    CheckLeaveForBetaTest();
                }

                AppsLogger.Log("CheckDataList end, dataCount: " + ContextMenuList.NumOfItem + ", menuDataList.count :" + menuDataList.Count);
            }
        }

        /// <summary>
        /// Returns a new list holding the same entry objects as menuDataList. When menuDataList is
        /// null, the lifted comparison i &lt; null is false and the result is empty.
        /// </summary>
        private List<ListOption.ItemData> getDataBeforeReset()
        {
            List<ListOption.ItemData> list = new List<ListOption.ItemData>();
            for (int i = 0; i < this.menuDataList?.Count; i++)
            {
                list.Add(this.menuDataList[i]);
            }
            return list;
        }

        /// <summary>
        /// Only edits menuDataList, and callers reset the shown list afterwards. specialIndex puts
        /// the entry first, which is where add-to-home goes; otherwise it is appended, as Leave is.
        /// Nothing happens once ContextMenuList is null.
        /// </summary>
        private void AddListItemData(String textStr, Boolean specialIndex = false)
        {
            if (this.ContextMenuList != null)
            {
                ListOption.ItemData data = new ListOption.ItemData();
                data.MainText = textStr;
                if (specialIndex)
                {
                    AppsLogger.Log("Insert addToHome item and ResetData ");
                    this.menuDataList.Insert(0, data);
                }
                else
                {
                    this.menuDataList.Add(data);
                }
            }
        }
        /// <summary>
        /// Returns the first matching index in menuDataList, or -1 when there is no match or no
        /// list. With bAddToHome, textStr is ignored and the first entry whose text contains the
        /// add-to prefix matches, so a stale add-to-home label still matches. For example, in
        /// [AddToHome, Delete, Reinstall, View Details], Delete is found at 1.
        /// </summary>
        private int GetItemIndexOfLongpressMenu(String textStr, Boolean bAddToHome = false)
        {
            int itemIndex = -1;
            if (this.menuDataList != null)
            {
                for (int i = 0; i < this.menuDataList.Count; i++)
                {
                    var data = this.menuDataList[i];
                    if (bAddToHome)
                    {
                        if (data.MainText.IndexOf(CommonFunctions.GetStrOfAddTo()) > -1)
                        {
                            itemIndex = i;
                            break;
                        }
                    }
                    else
                    {
                        if (data.MainText.Equals(textStr))
                        {
                            itemIndex = i;
                            break;
                        }
                    }
                }
            }
            AppsLogger.Log("textStr :" + textStr + ", itemIndex = " + itemIndex);
            return itemIndex;
        }

        /// <summary>
        /// Keeps at most one add-to-home entry. It is inserted at index 0 when needed and missing,
        /// removed when present and not needed, and the list is resized after either change.
        /// </summary>
        private void CheckAddToHomeItem()
        {
            String addToHomeStr = CommonFunctions.GetAddToHomeFullStr(ItemModel);
            AppsLogger.Log("AppWidgeCategory: " + ItemModel.AppWidgeCategory + ", categoryStr: " + addToHomeStr);
            Int32 addToHomeIndex = GetItemIndexOfLongpressMenu(addToHomeStr, true);
            if (CommonOperation.IsNeedDisplayAddToHome(ItemModel.Id, ItemModel.AppWidgeCategory))
            {
                if (addToHomeIndex == -1)
                {
                    AppsLogger.Log("Add addToHome item ");
                    AddListItemData(addToHomeStr, true);
                    var list = getDataBeforeReset();
                    this.ContextMenuList.ResetData(list);
                    this.ContextMenuList.UnitSizeHeight = OSDDefines.LONG_PRESS_POPUP_ITEM_HEIGHT * (list.Count) + OSDDefines.LONG_PRESS_POPUP_ITEM_OFFSET;
                    this.ContextMenuList.UpdateLayout();
                }
            }
            else
            {
                if (addToHomeIndex != -1)
                {
                    AppsLogger.Log("Remove addToHome item ");
                    this.menuDataList.RemoveAt(addToHomeIndex);
                    var list = getDataBeforeReset();
                    this.ContextMenuList.ResetData(list);
                    this.ContextMenuList.UnitSizeHeight = OSDDefines.LONG_PRESS_POPUP_ITEM_HEIGHT * (list.Count) + OSDDefines.LONG_PRESS_POPUP_ITEM_OFFSET;
                    this.ContextMenuList.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Leave is removed when the app is not a beta-test app. It is appended only when the app
        /// is a beta-test app, the beta version is installed and Leave is missing. A beta-test app
        /// without the beta version keeps whatever state it had.
        /// </summary>
        private void CheckLeaveForBetaTest()
        {
            int leaveIndex = GetItemIndexOfLongpressMenu(StoreResources.GetText(StringIDDefine.COM_SID_BCW_CCOCT_LEAVE));
            AppsLogger.Log("leaveIndex :" + leaveIndex);
            if (!BetaTestDataManager.Instance.IsBetaTestApp(ItemModel.Id) && leaveIndex != -1)
            {
                AppsLogger.Log("this app is not beta test app, need remove 'leave'.");
                this.menuDataList.RemoveAt(leaveIndex);
                // Unlike the other resets, this passes menuDataList itself rather than a copy.
                this.ContextMenuList.ResetData(this.menuDataList);
                this.ContextMenuList.UnitSizeHeight = OSDDefines.LONG_PRESS_POPUP_ITEM_HEIGHT * (this.menuDataList.Count) + OSDDefines.LONG_PRESS_POPUP_ITEM_OFFSET;
                this.ContextMenuList.UpdateLayout();
            }

            if (BetaTestDataManager.Instance.IsBetaTestApp(ItemModel.Id) && BetaTestDataManager.Instance.IsBetaVersionInstalled(ItemModel.Id) && leaveIndex == -1)
            {
                AppsLogger.Log("this app is beta test app, need add 'leave'.");
                AddListItemData(StoreResources.GetText(StringIDDefine.COM_SID_BCW_CCOCT_LEAVE), false);
                this.ContextMenuList.ResetData(this.menuDataList);
                this.ContextMenuList.UnitSizeHeight = OSDDefines.LONG_PRESS_POPUP_ITEM_HEIGHT * (this.menuDataList.Count) + OSDDefines.LONG_PRESS_POPUP_ITEM_OFFSET;
                this.ContextMenuList.UpdateLayout();
            }
        }

        /// <summary>
        /// Any key event restarts the idle timer. Every key-down is consumed by returning true, and
        /// only Back acts by hiding the menu; key-up events are passed on by returning false.
        /// </summary>
        private bool OnKeyPressed(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("");
            StartTimer();
            if (e.Key.State == n.Key.StateType.Down)
            {
                AppsLogger.Log("OnKeyPressed e.Key.KeyPressedName = " + e.Key.KeyPressedName);

                if (e.Key.KeyPressedName == "XF86Back")
                {
                    AppsLogger.Log("press XF86Back key");
                    HideView();
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the KPI payload: the app id, its 1-based list position (lPItemIndex + 1, so "0"
        /// if UpdatePosition never ran), and "n" or "y" for the SSO sign-in state.
        /// </summary>
        private JsonData SetKpiDesOnMainContextMenu()
        {
            AppsLogger.Log(" ");
            var kpiJsonData = new JsonData();
            kpiJsonData["appid"] = ItemModel.Id;
            kpiJsonData["appposition"] = (this.lPItemIndex + 1).ToString();
            if (SSOWrapper.GetSSOLoginState() == (int)SsoLoginType.SIGN_OUT)
                kpiJsonData["ssostatus"] = "n";
            else
                kpiJsonData["ssostatus"] = "y";
            return kpiJsonData;
        }

        /// <summary>
        /// On a focus change, e.data is an object array whose second element is the focused entry's
        /// view. param[2] and param[3] must not be -1 before the voice guide is read.
        /// </summary>
        private void OnListEvent(object sender, ListBase.ListEventArgs e)
        {
            if (ContextMenuList == null)
            {
                return;
            }
            if (e.EventType == ListBase.ListEventType.ItemFocused)
            {
                AppsLogger.Log("ContextMenuList focus change");
                var target = ((object[])e.data)[1] as Component;
                if (e.param[2] != -1 && e.param[3] != -1 && target != null && e.param[2] != -1 && e.param[3] != -1)
                {
                    this.PlayVoiceGuide(((object[])e.data)[1]);
                }
            }
        }

        /// <summary>
        /// Reads "text, button" and adds ", disabled" for a disabled entry, only when TTS is on. If
        /// data is not a TextTileSingleLine, the text part is empty.
        /// </summary>
        private void PlayVoiceGuide(object data)
        {
            AppsLogger.Log("");
            if (!DeviceInfo.Instance.TTSOn)
            {
                AppsLogger.Log("TTS is off");
                return;
            }
                

            var textItem = data as TextTileSingleLine;

            var sb = new StringBuilder();
            sb.Append(textItem?.MainText).Append(",").Append(StoreResources.GetText(StringIDDefine.TV_SID_BUTTON));
            if (textItem != null && textItem.Disabled)
            {
                sb.Append(",").Append(StoreResources.GetText(StringIDDefine.TV_SID_DISABLED));
            }
            VoiceGuideMgr.Instance.VoiceGuide(sb.ToString(), false);
        }

        /// <summary>
        /// Hides the menu first, which restores focus and unsubscribes events before any action
        /// opens a popup or navigates.
        /// </summary>
        public void OnContextMenuListItemPress(object sender, ListBase.ItemClickEventArgs e)
        {
            AppsLogger.Log(" itemIndex :" + e.ItemIndex + ",sender:" + sender?.ToString());
            var textItem = e.ItemView;
            AppsLogger.Log(" textItem :" + textItem);
            if (textItem == null)
            {
                AppsLogger.Log(" textItem is null ");
                return;
            }
            this.HideView();
            // While installing, the only entry is Cancel, so any click cancels the install.
            if (WasWrapper.IsInstallingApp(ItemModel.Id))
            {
                AppsKPILogger.AddEventLog("LPCANCEL", this.SetKpiDesOnMainContextMenu());
                InstallWrapper.CancelInstallApp(ItemModel.Id);
            }
            else
            {
                AppModel modelTemp = AppModelContainer.GetAppModel(ItemModel.Id);
                // Each action's index is looked up by text and compared with the clicked index.
                // This keeps working however the optional entries have shifted the others; for
                // example, with add-to-home inserted, Delete moves from 0 to 1.
                var addToHomeIndex = GetAddToHomeIndex();
                if (addToHomeIndex != -1 && e.ItemIndex == addToHomeIndex)
                {
                    this.OnPressAddToHome(modelTemp);
                }

                var deleteIndex = GetItemIndexOfLongpressMenu(StoreResources.GetText(StringIDDefine.COM_SID_DELETE));
                if (deleteIndex != -1 && e.ItemIndex == deleteIndex)
                {
                    this.OnPressDelete(textItem);

                }
                var reinstallIndex = GetItemIndexOfLongpressMenu(StoreResources.GetText(StringIDDefine.TV_SID_REINSTALL));
                if (reinstallIndex != -1 && e.ItemIndex == reinstallIndex)
                {
                    this.OnPressReinstall(textItem, modelTemp);
                }
                var viewDetailsIndex = GetItemIndexOfLongpressMenu(StoreResources.GetText(StringIDDefine.TV_SID_VIEW_DETAILS));
                if (viewDetailsIndex != -1 && e.ItemIndex == viewDetailsIndex)
                {
                    this.OnPressViewDetail(textItem);
                }

                var leaveIndex = GetItemIndexOfLongpressMenu(StoreResources.GetText(StringIDDefine.COM_SID_BCW_CCOCT_LEAVE));
                if (leaveIndex != -1 && e.ItemIndex == leaveIndex)
                {
                    CommonOperation.OnPressLeave(textItem, ItemModel, modelTemp);
                }
            }
        }

        /// <summary>
        /// The KPI event is logged whether or not the entry is enabled. A disabled entry shows a
        /// message box instead of opening details.
        /// </summary>
        private void OnPressViewDetail(Component textItem)
        {
            AppsLogger.Log("");
            if (textItem == null)
            {
                return;
            }
            AppsKPILogger.AddEventLog("LPVIEWDETAILS", this.SetKpiDesOnMainContextMenu());
            if (textItem.Disabled == false)
            {
                // A failed network check stops here, before any navigation.
                if (NetWorkWrapper.CheckNetWork(this.lastFocusWidget, true) == false)
                {
                    return;
                }

                ViewInfo vInfo = new ViewInfo();
                (vInfo.navigateViewInfo).ParentView = (Layout)CommonFunctions.GetRootParent();
                (vInfo.navigateViewInfo).ViewID = "DetailView";

                AppsViewInfo currentViewInfo = new AppsViewInfo();

                // The focus captured here, already restored by HideView, goes into the current
                // view's parameters, and the app id goes to DetailView.
                currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
                currentViewInfo.FocusWidgetID = currentViewInfo.FocusWidget?.Name;

                AppsViewInfo navigateViewInfo = new AppsViewInfo();
                navigateViewInfo.AppID = ItemModel.Id;

                vInfo.currentViewInfo.Parameter = currentViewInfo;
                vInfo.navigateViewInfo.Parameter = navigateViewInfo;

                Router.GetInstance().Navigate("DetailView", vInfo);
            }
            else
            {
                AppsLogger.Log("view details");
                var data = new LitJson.JsonData();
                data["msgBoxType"] = (int)PopupMessageBox.MsgBoxStyle.DEFAULT_FOCUS_OK_GONE_CANCEL;
                data["title"] = StoreResources.GetText(StringIDDefine.TV_SID_VIEW_DETAILS);
                data["contentText"] = StoreResources.GetText(StringIDDefine.COM_TV_SID_APP_HAS_NOT_DETAILS);
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, this.lastFocusWidget, data);
            }
        }

        /// <summary>
        /// Does nothing unless both the entry view and the app model exist. When enabled and
        /// online, it starts a reinstall with the model's size and icon.
        /// </summary>
        private void OnPressReinstall(Component textItem, AppModel model)
        {
            AppsLogger.Log("");
            if (textItem == null || model == null)
            {
                return;
            }
            AppsKPILogger.AddEventLog("LPREINSTALL", this.SetKpiDesOnMainContextMenu());
            if (textItem.Disabled == false)
            {
                if (NetWorkWrapper.CheckNetWork(this.lastFocusWidget, true) == false)
                {
                    return;
                }
                InstallMgr.InstallApp(ItemModel.Id, ItemModel.MainText, model.app_size, false, model.AppIconUrl, null, true);
            }
            else
            {
                AppsLogger.Log("can't Reinstall");
                var data = new LitJson.JsonData();
                data["msgBoxType"] = (int)PopupMessageBox.MsgBoxStyle.DEFAULT_FOCUS_OK_GONE_CANCEL;
                data["title"] = StoreResources.GetText(StringIDDefine.TV_SID_REINSTALL);
                data["contentText"] = StoreResources.GetText(StringIDDefine.COM_TV_SID_APP_CANNOT_REINSTALLED);
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, this.lastFocusWidget, data);
            }
        }

        /// <summary>
        /// When enabled, opens a confirmation box titled with the app name and carrying an app_list
        /// array with one {app_id} object. When disabled, a close-style box opens with no title or
        /// text set.
        /// </summary>
        private void OnPressDelete(Component textItem)
        {
            AppsLogger.Log("");
            if (textItem == null)
            {
                return;
            }
            AppsKPILogger.AddEventLog("LPDELETEAPP", this.SetKpiDesOnMainContextMenu());
            if (textItem.Disabled == false)
            {
                AppsLogger.Log("delete App?");
                var data = new LitJson.JsonData();
                data["msgBoxType"] = (int)PopupMessageBox.MsgBoxStyle.NO_FOCUS_OK_GONE_CANCEL_FULL_HORIZONTAL;
                data["app_title"] = ItemModel.MainText;
                data["app_list"] = new LitJson.JsonData();
                data["app_list"].SetJsonType(JsonType.Array);
                var listItem = new LitJson.JsonData();
                listItem["app_id"] = ItemModel.Id;
                data["app_list"].Add(listItem);
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, data);
            }
            else
            {
                AppsLogger.Log("can't delete App");
                var data = new LitJson.JsonData();
                data["msgBoxType"] = (int)PopupMessageBox.MsgBoxStyle.DEFAULT_FOCUS_OK_GONE_CLOSE;
                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, this.lastFocusWidget, data);
            }
        }
        /// <summary>
        /// A missing app model stops before the KPI log; otherwise the app is added with its name
        /// and icon URL.
        /// </summary>
        private void OnPressAddToHome(AppModel model)
        {
            AppsLogger.Log("");
            if (model == null)
            {
                return;
            }
            AppsKPILogger.AddEventLog("LPADDTOHOME", this.SetKpiDesOnMainContextMenu());
            CommonOperation.AddToHome(ItemModel.Id, ItemModel.MainText, model.AppIconUrl, lastFocusWidget);
        }

        /// <summary>
        /// CheckDataList must run first, because UpdateItems looks up indices in the rebuilt
        /// menuDataList and updates the shown entries at those indices.
        /// </summary>
        public void UpdateListText()
        {
            AppsLogger.Log(" UpdateListText");
            CheckDataList();
            UpdateItems();
        }

        /// <summary>
        /// Returns -1 without searching when the full add-to-home string is null; otherwise it does
        /// the prefix search.
        /// </summary>
        private Int32 GetAddToHomeIndex()
        {
            string addToHomeStr = CommonFunctions.GetAddToHomeFullStr(ItemModel);
            int addToHomeIndex = -1;
            if (addToHomeStr != null)
            {
                addToHomeIndex = GetItemIndexOfLongpressMenu(addToHomeStr, true);
            }
            AppsLogger.Log("addToHomeIndex :" + addToHomeIndex);
            return addToHomeIndex;
        }

        /// <summary>
        /// Needs both a model and a list. During an install, only item 0, Cancel, is greyed or
        /// enabled according to dimCancle.
        /// </summary>
        private void UpdateItems()
        {
            if (this.ItemModel == null || this.ContextMenuList == null)
            {
                AppsLogger.Log(" UpdateItems, ItemModel/contextMenuList undefined");
                return;
            }

            if (WasWrapper.IsInstallingApp(ItemModel.Id))
            {
                if (dimCancle)
                {
                    AppsLogger.Log("dim cancle");
                    this.ContextMenuList.DisableItem(0, true);
                }
                else
                {
                    AppsLogger.Log("not dim cancle");
                    this.ContextMenuList.DisableItem(0, false);
                }
            }
            else
            {
                bool bAvailable = false;
                var addToHomeIndex = GetAddToHomeIndex();
                if (addToHomeIndex != -1)
                {
                    // The add-to-home entry's text is rewritten with the current full string,
                    // because the prefix match can find an entry whose label is out of date.
                    bAvailable = CommonOperation.CheckOptionAvailable(CommonDefines.LongPressMenuItemType.addToHome, this.ItemModel);
                    AppsLogger.Log("addToHome, bAvailable :" + bAvailable);
                    var itemData = new ListOption.ItemData();
                    itemData.MainText = CommonFunctions.GetAddToHomeFullStr(ItemModel);
                    this.ContextMenuList.UpdateData(addToHomeIndex, itemData);
                    this.ContextMenuList.DisableItem(addToHomeIndex, !bAvailable);
                }

                // Each remaining entry, when present, is disabled exactly when
                // CheckOptionAvailable reports it unavailable for this model.
                int deleteIndex = GetItemIndexOfLongpressMenu(StoreResources.GetText(StringIDDefine.COM_SID_DELETE));
                if (deleteIndex != -1)
                {
                    bAvailable = CommonOperation.CheckOptionAvailable(CommonDefines.LongPressMenuItemType.delete, this.ItemModel);
                    this.ContextMenuList.DisableItem(deleteIndex, !bAvailable);
                }

                int reinstallIndex = GetItemIndexOfLongpressMenu(StoreResources.GetText(StringIDDefine.TV_SID_REINSTALL));
                if (reinstallIndex != -1)
                {
                    bAvailable = CommonOperation.CheckOptionAvailable(CommonDefines.LongPressMenuItemType.reinstall, this.ItemModel);
                    this.ContextMenuList.DisableItem(reinstallIndex, !bAvailable);
                }

                int viewDetailsIndex = GetItemIndexOfLongpressMenu(StoreResources.GetText(StringIDDefine.TV_SID_VIEW_DETAILS));
                if (viewDetailsIndex != -1)
                {
                    bAvailable = CommonOperation.CheckOptionAvailable(CommonDefines.LongPressMenuItemType.detail, ItemModel);
                    this.ContextMenuList.DisableItem(viewDetailsIndex, !bAvailable);
                }

                int leaveIndex = GetItemIndexOfLongpressMenu(StoreResources.GetText(StringIDDefine.COM_SID_BCW_CCOCT_LEAVE));
                if (leaveIndex != -1)
                {
                    bAvailable = CommonOperation.CheckOptionAvailable(CommonDefines.LongPressMenuItemType.leaveForBetaTest, ItemModel);
                    ContextMenuList.DisableItem(leaveIndex, !bAvailable);
                }
            }
        }
        #region Timer

        /// <summary>
        /// Any running timer is stopped first, so restarting on each key press never leaves two
        /// timers live.
        /// </summary>
        public void StartTimer(uint millisecond = 20000)
        {
            StopTimer();
            AppsLogger.Log("CreateTimer! ");
            timer = new Timer(millisecond);
            timer.Tick += TimerTick;
            timer.Start();
        }

        /// <summary>
        /// Unhooks and disposes the timer and sets the field to null, so calling it twice is
        /// harmless.
        /// </summary>
        public void StopTimer()
        {
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= TimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Hides the menu when idle. Returning false makes this a one-shot tick.
        /// </summary>
        private bool TimerTick(object source, EventArgs e)
        {
            AppsLogger.Log("");
            this.HideView();

            return false;
        }

        #endregion Timer
        /// <summary>
        /// Shared by the deactivate and press-dim events; only a visible menu is hidden.
        /// </summary>
        private void OnDeactiveHide(object obj)
        {
            AppsLogger.Log("");
            if (isShowing == true)
            {
                this.HideView();
            }
        }

        /// <summary>
        /// The payload must be a JsonData whose appID equals the current model's Id. Other apps and
        /// other payloads are ignored, even though the event name already carries the Id.
        /// </summary>
        private void OnInstallEvent(object obj)
        {
            AppsLogger.Log("");
            var data = obj as JsonData;
            if (data == null)
            {
                return;
            }
            if ((string)data["appID"] != ItemModel.Id)
            {
                return;
            }
            string type = (string)data["eventType"];
            switch (type)
            {
                // Cancel is greyed once the download reaches 100 and re-enabled for any lower
                // progress.
                case CommonDefines.EVENT_DOWNLOAD_PROGRESS:
                    var appModel = AppModelContainer.GetAppModel(ItemModel.Id);
                    int pro = appModel.InstallProgress;
                    AppsLogger.Log("progress : " + pro);
                    if (pro == 100)
                    {
                        AppsLogger.Log("set dimcancle true when download 100");
                        this.dimCancle = true;
                    }
                    else
                    {
                        this.dimCancle = false;
                    }

                    break;
                // Greys Cancel at once on the shown list as well as in the flag, without waiting
                // for UpdateItems.
                case CommonDefines.EVENT_DOWNLOAD_SUCCESS:
                    AppsLogger.Log("dim cancel when download success");
                    this.ContextMenuList?.DisableItem(0, true);
                    this.dimCancle = true;
                    break;
                case CommonDefines.EVENT_INSTALL_PROGRESS:
                    if (!this.dimCancle)
                    {
                        AppsLogger.Log("need continues set dimcancle true");
                        this.dimCancle = true;
                    }
                    break;
                // A finished install hides a visible menu and clears the flag for the next
                // install.
                case CommonDefines.EVENT_INSTALL_SUCCESS:

                    if (this.isShowing)
                    {
                        this.HideView();
                    }

                    this.dimCancle = false;
                    break;
                // A failed or cancelled download, or a failed install, re-enables Cancel for any
                // later attempt.
                case CommonDefines.EVENT_DOWNLOAD_FAILED:
                case CommonDefines.EVENT_DOWNLOAD_CANCELED:
                case CommonDefines.EVENT_INSTALL_FAILED:
                    this.dimCancle = false;
                    break;
                default:
                    break;
            }
        }
    }
}
