/*
 * Shows one app category or genre of the store as a scrollable grid under a header, with optional
 * touch previous and close buttons. RenderView builds the background, an extra open view on flip
 * products, and the header, once. ShowView then either restores focus when the user comes back to
 * the grid, or loads the group named in the navigation parameter through a MainGroupViewModel that
 * fetches 99 items per page. Content arrives through EventMediator events that the view subscribes
 * to only while shown; these build the grid, append to it, or replace it with an empty view. Focus
 * moves near the end of the loaded data fetch the next page, item presses log KPI data and then
 * launch an app, show a PIN popup or open DetailView, and HideView and DestroyView undo the
 * subscriptions and widgets.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Sso;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Widgets built here are kept across ShowView and HideView cycles and reused. Only DestroyView
    /// disposes them, and after that RenderView must run again before ShowView does anything.
    /// </summary>
    public class MainGroupView : BaseView
    {
        ///<summary>Restricting number of items for a single API call.</summary>
        private const int perPageApps = 99;
        /// <summary>
        /// Number of grid columns per row, copied from the grid's SpanCount by UpdatePerLineNum. It
        /// stays 0 until then, and at 0 NeedToGetNewPage never asks for another page because its
        /// prefetch window is empty.
        /// </summary>
        private int perLineApps;
        /// <summary>getter.</summary>
        public string CategoryId => this.appId;

        private Layout groupViewBgLayout;

        private Layout groupHeaderBg;
        /// <summary>
        /// Root passed in by the navigating view in RenderView. ShowView calls CheckAngleChange on
        /// it, so a MainRoot parent is a precondition of showing.
        /// </summary>
        private MainRoot parentRootLayout;

        private Header groupHeader;
        /// <summary>
        /// Looked up in ViewModelContainer by this view's name and the current appId, so each group
        /// id has its own entry. It holds the data list, title, total count, paging counters and
        /// fetch state that the handlers below read.
        /// </summary>
        private MainGroupViewModel mainGroupViewModel;
        private string appId = "";

        /// <summary>
        /// Created lazily by RenderGridList. It is disposed when the group turns out empty, when
        /// the group switches between Gamer Pack and other groups, or on DestroyView, so many paths
        /// check it for null.
        /// </summary>
        private GridViewEx appGridView;

        private Layout preBtnLayout;
        private Layout closeBtLayout;
        private ButtonBasicIcon preIconButton;
        private ButtonBasicIcon closeIconButton;
        private Tooltip preBtTooltip;
        private Tooltip closeBtTooltip;

        private OpenView groupOpenView;
        private Layout groupOpenViewLayout;

        /// <summary>
        /// Container that receives the header, the grid and the empty view. On flip products it is
        /// the open view's inner layout; otherwise it is the background layout itself.
        /// </summary>
        private Layout groupParentLayout;

        /// <summary>
        /// One-shot timer created by StartTimer to open DetailView shortly after a PIN is accepted.
        /// StopTimer stops and disposes it.
        /// </summary>
        private Timer groupNavigateDetailTimer;

        /// <summary>
        /// Column count computed from the grid's width in RenderGridList and used only for the row
        /// and column spoken by the voice guide. A value of 0 means unknown and suppresses that
        /// part of the speech.
        /// </summary>
        private int columnCount;

        /// <summary>
        /// Set when EVENT_PIN_ACCEPTED names the last pressed item, and cleared once DetailView
        /// navigation runs. While it is set, further presses on locked items do not reopen the PIN
        /// popup.
        /// </summary>
        private bool pinAccepted;
        /// <summary>
        /// Item from the latest grid press. OnPinAccepted and GroupNavigateToDetail read its Id, so
        /// both rely on a press having happened first.
        /// </summary>
        private ListItemModel model;
        /// <summary>
        /// Group and item index of the latest press. They are handed to DetailView so that ShowView
        /// can put focus back on that item when the user returns.
        /// </summary>
        private int groupIndex;
        private int itemIndex;



        /// <summary>
        /// True until the first spoken focus after each ShowView. While true, voice guidance adds
        /// the group title and count, or the no-content text, before the item itself.
        /// </summary>
        private bool isFirstEnterIntoGroupTile = true;
        /// <summary>
        /// Copied from the navigation parameter. The values "CATEGORY" and "GENRE" select which KPI
        /// page names and event ids are used.
        /// </summary>
        private string categoryType = "";
        /// <summary>
        /// ViewName must be set here because ShowView and PlayVoideGuide use it as the key for
        /// ViewModelContainer.
        /// </summary>
        public MainGroupView() : base()
        {
            AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);
            ViewName = "MainGroupView";
        }

        /// <summary>
        /// Does nothing without a viewInfo. Otherwise it takes the parent from the navigation info
        /// and builds the background and header; later calls reuse them because both builders
        /// return early once their widgets exist.
        /// </summary>
        public override void RenderView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("Render MainGroupView!");

            VoiceGuideMgr.Instance.IsBackIntoApps = true;
            if (viewInfo != null)
            {
                parentRootLayout = viewInfo.navigateViewInfo.ParentView as MainRoot;
                // The order matters: RenderbgLayout sets groupParentLayout, which RenderHeaderView
                // then adds the header to.
                RenderbgLayout();
                RenderHeaderView();
                CommonFunctions.UpdateLayout(parentRootLayout, "");
            }
        }

        /// <summary>
        /// The whole block, including the choice of groupParentLayout, runs only while
        /// groupViewBgLayout is null, so it runs once per lifetime of the background layout.
        /// </summary>
        private void RenderbgLayout()
        {
            if (groupViewBgLayout == null)
            {
                groupViewBgLayout = new Layout(LayoutTypes.LayoutLinear);
                groupViewBgLayout.Name = "GroupBGView";
                groupViewBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                groupViewBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                groupViewBgLayout.BackgroundColor = Color.Transparent;
                groupViewBgLayout.LayoutParam.ExpandWidthToUIArea = true;
                // If the parent is not a MainRoot, the layout is still built but stays detached.
                parentRootLayout?.Add(groupViewBgLayout);
                groupViewBgLayout.UpdateLayout();

                if (CommonStatusFunction.IsFlipProduct())
                {
                    CreateWindowOpenView();
                }

                // Evaluated after CreateWindowOpenView so that groupOpenViewLayout already exists
                // on flip products. On other products this simply refers to the background layout.
                groupParentLayout = CommonStatusFunction.IsFlipProduct() ? groupOpenViewLayout : groupViewBgLayout;
            }
        }

        /// <summary>
        /// Wraps the content in an OpenView that holds an inner layout with a fixed size taken from
        /// the flip window constants. Each piece is created only if it is missing, so a second call
        /// adds nothing.
        /// </summary>
        private void CreateWindowOpenView()
        {
            AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);

            if (null == groupOpenView)
            {
                groupOpenView = new OpenView("C_OpenView_02");
                groupOpenView.Name = "groupOpenView";
                groupOpenView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                groupOpenView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                groupViewBgLayout?.Add(groupOpenView);
            }

            if (null == groupOpenViewLayout)
            {
                groupOpenViewLayout = new Layout(LayoutTypes.LayoutLinear);
                groupOpenViewLayout.Name = "groupOpenViewLayout";
                groupOpenViewLayout.BackgroundColor = Color.Transparent;
                groupOpenViewLayout.UnitSize = new UnitSize(OSDDefines.WINDOW_SCREEN_APPS_W_FLIP, OSDDefines.WINDOW_SCREEN_APPS_H_FLIP);
                groupOpenViewLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Resizing;
                groupOpenViewLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Resizing;
                groupOpenView?.Add(groupOpenViewLayout);
            }
        }

        /// <summary>
        /// Builds the frame-layout header background and a Header with empty text; ShowView or
        /// RebindModel fills in the title later. It returns early only when both widgets already
        /// exist, and it needs the groupParentLayout set by RenderbgLayout.
        /// </summary>
        private void RenderHeaderView()
        {
            AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);

            if (null != groupHeaderBg && null != groupHeader)
            {
                AppsLogger.Log("groupHeader exist", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            groupHeaderBg = new Layout(LayoutTypes.LayoutFrame);
            groupHeaderBg.UnitSizeHeight = OSDDefines.MAIN_HEADER_H;
            groupHeaderBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            groupHeaderBg.BackgroundColor = Color.Transparent;
            groupHeaderBg.Name = "GroupHeaderBg";
            groupHeaderBg.Focusable = false;
            groupParentLayout.Add(groupHeaderBg);

            groupHeader = new Header("C_Header_01");
            groupHeader.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            groupHeader.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            groupHeader.Text = "";
            groupHeader.Focusable = false;
            groupHeader.Name = "GroupHeader";
            groupHeader.ExpandBgWidthToUIArea = false;

            // If the header template has a "MainHeader" element, that element gets the common left
            // padding on both its left and right sides.
            Layout headerLayout = groupHeader.GetElement("MainHeader") as Layout;
            if (headerLayout != null)
            {
                headerLayout.LayoutParam.Padding.Left = headerLayout.LayoutParam.Padding.Right = (ushort)OSDDefines.COMMON_PADDING_LEFT;
            }

            groupHeaderBg.Add(groupHeader);
            groupHeader.UpdateLayout();
            AppsLogger.Log("render header end", AppsLogger.LogLevel.LOG_ERROR);

        }

        /// <summary>
        /// Places the holder for the previous button inside the header's "MainIcon" element and
        /// sets the header's main icon image. Nothing happens before the header exists or once the
        /// holder is already there.
        /// </summary>
        private void RenderPreLayout()
        {
            AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);

            if (groupHeader != null && null == preBtnLayout)
            {
                preBtnLayout = new Layout(LayoutTypes.LayoutFrame);
                preBtnLayout.UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_W, OSDDefines.MAIN_HEADER_IMAGEICON_H);
                preBtnLayout.LayoutParam.Align = Aligns.Right;
                preBtnLayout.BackgroundColor = Color.Transparent;
                preBtnLayout.Name = "GroupPreBtLayout";

                groupHeader.MainIcon = ResourceManager.GetImagePath() + "common/10_10.png";
                groupHeader.GetElement("MainIcon")?.Add(preBtnLayout);
            }
        }

        /// <summary>
        /// Resizes the header's component area and adds a right-aligned holder for the close
        /// button. It needs the header to have a component area and runs at most once.
        /// </summary>
        private void RnderCloseBtLayout()
        {
            AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);

            if (groupHeader != null && null == closeBtLayout && null != groupHeader.ComponentArea)
            {
                groupHeader.ComponentArea.UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_COMPONENTAREA_W, OSDDefines.MAIN_HEADER_IMAGEICON_H);
                closeBtLayout = new Layout(LayoutTypes.LayoutFrame);
                closeBtLayout.UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_W, OSDDefines.MAIN_HEADER_IMAGEICON_H);
                closeBtLayout.LayoutParam.Align = Aligns.Right;
                closeBtLayout.BackgroundColor = Color.Transparent;
                closeBtLayout.Name = "GroupPreBtLayout";
                groupHeader.ComponentArea.Add(closeBtLayout);
            }
        }

        /// <summary>
        /// Creates the previous button inside preBtnLayout, so RenderPreLayout must run first.
        /// Touch and pointing behaviour are wired only on touch-capable devices, while focus and
        /// key handlers are always attached; DestroyView detaches the same set.
        /// </summary>
        private void RenderPreButton()
        {
            AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);

            if (null == preIconButton)
            {
                preIconButton = new ButtonBasicIcon("C_ButtonBasicIcon_01");
                preIconButton.Name = "GroupPreButton";
                preIconButton.Focusable = true;
                preIconButton.UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_W, OSDDefines.MAIN_HEADER_BUTTON_W);
                preIconButton.IconResourceURL = ResourceManager.GetImagePath() + "ic_touch_previous.svg";
                preIconButton.IconSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_ICON_W, OSDDefines.MAIN_HEADER_BUTTON_ICON_W);

                if (CommonStatusFunction.IsTouchSupport())
                {
                    preIconButton.PointingBehavior = PointingBehaviorMode.FocusAndScale;
                    preIconButton.TouchEvent += OnTouchEvent;
                }

                preIconButton.FocusGained += OnBtFocusGained;
                preIconButton.FocusLost += OnBtFocusLost;
                preIconButton.KeyEvent += OnBtKeyEvent;

                preBtnLayout.Add(preIconButton);
                preBtnLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// Attaches the localized "previous" tooltip below the button. preIconButton must already
        /// exist, which ShowPreAndCloseBt ensures by calling RenderPreButton just before this.
        /// </summary>
        private void RenderPreBtTooltip()
        {
            AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);

            if (null == preBtTooltip)
            {
                preBtTooltip = new Tooltip("C_TooltipSingleLine_01", StoreResources.GetText("COM_SID_PREVIOUS"));
                preIconButton.AttachTooltip(preBtTooltip, Tooltip.ArrowImagePosition.ArrowImageDYPositionBottom);
            }
        }

        /// <summary>
        /// Works like RenderPreButton but for closeBtLayout, and attaches touch handling
        /// unconditionally. Its only caller reaches it on touch-capable devices, after
        /// RnderCloseBtLayout has created the holder.
        /// </summary>
        private void RenderCloseButton()
        {
            AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);

            if (null == closeIconButton)
            {
                closeIconButton = new ButtonBasicIcon("C_ButtonBasicIcon_01");
                closeIconButton.Name = "GroupCloseButton";
                closeIconButton.Focusable = true;
                closeIconButton.UnitSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_W, OSDDefines.MAIN_HEADER_BUTTON_W);
                closeIconButton.IconResourceURL = ResourceManager.GetImagePath() + "ic_touch_close.svg";
                closeIconButton.IconSize = new UnitSize(OSDDefines.MAIN_HEADER_BUTTON_ICON_W, OSDDefines.MAIN_HEADER_BUTTON_ICON_W);
                closeIconButton.PointingBehavior = PointingBehaviorMode.FocusAndScale;
                closeIconButton.TouchEvent += OnTouchEvent;
                closeIconButton.FocusGained += OnBtFocusGained;
                closeIconButton.KeyEvent += OnBtKeyEvent;
                closeBtLayout.Add(closeIconButton);
                closeBtLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// The tooltip arrow side follows DeviceInfo.IsReversed: right when reversed, left
        /// otherwise. The button itself is null-checked here.
        /// </summary>
        private void RenderCloseBtTooltip()
        {
            if (null == closeBtTooltip)
            {
                closeBtTooltip = new Tooltip("C_TooltipSingleLine_01", StoreResources.GetText("COM_SID_CLOSE"));
                closeIconButton?.AttachTooltip(closeBtTooltip, DeviceInfo.Instance.IsReversed ? Tooltip.ArrowImagePosition.ArrowImageDXPositionRight : Tooltip.ArrowImagePosition.ArrowImageDXPositionLeft);
            }
        }
        /// <summary>
        /// Needs RenderView to have built the background; otherwise it only logs and returns. It
        /// subscribes to mediator events and then takes one of two paths: a return whose saved
        /// focus widget is the grid restores focus, and otherwise an AppsViewInfo navigation
        /// parameter selects and loads the group.
        /// </summary>
        public override void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log(" ShowView", AppsLogger.LogLevel.LOG_ERROR);
            AppsLogger.Log("AppsVersion: " + CommonDefines.AppsVersion, AppsLogger.LogLevel.LOG_ERROR);

            if (null == groupViewBgLayout)
            {
                AppsLogger.Log(" groupViewRoot is null", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            groupViewBgLayout.Show();
            // AddEventListener removes the handlers before adding them, so repeated ShowView calls
            // without HideView do not register any handler twice.
            AddEventListener();
            bool isBackIntoGroup = false;
            // Reset so that the first focus after each show speaks the group context again.
            isFirstEnterIntoGroupTile = true;
            if (null != viewInfo && null != viewInfo.currentViewInfo.Parameter)
            {
                if (null != viewInfo.currentViewInfo.FocusWidget?.Name)
                {
                    // GroupNavigateToDetail records appGridView as the focus widget, and its name
                    // is "MainGroupView.GridList", so this matches a return from a detail view
                    // opened from this grid.
                    if ((viewInfo.currentViewInfo.FocusWidget?.Name).Contains("MainGroupView.GridList"))
                    {
                        AppsLogger.Log("back to groupView, set focus to list", AppsLogger.LogLevel.LOG_ERROR);

                        AppsViewInfo appsViewInfo = viewInfo.currentViewInfo.Parameter as AppsViewInfo;
                        // An item index below 0, or a parameter of another type, falls back to
                        // item 0 of group 0.
                        if (appsViewInfo!=null&& appsViewInfo.FocusWidgetItemIndex > -1)
                        {
                            AppsLogger.Log("FocusWidget.Name: " + appsViewInfo.FocusWidget?.Name +","+ appsViewInfo.FocusWidgetGroupIndex.ToString()+ ","+ appsViewInfo.FocusWidgetItemIndex.ToString());
                            StoreFocusController.SetListFocus(this.appGridView, appsViewInfo.FocusWidgetGroupIndex, appsViewInfo.FocusWidgetItemIndex);
                        }
                        else
                        {
                            AppsLogger.Log("StoreFocusController.SetListFocus(this.appGridView, 0, 0);");
                            StoreFocusController.SetListFocus(this.appGridView, 0, 0);
                        }

                        this.appGridView?.Show();
                        isBackIntoGroup = true;

                        ShowPreAndCloseBt();
                    }

                }
               
            }

            // Skipped when focus was just restored, so coming back to the grid never refetches
            // data.
            if (!isBackIntoGroup && null != viewInfo && null != viewInfo.navigateViewInfo.Parameter)
            {
                AppsViewInfo appInfo = viewInfo.navigateViewInfo.Parameter as AppsViewInfo;
                if (null == appInfo)
                {
                    // Returning here also skips the angle check, the KPI page entry and the key
                    // handler subscription further down.
                    return;
                }

                AppsLogger.Log("appTitle.new:" + appInfo.Title, AppsLogger.LogLevel.LOG_ERROR);
                AppsLogger.Log("appID:" + appId + " ,newAppID:" + appInfo.AppID, AppsLogger.LogLevel.LOG_ERROR);
                try
                {
                    // A null title keeps the old header text for the same group but blanks it for
                    // a different one. RebindModel later sets the model's own title.
                    if (appInfo.Title != null)
                    {
                        groupHeader.Text = appInfo.Title;
                    }
                    else if (!appInfo.AppID.Equals(appId))
                    {
                        groupHeader.Text = "";
                    }

                    // Computed before appId is overwritten. CheckResetList likewise needs the old
                    // id to decide whether the grid must be rebuilt.
                    bool isFromOtherCatagory = (this.appId != appInfo.AppID);
                    CheckResetList(appId, appInfo.AppID);
                    appId = appInfo.AppID;

                    AppsLogger.Log("this.appId = " + appId, AppsLogger.LogLevel.LOG_ERROR);
                    categoryType = appInfo.CategoryType;
                    // The lookup uses the new appId, so switching groups yields that group's own
                    // model entry.
                    mainGroupViewModel = ViewModelContainer.GetViewModel(ViewName, this, appId) as MainGroupViewModel;
                    AppsLogger.Log("mainGroupViewModel:" + mainGroupViewModel?.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    // A null model makes the lifted comparison false, so without a group change
                    // the cached path is taken. Example: coming back to the same id with TotalApps
                    // 0 refetches page 1 behind the loading view.
                    if (isFromOtherCatagory || mainGroupViewModel?.TotalApps <= 0)
                    {
                        AppsLogger.Log("enter into another category", AppsLogger.LogLevel.LOG_ERROR);
                        LoadingView.Instance.ShowLoading();
                        FetchData(appId, 1);
                    }
                    else
                    {
                        AppsLogger.Log("enter into same page", AppsLogger.LogLevel.LOG_ERROR);
                        ShowPreAndCloseBt();

                        // The same group is already loaded: the existing grid is reused with focus
                        // reset to its first item, or the empty view is shown when there is no
                        // grid or no apps.
                        if (null == appGridView || mainGroupViewModel?.TotalApps <= 0)
                        {
                            AppsLogger.Log("OnShowGroupEmpty");
                            OnShowGroupEmpty(null);
                        }
                        else if (null != appGridView)
                        {
                            AppsLogger.Log("this.appGridView.Show");
                            this.appGridView?.Show();
                            SetDefaultFocus();
                        }
                    }

                }
                catch (Exception e)
                {
                    // Any exception while selecting or loading the group is logged and swallowed,
                    // and the view stays shown with whatever it already displayed.
                    AppsLogger.Log("exception e: " + e.ToString());
                }
            }

            // After a screen rotation the layout is redone and the column count refreshed, which
            // also shifts the prefetch window in NeedToGetNewPage.
            if (this.parentRootLayout.CheckAngleChange())
            {
                CommonFunctions.UpdateLayout(groupViewBgLayout, "");
                UpdatePerLineNum();
            }
            
            // Only the two known category types enter a KPI page; any other value enters none.
            if (categoryType == "CATEGORY")
            {
                AppsKPILogger.EnterPage("P04_GROUPCONTENTS");
            }
            if(categoryType == "GENRE")
            {
                AppsKPILogger.EnterPage("P05_GENRE");
            }
           
            // HideView removes this handler again. It is added on every ShowView that reaches this
            // line.
            groupViewBgLayout.KeyEvent += OnKeyPressed;
            AppsLogger.Log(" ShowView End", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Stops any fetch in progress and records KPI options while the title and count are still
        /// available. It then unsubscribes and hides the widgets, which are kept for the next
        /// ShowView.
        /// </summary>
        public override void HideView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log(" HideView", AppsLogger.LogLevel.LOG_ERROR);

            if (mainGroupViewModel != null)
            {
                mainGroupViewModel.CancelFetch();
            }

            UpdateKPIOption();
            RemoveEventListener();
            LoadingView.Instance.HideLoading();

            // The no-content button is kept across hides, so its focus handler is removed here and
            // added again by OnShowGroupEmpty.
            if (null != noContentButton)
            {
                noContentButton.FocusGained -= OnFocusGained;
            }
            HideEmptyView();
            if (null != groupViewBgLayout)
            {
                this.appGridView?.Hide();
                groupViewBgLayout.KeyEvent -= OnKeyPressed;
                groupViewBgLayout.Hide();
            }

            HidePreAndCloseBt();

            // Unlike ShowView, every type other than "CATEGORY" leaves the genre page here, an
            // empty type included.
            if (categoryType == "CATEGORY")
            {
                AppsKPILogger.LeavePage("P04_GROUPCONTENTS");
            }
            else
            {
                AppsKPILogger.LeavePage("P05_GENRE");
            }

        }

        /// <summary>
        /// Only hides the buttons; the buttons and their tooltips stay built so that
        /// ShowPreAndCloseBt can show them again.
        /// </summary>
        private void HidePreAndCloseBt()
        {
            AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);

            if (null != preIconButton)
            {
                preIconButton.Hide();
            }

            if (null != closeIconButton)
            {
                closeIconButton.Hide();
            }
        }

        /// <summary>
        /// Nothing appears on devices without touch support. The first call builds each holder,
        /// button and tooltip in the order they depend on one another, and later calls only show
        /// them. Flip products get only the previous button.
        /// </summary>
        private void ShowPreAndCloseBt()
        {
            AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);

            if (CommonStatusFunction.IsTouchSupport())
            {

                if (null == preIconButton)
                {
                    //Render PreButton and Tooltip
                    RenderPreLayout();
                    RenderPreButton();
                    RenderPreBtTooltip();
                }
                else
                {
                    preIconButton.Show();
                }

                if (!CommonStatusFunction.IsFlipProduct())
                {
                    //Render CloseButton and Tooltip
                    if (null == closeIconButton)
                    {
                        RnderCloseBtLayout();
                        RenderCloseButton();
                        RenderCloseBtTooltip();
                    }
                    else
                    {
                        closeIconButton.Show();
                    }
                }
            }
        }


        /// <summary>
        /// Subscriptions exist only while the view is shown. The matching removals run in HideView
        /// and DestroyView.
        /// </summary>
        private void AddEventListener()
        {
            RemoveEventListener();
            EventMediator.On("EVENT_SHOW_GROUP", OnShowGroupContent);
            EventMediator.On("EVENT_UPDATE_GROUP", OnUpdateGroupContent);
            EventMediator.On("EVENT_SHOW_GROUP_EMPTY", OnShowGroupEmpty);
            EventMediator.On("EVENT_SHOW_PRE_CLOSE_BUTTON", OnShowPreCloseBt);
            EventMediator.On("MSG_POPUP_PRESS_RETURN", ShowPressReturnPopup);
            EventMediator.On("EVENT_NEED_SHOW_LOADING_ON_ACTIVE", NeedShowLoadingOnActive);
            EventMediator.On("EVENT_SERVER_ERROR_HANDLER_ON_GROUPVIEW", HandleServerErrorOnGroupView);
            EventMediator.On("EVENT_PIN_ACCEPTED", OnPinAccepted);

        }

        private void RemoveEventListener()
        {
            EventMediator.Remove("EVENT_SHOW_GROUP", OnShowGroupContent);
            EventMediator.Remove("EVENT_UPDATE_GROUP", OnUpdateGroupContent);
            EventMediator.Remove("EVENT_SHOW_GROUP_EMPTY", OnShowGroupEmpty);
            EventMediator.Remove("EVENT_SHOW_PRE_CLOSE_BUTTON", OnShowPreCloseBt);
            EventMediator.Remove("MSG_POPUP_PRESS_RETURN", ShowPressReturnPopup);
            EventMediator.Remove("EVENT_NEED_SHOW_LOADING_ON_ACTIVE", NeedShowLoadingOnActive);
            EventMediator.Remove("EVENT_SERVER_ERROR_HANDLER_ON_GROUPVIEW", HandleServerErrorOnGroupView);
            EventMediator.Remove("EVENT_PIN_ACCEPTED", OnPinAccepted);
        }

        /// <summary>
        /// On a server error the app exits only when the model has no data yet; with data already
        /// there the view stays. With no model at all nothing happens.
        /// </summary>
        private void HandleServerErrorOnGroupView(object para)
        {
            AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);
            if (mainGroupViewModel != null)
            {
                AppsLogger.Log("mainGroupViewModel.BDataReady :" + mainGroupViewModel.BDataReady.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                if (mainGroupViewModel.BDataReady)
                {
                    AppsLogger.Log("Data already exists, no need exit this view.", AppsLogger.LogLevel.LOG_ERROR);
                    return;
                }
                EventMediator.Trigger("EVENT_EXIT_APP");
            }
        }

        /// <summary>
        /// When the app becomes active while the current group's data is not yet ready, the loading
        /// indicator is shown again.
        /// </summary>
        private void NeedShowLoadingOnActive(object para)
        {
            AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);

            if (mainGroupViewModel != null)
            {
                AppsLogger.Log("mainGroupViewModel.BDataReady :" + mainGroupViewModel.BDataReady.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                if (!mainGroupViewModel.BDataReady)
                {
                    LoadingView.Instance.ShowLoading();
                }
            }
        }

        private void ShowPressReturnPopup(object para)
        {
            CommonFunctions.DisplayPressReturnPopup();
        }

        /// <summary>
        /// Unsubscribes first so that mediator events no longer reach widgets being disposed, and
        /// detaches the button handlers before disposing each button. Every field is set to null,
        /// so a later RenderView starts from scratch.
        /// </summary>
        public override void DestroyView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log(" DestroyView", AppsLogger.LogLevel.LOG_ERROR);
            RemoveEventListener();

            CommonFunctions.ComponentDispose(groupHeader);
            groupHeader = null;

            CommonFunctions.ComponentDispose(groupHeaderBg);
            groupHeaderBg = null;

            CommonFunctions.ComponentDispose(preBtnLayout);
            preBtnLayout = null;

            if (null != preIconButton)
            {
                if (CommonStatusFunction.IsTouchSupport())
                {
                    preIconButton.TouchEvent -= OnTouchEvent;
                }

                preIconButton.FocusGained -= OnBtFocusGained;
                preIconButton.FocusLost -= OnBtFocusLost;
                preIconButton.KeyEvent -= OnBtKeyEvent;

                CommonFunctions.ComponentDispose(preIconButton);
                preIconButton = null;
            }

            CommonFunctions.ComponentDispose(preBtTooltip);
            preBtTooltip = null;

            if (null != closeIconButton)
            {
                closeIconButton.TouchEvent -= OnTouchEvent;
                closeIconButton.FocusGained -= OnBtFocusGained;
                closeIconButton.FocusLost -= OnBtFocusLost;
                closeIconButton.KeyEvent -= OnBtKeyEvent;

                CommonFunctions.ComponentDispose(closeIconButton);
                closeIconButton = null;
            }

            CommonFunctions.ComponentDispose(closeBtTooltip);
            closeBtTooltip = null;

            // Disposes the grid after detaching its click, list and relayout handlers.
            AppGridViewDispose();

            if (null != noContentButton)
            {
                noContentButton.FocusGained -= OnFocusGained;
            }

            if (null != groupOpenViewLayout)
            {
                CommonFunctions.ComponentDispose(groupOpenViewLayout);
                groupOpenViewLayout = null;
            }

            if (null != groupOpenView)
            {
                CommonFunctions.ComponentDispose(groupOpenView);
                groupOpenView = null;
            }

            // groupParentLayout refers to either the open view layout or the background layout,
            // not to a widget of its own.
            if (null != groupParentLayout)
            {
                CommonFunctions.ComponentDispose(groupParentLayout);
                groupParentLayout = null;
            }

            if (null != groupViewBgLayout)
            {
                CommonFunctions.ComponentDispose(groupViewBgLayout);
                groupViewBgLayout = null;
            }

            base.DestroyView();
        }

        /// <summary>
        /// Resume and pause change no state; the view relies on ShowView and HideView instead.
        /// </summary>
        public override void ResumeView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);
        }

        public override void PauseView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Asks the model for one page of perPageApps items. A request for page 1 first clears
        /// bContentExist, which the content and empty handlers set back to true. mainGroupViewModel
        /// must be non-null here.
        /// </summary>
        private void FetchData(string appId, int page)
        {
            AppsLogger.Log("[FetchData] appId: " + appId + " ,page:" + page.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            //Update bContentExist to false firstly.
            if (page == 1)
            {
                bContentExist = false;
            }
            AppsLogger.Log("mainGroupViewModel:" + mainGroupViewModel?.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            mainGroupViewModel.FetchData(appId, page, perPageApps);
        }

        /// <summary>
        /// Handles EVENT_SHOW_GROUP. It is ignored after DestroyView; otherwise it hides the
        /// loading view, points the grid and title at the current model, builds or reshows the
        /// grid, and moves focus to the first item.
        /// </summary>
        private void OnShowGroupContent(object obj)
        {
            AppsLogger.Log(" OnShowGroupContent", AppsLogger.LogLevel.LOG_ERROR);
            if (null != groupViewBgLayout)
            {
                bContentExist = true;
                LoadingView.Instance.HideLoading();
                RebindModel();
                RenderGridList();
                CommonFunctions.UpdateLayout(this.parentRootLayout, "");
                // The column count is read only on the first entry of each show. Later loads keep
                // the previous value unless OnRelayout or a rotation refreshes it.
                if (isFirstEnterIntoGroupTile)
                {
                    AppsLogger.Log(" First enter into groupView", AppsLogger.LogLevel.LOG_ERROR);
                    UpdatePerLineNum();

                }
                SetDefaultFocus();
                groupViewBgLayout.Show();
            }
        }

        /// <summary>
        /// Handles EVENT_SHOW_PRE_CLOSE_BUTTON by building or showing the header buttons and then
        /// laying the header out again so they appear.
        /// </summary>
        private void OnShowPreCloseBt(object o)
        {
            AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);

            ShowPreAndCloseBt();
            groupHeader.UpdateLayout();
        }

        /// <summary>
        /// Handles EVENT_UPDATE_GROUP. The payload must be a List&lt;object&gt;, otherwise it is
        /// ignored; its items are appended to group 0 through the grid's bridge.
        /// </summary>
        private void OnUpdateGroupContent(object obj)
        {
            AppsLogger.Log(" OnUpdateGroupContent", AppsLogger.LogLevel.LOG_ERROR);

            List<object> dataList = obj as List<object>;
            if (dataList == null)
            {
                return;
            }
            AppsLogger.Log(" DataList.Count:" + dataList.Count, AppsLogger.LogLevel.LOG_ERROR);

            GridBridge gridBridge = this.appGridView.GetBridge() as GridBridge;
            if (gridBridge != null)
            {
                gridBridge.AddData(0, dataList);
            }
        }

        /// <summary>
        /// Replaces any grid with the empty view inside groupParentLayout. ShowView also calls it
        /// directly with null when a cached group has no apps. Focus goes to the no-content button,
        /// whose focus handler speaks the empty-group guidance.
        /// </summary>
        private void OnShowGroupEmpty(object obj)
        {
            AppsLogger.Log(" OnShowGroupEmpty", AppsLogger.LogLevel.LOG_ERROR);
            if (null != groupParentLayout)
            {
                // bContentExist is set to true here too, so an empty group still counts as loaded
                // content.
                bContentExist = true;
                LoadingView.Instance.HideLoading();
                RebindModel();
                AppGridViewDispose();
                RenderEmptyView(groupParentLayout);
                ShowEmptyView();
                CommonFunctions.UpdateLayout(this.parentRootLayout, "");
                if (null != noContentButton)
                {
                    noContentButton.FocusGained += OnFocusGained;
                    StoreFocusController.SetFocus(noContentButton);
                }
                groupViewBgLayout.Show();
            }
        }

        /// <summary>
        /// Builds the grid and binds it to the model's DataList. A second call only shows the
        /// existing grid, which is why CheckResetList disposes the grid when the group's Gamer Pack
        /// flag changes.
        /// </summary>
        private void RenderGridList()
        {
            AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);
            if (null != this.appGridView)
            {
                AppsLogger.Log("appGridView != null Return！!!!!!!", AppsLogger.LogLevel.LOG_ERROR);
                this.appGridView.Show();
                return;
            }
            this.appGridView = new GridViewEx(CommonDefines.GridType.eGridTypeGroupView, "P_GridV_01");
            this.appGridView.Name = "MainGroupView.GridList";
            this.appGridView.BackgroundColor = Color.Transparent;
            this.appGridView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            this.appGridView.LayoutParam.ExpandWidthToUIArea = true;
            this.appGridView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Resizing;
            this.appGridView.DataList = this.mainGroupViewModel.DataList;
            if (DeviceInfo.Instance.IsReversed)
            {
                appGridView.Padding = new Extents((ushort)(OSDDefines.MAIN_GRID_PADDING_LEFT - 5), (ushort)OSDDefines.MAIN_GRID_PADDING_RIGHT,
                    (ushort)OSDDefines.MAIN_GRID_PADDING_TOP, (ushort)OSDDefines.MAIN_GRID_PADDING_BOTTOM);
            }
            else
            {
                appGridView.Padding = new Extents((ushort)OSDDefines.MAIN_GRID_PADDING_LEFT, (ushort)OSDDefines.MAIN_GRID_PADDING_RIGHT,
                (ushort)OSDDefines.MAIN_GRID_PADDING_TOP, (ushort)OSDDefines.MAIN_GRID_PADDING_BOTTOM);
            }
            this.appGridView.RowGap = OSDDefines.MAIN_GRID_ROW_GAP;
            this.appGridView.ColumnGap = OSDDefines.MAIN_GRID_COLUMN_GAP;
            this.appGridView.PressFeedbackEnabled = true;
            this.appGridView.ScrollBarEnable = true;
            if (CommonStatusFunction.IsLFDModel())
            {
                this.appGridView.BounceBackEnabled = false;
            }

			// The bridge is created with the Gamer Pack flag derived from the id, so one grid
			// instance serves only one kind of group.
			bool isGameRentalPack = appId.Contains("GAMERPACK");
			appGridView.CreateBridge(isGameRentalPack, "MainGroupView.GridList");


            // The binding keeps the grid following the model's DataList property. RebindModel
            // redoes it when the model behind the view changes.
            this.appGridView.BindProperty(GridViewEx.BindPropertyType.DATA_LIST, mainGroupViewModel, "DataList");
            this.appGridView.ItemClickEvent += this.OnGridItemPressed;
            this.appGridView.ListEvent += this.OnListEvent;
            this.appGridView.Relayout += OnRelayout;

            this.groupParentLayout.Add(this.appGridView);
               
            if (DeviceInfo.Instance.IsReversed)
            {
                var rootLayout = this.appGridView.GetElement("RootLayout") as Tizen.TV.FLUX.Component.Layout;
                if (rootLayout != null)
                {
                    rootLayout.LayoutParam.ItemGap = 5;
                }
            }
            this.appGridView.UpdateLayout();
            this.groupParentLayout.UpdateLayout();
            // Columns are estimated from the laid-out width. For example, a width of 1000 with
            // items 180 wide and a gap of 20 gives 1000 / 200 = 5. Integer division drops partial
            // columns, and a width of 0 keeps the old value.
            if (appGridView.UnitSize.Width != 0 && OSDDefines.MAIN_APP_ITEM_W != 0)
            {
                columnCount = appGridView.UnitSize.Width / (OSDDefines.MAIN_APP_ITEM_W + OSDDefines.MAIN_GRID_COLUMN_GAP);
            }

        }

        /// <summary>
        /// Scrolls back to the start and focuses item 0 of group 0; with no grid it does nothing.
        /// </summary>
        public void SetDefaultFocus()
        {
            AppsLogger.Log(" SetDefaultFocus", AppsLogger.LogLevel.LOG_ERROR);

            if (null != appGridView)
            {
                appGridView?.ScrollTo(0, 0);
                StoreFocusController.SetListFocus(this.appGridView, 0, 0);
            }
        }

        /// <summary>
        /// Points the grid's data binding at the current mainGroupViewModel, because ShowView may
        /// have switched models when the group changed, and takes the header title from the model.
        /// mainGroupViewModel must be non-null whenever a header exists.
        /// </summary>
        private void RebindModel()
        {
            AppsLogger.Log("appGridView :" + appGridView?.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            if (null != appGridView)
            {
                AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);

                appGridView.UnBindProperty(GridViewEx.BindPropertyType.DATA_LIST);
                appGridView.BindProperty(GridViewEx.BindPropertyType.DATA_LIST, mainGroupViewModel, "DataList");
            }

            if (null != groupHeader)
            {
                groupHeader.Text = mainGroupViewModel.GroupTitle;
            }
        }


        /// <summary>
        /// The grid raises this after its layout changes, which keeps the column count used for
        /// prefetching current.
        /// </summary>
        private void OnRelayout(object sender, EventArgs e)
        {
            AppsLogger.Log("OnRelayout", AppsLogger.LogLevel.LOG_ERROR);
            UpdatePerLineNum();

        }

        private void UpdatePerLineNum()
        {
            AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);

            if (null != appGridView)
            {
                perLineApps = appGridView.SpanCount;
            }

            AppsLogger.Log("PerLineApps :" + perLineApps.ToString(), AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Does nothing when no grid exists, so callers need not check first.
        /// </summary>
        private void AppGridViewDispose()
        {
            AppsLogger.Log(" ", AppsLogger.LogLevel.LOG_ERROR);
            if (null != appGridView)
            {
                appGridView.ItemClickEvent -= this.OnGridItemPressed;
                appGridView.ListEvent -= this.OnListEvent;
                appGridView.Relayout -= OnRelayout;
                CommonFunctions.ComponentDispose(appGridView);
                appGridView = null;
            }
        }

        /// <summary>
        /// Checks whether each id contains "GAMERPACK"; only a change between a Gamer Pack group
        /// and any other group disposes the grid. Example: "A" to "B" keeps the grid, while "A" to
        /// "X_GAMERPACK" disposes it so RenderGridList builds a new bridge. On the first call preID
        /// is the initial empty string.
        /// </summary>
        private void CheckResetList(string preID ,string nextID)
        {
            AppsLogger.Log("preID = " + preID + ", nextID = " + nextID, AppsLogger.LogLevel.LOG_ERROR);
            bool isPreGamerPack = preID.Contains("GAMERPACK");
            bool isNextGamerPack = nextID.Contains("GAMERPACK");
            AppsLogger.Log("preGamerPack = " + isPreGamerPack.ToString() + ", nextGamerPack = " + isNextGamerPack.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            
            if (isPreGamerPack != isNextGamerPack)
            {
                AppGridViewDispose();
            }
        }

        /// <summary>
        /// Decides whether moving focus to toItemIndex should fetch the next page. That page is
        /// returned in page, which is -1 when no fetch is needed.
        /// </summary>
        private bool NeedToGetNewPage(int toItemIndex, out int page)
        {
            AppsLogger.Log("toItemIndex = " + toItemIndex.ToString() + ",LastPage = " + mainGroupViewModel.LastPage.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            page = -1;
            if (toItemIndex > 0)
            {
                //Fetch new data when the remaining items of the loaded pages fall within the prefetch range.
                int remainItems = (mainGroupViewModel.CurrentPage * perPageApps - toItemIndex - 1);
                // Loaded items number CurrentPage * 99, and remainItems counts those after the
                // target, so a fetch fires while between 12 and 15 rows remain. With perLineApps 5
                // and CurrentPage 1, remainItems = 98 - toItemIndex must lie in [60, 75):
                // toItemIndex 24 through 38 triggers page 2, and 39 does not. Jumping past the
                // window in one move, a fetch already running, or being on the last page skips the
                // fetch.
                if (remainItems >= 3 * perLineApps * 4
                    && remainItems < 3 * perLineApps * 5
                    && !mainGroupViewModel.IsFetching
                    && mainGroupViewModel.CurrentPage < mainGroupViewModel.LastPage)
                {
                    //start new page
                    page = mainGroupViewModel.CurrentPage + 1;
                    AppsLogger.Log("get more page:" + page.ToString() + " toItemIndex:" + toItemIndex.ToString() + " remainItems:" + remainItems.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    return true;
                }
            }

            //not need request 
            return false;

        }

        /// <summary>
        /// Repeat-key handling is subscribed only while a scroll is running. On a focus change the
        /// handler speaks the item and, for forward moves only, asks NeedToGetNewPage whether to
        /// load the next page.
        /// </summary>
        private void OnListEvent(object sender, ListBase.ListEventArgs e)
        {
            AppsLogger.Log("ListEventType : " + e.EventType.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            if (e.EventType == ListBase.ListEventType.ScrollStarted)
            {
                RepeatKeyManager.Instance.RepeatKeyEvent += this.OnRepeatKeyEvent;
            }
            else if (e.EventType == ListBase.ListEventType.ScrollFinished)
            {
                RepeatKeyManager.Instance.RepeatKeyEvent -= this.OnRepeatKeyEvent;
            }
            else if (e.EventType == ListBase.ListEventType.FocusChanged)
            {
                PlayVoideGuide(e);

                // param[1] is read as the item index that focus leaves, and param[3] as the item
                // index it reaches.
                int fromItemIndex = e.param[1];
                int toItemIndex = e.param[3];

                AppsLogger.Log("fromItemIndex = " + fromItemIndex.ToString() + "toItemIndex = " + toItemIndex.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                AppsLogger.Log("totalIndex = " + toItemIndex.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                int page;
                if (fromItemIndex < toItemIndex && toItemIndex > 0 && NeedToGetNewPage(toItemIndex, out page))
                {
                    FetchData(appId, page);
                }
            }
        }

        /// <summary>
        /// While a key is held, the grid is registered as the repeat-key target. On release that is
        /// cleared, and each currently loaded item view is loaded again with the data the bridge
        /// holds at its position.
        /// </summary>
        private void OnRepeatKeyEvent(object sender, RepeatKeyManager.RepeatKeyEventArgs e)
        {
            AppsLogger.Log(e.EventType.ToString() ?? "", AppsLogger.LogLevel.LOG_ERROR);
            if (null == appGridView)
            {
                return;
            }
            if (e.EventType == RepeatKeyManager.EventType.Start)
            {
                CommonFunctions.SetResponseRepeatKeyObject(appGridView);
            }
            else if (e.EventType == RepeatKeyManager.EventType.Stop)
            {
                CommonFunctions.SetResponseRepeatKeyObject(null);
                List<ListBase.Item> loadedItems = appGridView.GetLoadedItems();
                AppsLogger.Log("GetLoadedItems().Count : " + loadedItems?.Count, AppsLogger.LogLevel.LOG_ERROR);
                if (loadedItems != null)
                {
                    foreach (var item in loadedItems)
                    {
                        GridAppItemView slp = item.ItemView as GridAppItemView;
                        ListItemModel data = appGridView.Bridge?.GetData(item.GroupIndex, item.ItemIndex) as ListItemModel;
                        if (null != slp && null != data)
                        {
                            slp.LoadItem(data);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Speaks the focused item only when TTS is on. The second entry of e.data must be a
        /// GridAppItemView; if it is not, the method ends without speaking.
        /// </summary>
        private void PlayVoideGuide(ListBase.ListEventArgs e)
        {
            AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);
            if (null == e)
            {
                return;
            }

            if (DeviceInfo.Instance.TTSOn)
            {
                var currentFocus = ((object[])e.data)[1] as GridAppItemView;
                AppsLogger.Log("currentFocus : " + currentFocus);
                if (null == currentFocus)
                {
                    return;
                }
                string appID = currentFocus.GetAppID();
                AppsLogger.Log("app id ~~~ : " + appID, AppsLogger.LogLevel.LOG_ERROR);
                // Fetches the model again with the same key ShowView uses, so the spoken count and
                // title match the current group.
                mainGroupViewModel = ViewModelContainer.GetViewModel(ViewName, this, appId) as MainGroupViewModel;
                string group_count = StoreResources.GetText("COM_SID_POPUP_WIDGET_SHOW_GUIDE").Replace("{0}", mainGroupViewModel?.TotalApps.ToString());
                string groupTitle = mainGroupViewModel?.GroupTitle;
                string appTitle = currentFocus.MainText;
                AppsLogger.Log("GroupViewItemCount ~~ " + group_count, AppsLogger.LogLevel.LOG_ERROR);
                AppsLogger.Log("appTitle ~~~ " + appTitle, AppsLogger.LogLevel.LOG_ERROR);

                string voiceText = "";
                // param[3] is zero-based, so the first item is spoken as 1.
                int index = e.param[3] + 1;
                // The first focus after a show adds the group title, the total count and, for
                // installed apps, an installed marker. Later focuses speak only the app title.
                if (isFirstEnterIntoGroupTile)
                {
                    isFirstEnterIntoGroupTile = false;
                    if (WasWrapper.IsInstalledApp(appID))
                    {
                        voiceText = $"{groupTitle},{group_count},{appTitle},{StoreResources.GetText("COM_TV_SID_INSTALLED")}, ";
                    }
                    else
                    {
                        voiceText = $"{groupTitle},{group_count},{appTitle},";
                    }
                }
                else
                {
                    voiceText = $"{appTitle},";
                }
                // Every message ends with the position: the index, the localized "of" text and the
                // count text.
                voiceText = voiceText + $"{index} {StoreResources.GetText("COM_SID_ACCESSIBILITY_CAAPR_OF")} {group_count}";
                AppsLogger.Log("columnCount : " + columnCount.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                if(columnCount > 0)
                {
                    // Row and column are 1-based. With 6 columns, index 13 gives 13 % 6 = 1, so
                    // the row is 13 / 6 + 1 = 3 and the column is 1. Index 12 divides evenly and
                    // gives row 2, column 6.
                    int row = index % columnCount == 0 ? index / columnCount : (index / columnCount) + 1;
                    int column = index % columnCount == 0 ? columnCount : index % columnCount;
                    if(row != 0)
                    {
                        voiceText = voiceText + $",{StoreResources.GetText("LFD_SID_COLOR_ROW")} {row},{StoreResources.GetText("LFD_SID_COLOR_COLUMN")} {column}";
                    }
                }
                VoiceGuideMgr.Instance.VoiceGuide(voiceText);
                AppsLogger.Log("voiceText ~~~ " + voiceText, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Focus handler of the no-content button. With TTS on, the first focus speaks the group
        /// title, the no-content text and the button label; with TTS off it only clears the
        /// first-entry flag.
        /// </summary>
        private void OnFocusGained(object sender, EventArgs e)
        {
            AppsLogger.Log("isFirstEnterIntoGroupTile = " + isFirstEnterIntoGroupTile.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            if (DeviceInfo.Instance.TTSOn)
            {
                StringBuilder sb = new StringBuilder();
                if (isFirstEnterIntoGroupTile)
                {
                    isFirstEnterIntoGroupTile = false;
                    sb.Append(mainGroupViewModel.GroupTitle).Append(",")
                        .Append(StoreResources.GetText("TV_SID_NO_CONTENT_FOUND")).Append(", ");
                    sb.Append(noContentButton.Text).Append(",")
                        .Append(StoreResources.GetText("TV_SID_BUTTON"));
                    VoiceGuideMgr.Instance.VoiceGuide(sb.ToString());
                }
            }
            else
            {
                isFirstEnterIntoGroupTile = false;
            }
        }


        /// <summary>
        /// Key handler on the background layout; returning true consumes the key. Only key-down
        /// events are handled, so key-up always falls through with false.
        /// </summary>
        private bool OnKeyPressed(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);

            if (e.Key.State == Key.StateType.Down)
            {
                AppsLogger.Log("keyEventHandler : " + e.Key.KeyPressedName + " KeyCode:" + e.Key.KeyCode.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                if (e.Key.KeyPressedName == "XF86Back")
                {
                    
                    // With a single entry in the router's list there is nothing to go back to: LFD
                    // models navigate to MainView and other models ask the app to hide. Otherwise
                    // the router goes back.
                    if (Router.GetInstance().GetListCount() == 1)
                    {
                        if (CommonStatusFunction.IsLFDModel())
                        {
                            AppsLogger.Log("return to MainView", AppsLogger.LogLevel.LOG_ERROR);
                            ViewInfo viewInfo = new ViewInfo();
                            viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
                            Router.GetInstance().Navigate("MainView", viewInfo);
                        }
                        else
                        {
                            AppsLogger.Log("return to Apps Tab", AppsLogger.LogLevel.LOG_ERROR);
                            Tizen.TV.Service.Flux.SAF.EventMediator.Trigger("EVENT_HIDE_APP");
                        }
                    }
                    else
                    {
                        Router.GetInstance().Back();
                    }
                    return true;
                }
                else if (e.Key.KeyPressedName.Equals("Down")
                         || e.Key.KeyPressedName.Equals("Up")
                         || e.Key.KeyPressedName.Equals("Left")
                         || e.Key.KeyPressedName.Equals("Right")
                    )
                {
                    // Arrow keys are left unconsumed so that the focused widgets can move focus.
                    return false;
                }
                else if (e.Key.KeyPressedName.Equals("XF86Exit")
                         && CommonStatusFunction.IsAppsTabSupport())
                {
                    AppController.IsTerminate = true;
                    return true;
                }
                else if (CommonStatusFunction.IsAppsTabSupport())
                {
                    // When the apps tab is supported, every other key-down goes to
                    // QuickKeyController and is consumed. Without that support such keys fall
                    // through.
                    AppsLogger.Log("QuickKeyController", AppsLogger.LogLevel.LOG_ERROR);
                    QuickKeyController.Instance.ProcessKey(e.Key.KeyPressedName, e.Key.Time);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reacts only when the accepted id matches the last pressed item, and then defers
        /// navigation through a short timer. model must already have been set by OnGridItemPressed.
        /// </summary>
        private void OnPinAccepted(object o)
        {
            AppsLogger.Log("OnPinAccepted:" + o);
            if (model.Id == o?.ToString())
            {
                pinAccepted = true;
                StartTimer();
            }
        }

        /// <summary>
        /// Stops any earlier timer first, so only one navigation is ever pending. The default delay
        /// is 10 ms.
        /// </summary>
        private void StartTimer(uint millisecond = 10)
        {
            StopTimer();
            AppsLogger.Log("CreateTimer! " + millisecond);
            groupNavigateDetailTimer = new Timer(millisecond);
            groupNavigateDetailTimer.Tick += NavigateToDetailTimeTick;
            groupNavigateDetailTimer.Start();
        }

        private void StopTimer()
        {
            AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);

            if (groupNavigateDetailTimer != null)
            {
                groupNavigateDetailTimer.Stop();
                groupNavigateDetailTimer.Tick -= NavigateToDetailTimeTick;
                this.groupNavigateDetailTimer.Dispose();
                groupNavigateDetailTimer = null;
            }
        }

        /// <summary>
        /// Returning false stops the timer after one tick, so navigation happens only once.
        /// </summary>
        private bool NavigateToDetailTimeTick(object source, EventArgs e)
        {
            AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);
            GroupNavigateToDetail();
            return false;
        }

        /// <summary>
        /// Builds two parameters. The current one records the grid, the group id and the pressed
        /// indexes so ShowView can restore focus on return; the navigate one carries the pressed
        /// app's id for DetailView. pinAccepted is cleared afterwards so the PIN popup can appear
        /// again.
        /// </summary>
        private void GroupNavigateToDetail()
        {
            AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);

            ViewInfo viewInfo = new ViewInfo();
            viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
            viewInfo.currentViewInfo.FocusWidget = appGridView;

            AppsViewInfo currentViewInfo = new AppsViewInfo();
            currentViewInfo.FocusWidget = appGridView;
            currentViewInfo.AppID = appId;
            currentViewInfo.FocusWidgetGroupIndex = groupIndex;
            currentViewInfo.FocusWidgetItemIndex = itemIndex;

            AppsViewInfo viewInfoApp = new AppsViewInfo();
            viewInfoApp.AppID = model.Id;


            viewInfo.currentViewInfo.Parameter = currentViewInfo;
            viewInfo.navigateViewInfo.Parameter = viewInfoApp;
            viewInfo.navigateViewInfo.ViewID = "DetailView";
            Router.GetInstance().Navigate("DetailView", viewInfo);
            pinAccepted = false;
        }

        /// <summary>
        /// Does nothing without a network. Otherwise it records the pressed position and item and
        /// logs a KPI event for category or genre groups. It then launches an installed Gamer Pack
        /// app, shows the PIN popup for an age-locked item, or opens DetailView.
        /// </summary>
        private void OnGridItemPressed(object sender, ListBase.ItemClickEventArgs e)
        {
            AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);

            if (!NetWorkWrapper.CheckNetWork(StoreFocusController.GetCurrentFocus()))
                return;

            groupIndex = e.GroupIndex;
            itemIndex = e.ItemIndex;


            // Missing bridge data, or data of another type, ends the press here before any KPI
            // entry is written.
            model = appGridView.Bridge?.GetData(e.GroupIndex, e.ItemIndex) as ListItemModel;
            if (null == model)
            {
                return;
            }
            JsonData kpiData = new JsonData();
            if (categoryType == "CATEGORY")
            {
                kpiData["appid"] = model.Id;
                // KPI positions are 1-based: item index 0 is logged as "1".
                kpiData["appposition"] = (e.ItemIndex + 1).ToString();
                kpiData["app_sum"] = mainGroupViewModel.TotalApps.ToString();
                kpiData["grouptitle"] = mainGroupViewModel.GroupTitle;

                AppsKPILogger.AddEventLog(CommonDefines.KPIEventId.GROUPAPPCLICK.ToString(), kpiData);
            }
            else if (categoryType == "GENRE")
            {
                kpiData["appid"] = model.Id;
                kpiData["appposition"] = (e.ItemIndex + 1).ToString();
                kpiData["app_sum"] = mainGroupViewModel.TotalApps.ToString();
                kpiData["genretitle"] = mainGroupViewModel.GroupTitle;
                AppsKPILogger.AddEventLog(CommonDefines.KPIEventId.GENREAPPCLICK.ToString(), kpiData);

            }

            //Installed Gamer Pack apps are launched directly
            if (appId.Contains("GAMERPACK") && WasWrapper.IsInstalledApp(model.Id))
            {
                LaunchWrapper.LaunchApp(model.Id, model.ContentId);
                return;
            }

            // For locked items the PIN popup is shown unless a PIN was just accepted and
            // navigation is still pending. In both cases the press ends here, and OnPinAccepted
            // does the navigation.
            if (BrazilLockController.Instance.IsNeedShowLockImage(model.limitedAge))
            {
                if (pinAccepted)
                {
                    //there time to navigate to another view

                    AppsLogger.Log("fix pinAccepted,it need time to navigate to detail,if quick click, it show pin pop up again");
                }
                else
                {
                    // The pressed indexes are stored on the focused widget, which is then passed
                    // to the popup.
                    FluxViewEx currentWidget = (FluxViewEx)StoreFocusController.GetCurrentFocus();
                    currentWidget.FocusWidgetGroupIndex = e.GroupIndex;
                    currentWidget.FocusWidgetItemIndex = e.ItemIndex;
                    JsonData data = new JsonData();
                    data["popupType"] = Convert.ToInt32(CommonDefines.PopupType.PinPopup);
                    data["title"] = model.MainText;
                    data["appId"] = model.Id;
                    data["limitAge"] = model.limitedAge;

                    PopupController.ShowPopup(CommonDefines.PopupType.PinPopup, currentWidget, data, null);
                }
                return;
            }
            GroupNavigateToDetail();
        }

        /// <summary>
        /// Acts only when the first touch point is released. The button name picks close or
        /// previous, and that button's tooltip is hidden first. Any release on a button is
        /// consumed, even one with an unknown name.
        /// </summary>
        private bool OnTouchEvent(object source, Tizen.NUI.BaseComponents.View.TouchEventArgs e)
        {
            AppsLogger.Log("source :" + source);
            ButtonBasicIcon view = source as ButtonBasicIcon;
            if (null == view)
            {
                return false;
            }

            if (e.Touch.GetState(0) == PointStateType.Up)
            {
                AppsLogger.Log(view.Name ?? "", AppsLogger.LogLevel.LOG_ERROR);

                switch (view.Name)
                {
                    case "GroupCloseButton":
                        if (null != closeBtTooltip)
                        {
                            closeBtTooltip.Hide();
                        }
                        OnCloseButtonClicked();
                        break;
                    case "GroupPreButton":
                        if (null != preBtTooltip)
                        {
                            preBtTooltip.Hide();
                        }
                        OnPreButtonClicked();
                        break;
                }

                return true;
            }

            return false;
        }


        /// <summary>
        /// Return and KP_Enter activate the header buttons on key release. Other keys and key-down
        /// events are not consumed.
        /// </summary>
        private bool OnBtKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            AppsLogger.Log("source :" + source);
            ButtonBasicIcon view = source as ButtonBasicIcon;
            if (null == view)
            {
                return false;
            }

            if (e.Key.State == Key.StateType.Up)
            {
                if ((e.Key.KeyPressedName == "Return") || e.Key.KeyPressedName.Equals("KP_Enter"))
                {
                    AppsLogger.Log(view.Name ?? "", AppsLogger.LogLevel.LOG_ERROR);

                    switch (view.Name)
                    {
                        case "GroupCloseButton":
                            OnCloseButtonClicked();
                            break;
                        case "GroupPreButton":
                            OnPreButtonClicked();
                            break;
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Asks PopupController for a message box with a fixed type value and the touch flag;
        /// nothing is closed here.
        /// </summary>
        private void OnCloseButtonClicked()
        {
            AppsLogger.Log("OnCloseButtonClicked", AppsLogger.LogLevel.LOG_ERROR);
            JsonData data = new JsonData();
            data["msgBoxType"] = 40;
            data["preTouch"] = "true";
            PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, data);
        }

        /// <summary>
        /// Fires EVENT_MOUSE_CLICK, then goes back like the Back key. With one router entry it
        /// destroys this view and exits on the SDK emulator, or navigates to MainView elsewhere;
        /// otherwise the router goes back.
        /// </summary>
        private void OnPreButtonClicked()
        {
            AppsLogger.Log("OnPreButtonClicked", AppsLogger.LogLevel.LOG_ERROR);

            EventMediator.Trigger("EVENT_MOUSE_CLICK");

            if (Router.GetInstance().GetListCount() == 1)
            {
                AppsLogger.Log("deeplink group -> exit:", AppsLogger.LogLevel.LOG_ERROR);

                if (CommonStatusFunction.IsSDKEmulator())
                {
                    // Avoid app terminated by exit app event in MainView on emulator.
                    DestroyView();

                    // Exit
                    EventMediator.Trigger("EVENT_EXIT_APP");
                }
                else
                {
                    ViewInfo viewInfo = new ViewInfo();
                    viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
                    Router.GetInstance().Navigate("MainView", viewInfo);
                }
            }
            else
            {
                Router.GetInstance().Back();
            }

        }

        /// <summary>
        /// When TTS is on, speaks the tooltip label of the focused header button. Without a tooltip
        /// the text is null.
        /// </summary>
        private void OnBtFocusGained(object sender, EventArgs e)
        {
            AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);
            ButtonBasicIcon view = sender as ButtonBasicIcon;
            if (null == view)
            {
                return;
            }

            string voiceText = "";
            switch (view.Name)
            {
                case "GroupCloseButton":
                    voiceText = closeBtTooltip?.Label;
                    break;
                case "GroupPreButton":
                    voiceText = preBtTooltip?.Label;
                    break;
            }

            if (DeviceInfo.Instance.TTSOn)
            {
                VoiceGuideMgr.Instance.VoiceGuide(voiceText);
            }
        }

        private void OnBtFocusLost(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Records the title and app count as page options for the category or genre page. Any
        /// exception, such as one from a missing model, is logged and ignored, so HideView carries
        /// on.
        /// </summary>
        public override void UpdateKPIOption()
        {
            try
            {
                AppsLogger.Log(AppsLogger.LogLevel.LOG_ERROR);
                JsonData kpiData = new JsonData();
                kpiData["title"] = groupHeader?.Text;
                kpiData["app_sum"] = mainGroupViewModel.TotalApps.ToString();
                if (categoryType == "CATEGORY")
                {
                    AppsKPILogger.SetPageOptionD("P04_GROUPCONTENTS", kpiData);
                }
                if(categoryType == "GENRE")
                {
                    AppsKPILogger.SetPageOptionD("P05_GENRE", kpiData);
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("e = " + e.Message);
            }
        }
    }
}
