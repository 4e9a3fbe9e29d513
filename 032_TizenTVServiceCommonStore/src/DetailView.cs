/*
 * Shows the store detail page for one app and keeps it in step with install activity. ShowView
 * resolves the app ID from the navigation parameters, registers event handlers and either reuses
 * valid view-model data or fetches it; the EVENT_SHOW_DETAIL handler then builds four section
 * layouts under a shared parent and renders the info, button, description and list sub-views into
 * them. RenderView must run first, because it creates the background layout and chooses the parent
 * layout the sections are added to. Download, install, rating and activation events update the
 * buttons, progress bar and rating for the current app ID. HideView undoes ShowView's
 * registrations, and DestroyView disposes the components.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using static Tizen.TV.Service.CommonStore.CommonDefines;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Page controller for one app's detail screen. The fields appId, viewInfo and
    /// isBackFromRelated carry state between ShowView, the event handlers and the back-key path, so
    /// those handlers act on whichever app was shown most recently.
    /// </summary>
    public class DetailView : BaseView
    {
        /// <summary>
        /// Exposes the app ID last resolved by ShowView; it stays an empty string until ShowView
        /// finds one.
        /// </summary>
        public string AppId => appId;

        /// <summary>
        /// Root container taken from the navigation parent in RenderView; it is null when that
        /// parent is not a MainRoot, and DestroyView disposes it only in common-detail mode.
        /// </summary>
        private MainRoot detailRootLayout;
        private Layout detailBgLayout;
        /// <summary>
        /// Section containers created lazily by the Render*Layout methods; after the first build
        /// they are reused, and DestroyView sets them back to null so the next render recreates
        /// them.
        /// </summary>
        private Layout InfoLayout;
        private Layout buttonLayout;
        private Layout descLayout;

        /// <summary>
        /// ViewInfo from the latest RenderView or ShowView call; ShowView overwrites it even with
        /// null, and focus restore and back-key handling read currentViewInfo from it.
        /// </summary>
        private ViewInfo viewInfo;

        private DetailInfoView infoView;
        private DetailViewModel detailViewModel;
        private DetailButtonView buttonView;
        private DetailDescriptionView detailDescriptionView;
        private DetailListView listView;

        /// <summary>
        /// Vertical scroll container that hosts the list sub-view; its key handler drives the wheel
        /// jumps between the screenshot list and the detail list.
        /// </summary>
        private ScrollView listScrollView;
        private string appId = "";

        /// <summary>
        /// Set when leaving through the related list (back key or mouse click) or a deeplink, and
        /// consumed and cleared by the next ShowView to decide where the app ID comes from.
        /// </summary>
        private bool isBackFromRelated;
        /// <summary>
        /// Used only on flip products: an OpenView inside the background layout, holding a
        /// fixed-size layout that then serves as the section parent.
        /// </summary>
        private OpenView detailOpenView;
        private Layout detailOpenViewLayout;
        /// <summary>
        /// Container that the four section layouts are added to: detailOpenViewLayout on flip
        /// products, otherwise detailBgLayout.
        /// </summary>
        private Layout detailParentLayout;

        public DetailView() : base()
        {
            ViewName = "DetailView";
        }

        /// <summary>
        /// Builds the page shell. With a viewInfo it stores it and adds a transparent full-size
        /// horizontal background layout to the MainRoot parent. Called without one, it keeps the
        /// existing layouts but still recomputes the parent choice.
        /// </summary>
        public override void RenderView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("[DetailView] RenderView!");
            if (viewInfo != null)
            {
                this.viewInfo = viewInfo;
                detailRootLayout = viewInfo.navigateViewInfo.ParentView as MainRoot;
                detailBgLayout = new Layout(LayoutTypes.LinearHorizontal)
                {
                    BackgroundColor = Color.Transparent,
                    LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.FillToParent,
                    ExpandWidthToUIArea = true,
                    ItemGap = 0
                },
                    Name = "DetailBgLayout"
                };
                // The null-conditional skips attaching when the navigation parent was not a
                // MainRoot; the background layout then exists but sits in no tree.
                detailRootLayout?.Add(detailBgLayout);
            }
            if (CommonStatusFunction.IsFlipProduct())
            {
                CreatedetailOpenView();
            }

            // The section layouts are always added to detailParentLayout, so this choice decides
            // whether the page content sits inside the flip OpenView or directly in the background
            // layout.
            detailParentLayout = CommonStatusFunction.IsFlipProduct() ? detailOpenViewLayout : detailBgLayout;
        }

        /// <summary>
        /// Creates the flip OpenView and its inner fixed-size layout. Each part is built only if it
        /// is still null, so repeated RenderView calls reuse them. If detailBgLayout is null, the
        /// null-conditional Add leaves the OpenView unattached.
        /// </summary>
        private void CreatedetailOpenView()
        {
            AppsLogger.Log("");
            if (null == detailOpenView)
            {
                detailOpenView = new OpenView("C_OpenView_02")
                {
                    Name = "detailOpenView",
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                        HeightResizePolicy = ResizePolicyTypes.FillToParent
                    }
                };
                detailBgLayout?.Add(detailOpenView);
            }
            if (null == detailOpenViewLayout)
            {
                // Sized with the flip window constants and fixed resize policies, so this
                // container does not follow its parent's size as the background layout does.
                detailOpenViewLayout = new Layout(LayoutTypes.LinearHorizontal)
                {
                    Name = "detailopenViewLayout",
                    BackgroundColor = Color.Transparent,
                    UnitSize = new UnitSize(OSDDefines.WINDOW_SCREEN_APPS_W_FLIP, OSDDefines.WINDOW_SCREEN_APPS_H_FLIP),
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.Fixed,
                        HeightResizePolicy = ResizePolicyTypes.Fixed
                    }
                };
                detailOpenView?.Add(detailOpenViewLayout);
            }
        }

        /*
         * One OpenView will be shared with many views, so we need to update and show UI after OpenView is ready.
         */
        public override void ShowView(ViewInfo viewInfo = null)
        {
            // Re-shows the background layout hidden by HideView and lets the root re-check its
            // angle before content is shown.
            AppsLogger.Log("show detail view");
            if (detailBgLayout != null)
            {
                detailBgLayout.Show();
                detailRootLayout.CheckAngleChange();
            }

            // Replaces the stored ViewInfo unconditionally; SetFocusByViewInfo and the back-key
            // handler later read currentViewInfo from it.
            this.viewInfo = viewInfo;
            // The loading indicator stays up until OnShowDetailView or HideView hides it.
            LoadingView.Instance.ShowLoading();
            if (viewInfo?.navigateViewInfo.Parameter != null)
            {
                if(viewInfo.navigateViewInfo.Parameter is AppsViewInfo appsViewInfo)
                {
                    // The app ID normally comes from the navigation parameter. If that parameter
                    // is not an AppsViewInfo, appId keeps its previous value.
                    appId = appsViewInfo.AppID;
                    AppsLogger.Log("this.appId = " + appId);
                    // When the navigation parameter carries a null AppID, the current view's AppID
                    // is used instead. Example: navigate AppID null and current AppID "A" gives
                    // appId "A"; if both are null, appId becomes null.
                    if(appsViewInfo.AppID == null)
                    {
                        if(viewInfo.currentViewInfo?.Parameter is AppsViewInfo orgViewInfo && orgViewInfo.AppID != null)
                        {
                            appId = orgViewInfo.AppID;
                            AppsLogger.Log("isBackFrom Setting this.appId = "+ appId);
                        }
                    }                   
                }
            }

            AppsLogger.Log("isBackFromRelated:" + isBackFromRelated.ToString());
            // After leaving through the related list or a deeplink, the current view's parameter
            // names the app to return to, so its AppID overrides the one resolved above. The flag
            // is cleared whether or not a usable AppID was found.
            if (isBackFromRelated)
            {
                if (viewInfo?.currentViewInfo != null && viewInfo.currentViewInfo.Parameter != null)
                {
                    AppsLogger.Log("isBackFromRelated viewInfo.currentViewInfo.focusWidgetID = " + viewInfo.currentViewInfo.focusWidgetID);
                    if (viewInfo.currentViewInfo.focusWidgetID == "DetailView.ReleatedList" ||
                        viewInfo.currentViewInfo.focusWidgetID == "deeplink")
                    {
                        AppsViewInfo appsViewInfo = viewInfo.currentViewInfo.Parameter as AppsViewInfo;
                        if (appsViewInfo != null && appsViewInfo.AppID != null)
                        {
                            appId = appsViewInfo.AppID;
                            AppsLogger.Log("isBackFromRelated this.appId = " + appId);
                        }
                    }
                }

                isBackFromRelated = false;
            }

            // Subscribed before the data check below, because the cached-data branch triggers this
            // event synchronously and the fetch branch relies on it being triggered once data
            // arrives.
            EventMediator.On("EVENT_SHOW_DETAIL", OnShowDetailView);
            if (detailBgLayout != null)
            {
                // HideView detaches this handler, so ShowView and HideView are expected to
                // alternate.
                detailBgLayout.KeyEvent += KeyEventHandler;
            }
            AddEventListener();

            AppsLogger.Log("old.appId:" + detailViewModel?.AppID + " ,new.appId:" + appId);

            // Hides a progress bar left over from an earlier app once this app is no longer
            // installing; OnInstallEvent shows it again while progress events arrive.
            if (!WasWrapper.IsInstallingApp(appId))
            {
                if (infoView?.InstallProgressBar != null)
                {
                    infoView.InstallProgressBar.Hide();
                }
            }

            // The container is queried with ViewName, this view and appId. If its model already
            // holds valid data the page renders at once; otherwise RequestData fetches it and
            // rendering waits for EVENT_SHOW_DETAIL.
            detailViewModel = ViewModelContainer.GetViewModel(ViewName, this, appId) as DetailViewModel;
            AppsLogger.Log("detailViewModel.DataValid = " + detailViewModel?.DataValid);
            if (detailViewModel != null && detailViewModel.DataValid)
            {
                EventMediator.Trigger("EVENT_SHOW_DETAIL", null);
            }
            else
            {
                AppsLogger.Log("[Perf][Appstore Detail Exclude] Start");
                
                RequestData(appId);
            }
            AppsLogger.Log("show detail view end");

            // Page-entry KPI. appstatus_before is the string "true" when WasWrapper returns app
            // info for this ID, else "false". UpdateKPIOption later records the matching
            // appstatus_after.
            JsonData kpiOption = new JsonData();
            kpiOption["appid"] = appId;
            kpiOption["appstatus_before"] = (WasWrapper.GetAppInfo(appId) != null ? "true" : "false");
            AppsKPILogger.EnterPage("P03_DETAIL", kpiOption);
        }

        public override void HideView(ViewInfo viewInfo = null)
        {
            // Undoes ShowView: it records the leave-time KPI, cancels any pending fetch, removes
            // the event and key handlers, and hides the sub-views and background. The sub-views
            // are hidden but kept, so the next render calls their ShowView instead of rebuilding
            // them.
            AppsLogger.Log("[DetailView] HideView");
            // Runs before LeavePage below, so the after-state options are set on the page before
            // it is closed.
            UpdateKPIOption();

            CommonOperation.DetailShowErrorPopup = false;
            // Marks the page as having no rendered content; RenderAndShowDetailView sets it back
            // to true.
            bContentExist = false;
            // Cancelling the fetch keeps a late result from raising EVENT_SHOW_DETAIL after this
            // view has been hidden, and its handler is removed just below.
            detailViewModel.CancelFetch();
            detailViewModel.RemoveEventListener();
            EventMediator.Remove("EVENT_SHOW_DETAIL", OnShowDetailView);
            RemoveEventListener();

            if (detailBgLayout != null)
            {
                detailBgLayout.KeyEvent -= KeyEventHandler;
            }
            infoView?.HideView();
            detailDescriptionView?.HideView();
            buttonView?.HideView();
            listView?.HideView();
            LoadingView.Instance.HideLoading();

            if (detailBgLayout != null)
            {
                detailBgLayout.Hide();
            }
            AppsKPILogger.LeavePage("P03_DETAIL");
            AppsLogger.Log("[DetailView] HideView End!");
        }

        public override void PauseView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("");
        }

        public override void ResumeView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("");
        }

        /// <summary>
        /// Tears the page down when the root layout exists. HideView runs first so every handler is
        /// unregistered before components are disposed. Sub-views are destroyed, then the scroll
        /// view, the flip containers and the parent layout, and the root is disposed only in
        /// common-detail mode.
        /// </summary>
        public override void DestroyView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("[DetailView] DestroyView");
            CommonOperation.DetailShowErrorPopup = false;
            if (detailRootLayout != null)
            {
                HideView(null);

                if (infoView != null)
                {
                    infoView.DestroyView();
                    infoView = null;
                }
                if (buttonView != null)
                {
                    buttonView.DestroyView();
                    buttonView = null;
                }
                if (detailDescriptionView != null)
                {
                    detailDescriptionView.DestroyView();
                    detailDescriptionView = null;
                }
                if (listView != null)
                {
                    listView.DestroyView();
                    listView = null;
                }
                if (listScrollView != null)
                {
                    // Detached before disposal so the disposed scroll view no longer routes keys
                    // to OnScrollWheelEvent.
                    listScrollView.KeyEvent -= OnScrollWheelEvent;
                    CommonFunctions.ComponentDispose(listScrollView);
                    listScrollView = null;
                }
                if (detailOpenViewLayout != null)
                {
                    CommonFunctions.ComponentDispose(detailOpenViewLayout);
                    // On flip products the parent is this same layout, so clearing the reference
                    // here keeps the parent step below from disposing it a second time.
                    if (detailParentLayout == detailOpenViewLayout)
                    {
                        detailParentLayout = null;
                    }
                    detailOpenViewLayout = null;
                }
                if (detailOpenView != null)
                {
                    CommonFunctions.ComponentDispose(detailOpenView);
                    detailOpenView = null;
                }
                // Reached with a live reference only on non-flip products, where the parent is
                // detailBgLayout.
                if (detailParentLayout != null)
                {
                    CommonFunctions.ComponentDispose(detailParentLayout);
                    detailParentLayout = null;
                }
                // The section layouts were children of the disposed parent; they are only dropped
                // here so the next render builds fresh ones.
                InfoLayout = null;
                buttonLayout = null;
                descLayout = null;
                if (CommonStatusFunction.IsCommonDetail)
                {
                    AppsLogger.Log("Destroy RootLayout");
                    CommonFunctions.ComponentDispose(detailRootLayout);
                    detailRootLayout = null;
                }
            }
        }

        /// <summary>
        /// Starts the view-model fetch for the app, then stores the app ID under
        /// MEMORY_WAS_NOFITY_APPID through vconf. Beta-test apps return before that write, so the
        /// stored ID is left unchanged for them.
        /// </summary>
        private void RequestData(string appId)
        {
            AppsLogger.Log("[DetailView] RequestData");
            detailViewModel.Fetch(appId);
            if (BetaTestDataManager.Instance.IsBetaTestApp(appId))
            {
                AppsLogger.Log("BetaTest app, no need set MEMORY_WAS_NOFITY_APPID");
                return;
            }
            VconfWrapper.SetString(CommonDefines.MEMORY_WAS_NOFITY_APPID, appId);
        }

        /// <summary>
        /// Runs when detail data is ready. It hides loading and, if the Brazil deeplink lock
        /// applies to the model's age limit, shows a PIN popup and defers rendering to
        /// OnPinAccepted; otherwise it renders straight away. The entry KPI is sent in both cases.
        /// </summary>
        private void OnShowDetailView(object o)
        {
            AppsLogger.Log("[DetailView] OnShowDetailView");
            LoadingView.Instance.HideLoading();

            // check if the app is age-limited, and do pin-check for brazil ps case.
            string limitAge = detailViewModel.model.limitAge;
            AppsLogger.Log("limitAge :" + limitAge);
            if (BrazilLockController.Instance.BR_DeepLink_Detail && BrazilLockController.Instance.IsNeedShowLockImage(limitAge))
            {
                AppsLogger.Log("it is age limit app,  need show Pin popup first.");
                // register event handler for pin-verified
                EventMediator.On("EVENT_PIN_ACCEPTED", OnPinAccepted);

                JsonData param = new JsonData();
                param["appId"] = detailViewModel.model.id;
                param["title"] = detailViewModel.model.title;
                param["limitAge"] = limitAge;

                PopupController.ShowPopup(PopupType.PinPopup, null, param);                
            }
            else
            {
                AppsLogger.Log("show detail page normally.");
                RenderAndShowDetailView();
            }

            AppsLogger.Log("[DetailView] OnShowDetailView End");
            // GetEnterDetailInfoKPI returns an object even after an exception, so this null check
            // does not skip the log in practice; "du" is sent as the string "0".
            JsonData kpiEnterOption = GetEnterDetailInfoKPI();

            if (kpiEnterOption != null)
            {
                kpiEnterOption["du"] = 0.ToString() ?? "";
                AppsKPILogger.EnterThePage("P03_DETAIL_ENTER", kpiEnterOption);
            }
        }

        /// <summary>
        /// Handles a verified PIN. The empty task makes the continuation run on the UI task
        /// scheduler after the current UI work, including the popup hide, rather than inline. The
        /// continuation clears BR_DeepLink_Detail, so later shows of this page skip the PIN check,
        /// and then renders.
        /// </summary>
        private void OnPinAccepted(object o)
        {
            AppsLogger.Log("OnPinAccepted,  start to show detail page.");
            // unregister event handler for pin-verified
            EventMediator.Remove("EVENT_PIN_ACCEPTED", OnPinAccepted);

            // wait for pinpopup hide
            Task.Factory.StartNew(() =>
            {
                AppsLogger.Log("wait for pin popup hide.");
                return;
            }).ContinueWith((t) =>
            {
                AppsLogger.Log("start render detail view.");
                BrazilLockController.Instance.BR_DeepLink_Detail = false;
                RenderAndShowDetailView();
            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        /// <summary>
        /// Builds and focuses the page. The order matters: layouts and sub-views must exist before
        /// focus is set, and focus rules link controls that only exist after rendering. Any
        /// exception is logged and swallowed, leaving a partly built page instead of a crash.
        /// </summary>
        private void RenderAndShowDetailView()
        {
            try
            {
                AppsLogger.Log("[DetailView] RenderAndShowDetailView");
                AppsLogger.Log("[Perf][Appstore Detail Exclude] End");
                // Set before rendering, so content is reported as present even if a later step
                // throws.
                bContentExist = true;
                RenderSeprateLayout();
                // Marks the first entry into the info detail before TTS is played; the flag is
                // read by VoiceGuideMgr.
                VoiceGuideMgr.Instance.IsFirstEnterInfoDetail = true;
                SetFocusByViewInfo();
                SetFocusRule();

                if (DeviceInfo.Instance.TTSOn)
                {
                    PlayVoiceText();
                }
                VoiceGuideMgr.Instance.IsBackIntoApps = true;
                AppsLogger.Log("[DetailView] RenderAndShowDetailView End");
                AppsLogger.Log("[Perf][Appstore Detail Entering] End");
            }
            catch (global::System.Exception e)
            {
                AppsLogger.Log("Exception :" + e.ToString());
            }
        }

        /// <summary>
        /// Creates the containers first, because each Render* sub-view method renders into one of
        /// them, then lays out the root once at the end. The Add order (info, button, description,
        /// scroll list) gives the on-screen top-to-bottom order inside the parent.
        /// </summary>
        private void RenderSeprateLayout()
        {
            AppsLogger.Log("");
            RenderInfoLayout();
            RenderButtonLayout();
            RenderDescLayout();
            RenderListLayout();
            RenderDetailInfo();
            RenderButtonView();
            RenderDescription();
            RenderListView();
            CommonFunctions.UpdateLayout(detailRootLayout, "");
        }

        /// <summary>
        /// Wires vertical focus moves that the layouts do not give by themselves: Down from the
        /// install button and Up from each loaded screenshot item both go to the description's More
        /// button.
        /// </summary>
        private void SetFocusRule()
        {
            if (buttonView != null && buttonView.InstallButton != null && // Set check before link for exception
                detailDescriptionView != null)
            {
                buttonView.InstallButton.DownFocusableView = detailDescriptionView.MoreButton;
            }
            if (listView != null && listView.ScreenshotList != null &&
                detailDescriptionView != null)
            {
                // Screenshot items are looked up in group 0 by index. GetLoadedItemView returns
                // null for items not yet loaded, and those are skipped, so items loaded later get
                // no Up link from here.
                int screenshotCount = Convert.ToInt16(listView.ScreenshotList.ChildCount);
                AppsLogger.Log("count = " + screenshotCount);
                for (int i = 0; i < screenshotCount; i++)
                {
                    var itemView = listView.ScreenshotList.GetLoadedItemView(0, i);
                    if (null != itemView)
                    {
                        AppsLogger.Log("itemView = " + itemView);
                        itemView.UpFocusableView = detailDescriptionView.MoreButton;
                    }
                }
            }
        }

        /// <summary>
        /// Created once and added to the parent. Its height comes from the
        /// DETAIL_INFO_LAYOUT_HEIGHT_SHARED weight, shared with the description layout and the
        /// scroll view, so these three constants set the vertical split.
        /// </summary>
        private void RenderInfoLayout()
        {
            AppsLogger.Log("");
            if (InfoLayout == null)
            {
                InfoLayout = new Layout(LayoutTypes.LinearVertical)
                {
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                        HeightResizePolicy = ResizePolicyTypes.FillToParentWidthOfCrossDirection,
                        Weight = OSDDefines.DETAIL_INFO_LAYOUT_HEIGHT_SHARED,
                        Rearrange = RearrangeRules.Vertical,
                        Align = Aligns.VCenter,
                        Padding =
                        {
                            Left = OSDDefines.DETAIL_COMMON_PADDING_LEFT,
                            Right = OSDDefines.DETAIL_COMMON_PADDING_RIGHT,
                            Top = OSDDefines.DETAIL_INFO_PADDING_TOP,
                            Bottom = OSDDefines.DETAIL_INFO_PADDING_BOTTOM
                        },
                        ItemGap = OSDDefines.DETAIL_INFO_ITEM_GAP
                    },
                    Name = "InfoLayout"
                };
                detailParentLayout.Add(InfoLayout);
            }
        }

        /// <summary>
        /// Flex layout with a fixed height and its width clamped between the MIN and MAX width
        /// constants; unlike the weighted sections, it does not take a share of the remaining
        /// height.
        /// </summary>
        private void RenderButtonLayout()
        {
            AppsLogger.Log("");
            if (buttonLayout == null)
            {
                buttonLayout = new Layout(LayoutTypes.Flex)
                {
                    UnitSizeHeight = OSDDefines.DETAIL_BUTTON_LAYOUT_HEIGHT,
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                        Align = Aligns.Top,
                        Rearrange = RearrangeRules.Vertical,
                        Padding =
                        {
                            Left = OSDDefines.DETAIL_COMMON_PADDING_LEFT,
                            Right = OSDDefines.DETAIL_COMMON_PADDING_RIGHT,
                            Top = OSDDefines.DETAIL_BUTTON_PADDING_TOP,
                            Bottom = OSDDefines.DETAIL_BUTTON_PADDING_BOTTOM
                        },
                        ItemGap = OSDDefines.DETAIL_BUTTON_ITEM_GAP
                    },
                    Name = "ButtonLayout",
                    MaximumUnitSize = new UnitSize(OSDDefines.DETAIL_BUTTON_LAYOUT_MAX_WIDTH, OSDDefines.DETAIL_BUTTON_LAYOUT_HEIGHT),
                    MinimumUnitSize = new UnitSize(OSDDefines.DETAIL_BUTTON_LAYOUT_MIN_WIDTH, OSDDefines.DETAIL_BUTTON_LAYOUT_HEIGHT)
                };
                detailParentLayout.Add(buttonLayout);
            }
        }

        /// <summary>
        /// Weighted like the info layout; only left, right and bottom padding are set, so it has no
        /// top padding.
        /// </summary>
        private void RenderDescLayout()
        {
            AppsLogger.Log("");
            if (descLayout == null)
            {
                descLayout = new Layout(LayoutTypes.LinearHorizontal)
                {
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                        HeightResizePolicy = ResizePolicyTypes.FillToParentWidthOfCrossDirection,
                        Weight = OSDDefines.DETAIL_DESCRIPTION_MAIN_LAYOUT_HEIGHT_SHARED,
                        Rearrange = RearrangeRules.Vertical,
                        Padding =
                        {
                            Left = OSDDefines.DETAIL_COMMON_PADDING_LEFT,
                            Right = OSDDefines.DETAIL_COMMON_PADDING_RIGHT,
                            Bottom = OSDDefines.DETAIL_DESCRIPTION_PADDING_BOTTOM
                        }
                    },
                    Name = "DescLayout"
                };
                detailParentLayout.Add(descLayout);
            }
        }

        /// <summary>
        /// Added last to the parent and lowered to the bottom of the sibling draw order. The key
        /// handler attached here provides the wheel jumps between lists.
        /// </summary>
        private void RenderListLayout()
        {
            if (listScrollView == null)
            {
                listScrollView = new ScrollView("Vertical")
                {
                    LayoutParam =
                    {
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                        HeightResizePolicy = ResizePolicyTypes.FillToParentWidthOfCrossDirection,
                        Weight = OSDDefines.DETAIL_LIST_SCROLL_VIEW_SHARED,
                        ExpandWidthToUIArea = true
                    },
                    ThemeBackgroundColorChip = OSDDefines.BACKGROUND_COLOR_CHIP_210,
                    Name = "DetailScroll"
                };
                listScrollView.KeyEvent += OnScrollWheelEvent;
                detailParentLayout.Add(listScrollView);
                listScrollView.LowerToBottom();
            }
        }

        /// <summary>
        /// Restores list focus when returning to the same app with a recorded position, otherwise
        /// focuses the install button. Example: parameter AppID equal to appId, group 1 and item 3
        /// scrolls the detail list to (1,3), brings it on screen and focuses that item. A negative
        /// index or another app ID falls through to the default.
        /// </summary>
        private void SetFocusByViewInfo()
        {
            AppsLogger.Log("");
            if (viewInfo?.currentViewInfo.Parameter != null)
            {
                AppsViewInfo viewInfoParam = viewInfo.currentViewInfo.Parameter as AppsViewInfo;
                if (viewInfoParam != null && viewInfoParam.AppID != null && viewInfoParam.AppID == appId &&
                    viewInfoParam.FocusWidgetGroupIndex >= 0 && viewInfoParam.FocusWidgetItemIndex >= 0)
                {
                    AppsLogger.Log("FocusWidgetGroupIndex = " + viewInfoParam.FocusWidgetGroupIndex);
                    AppsLogger.Log("FocusWidgetItemIndex = " + viewInfoParam.FocusWidgetItemIndex);
                    if (listView != null)
                    {
                        //If from related back, just scroll to the original position.
                        listView?.DetailList?.ScrollTo(viewInfoParam.FocusWidgetGroupIndex, viewInfoParam.FocusWidgetItemIndex);
                        listView.ScrollView?.RequestChildOnScreen(listView.DetailList, false);
                        StoreFocusController.SetListFocus(listView.DetailList, viewInfoParam.FocusWidgetGroupIndex, viewInfoParam.FocusWidgetItemIndex);
                        AppsLogger.Log("Set focus to detail list item");
                        return;
                    }
                }
            }

            // Default entry state: both lists scrolled to their first item, focus on the install
            // button, and the screenshot list brought on screen. Nothing is focused when the
            // install button does not exist.
            if (buttonView != null && buttonView.InstallButton != null)
            {
                AppsLogger.Log("Set focus to InstallButton");
                listView?.DetailList?.ScrollTo(0, 0);
                listView?.ScreenshotList?.ScrollTo(0, 0);
                StoreFocusController.SetFocus(buttonView.InstallButton);
                listView?.ScrollView?.RequestChildOnScreen(listView.ScreenshotList, false);
                AppsLogger.Log("Set focus End");
            }
        }

        /// <summary>
        /// Handler for EVENT_SET_DETAIL_DEFAULT_FOCUS; it moves focus to the install button without
        /// scrolling or focus-restore logic.
        /// </summary>
        private void SetDefaultFocus(object obj)
        {
            AppsLogger.Log("SetDefaultFocus to InstallButton");
            if (buttonView != null && buttonView.InstallButton != null)
            {
                StoreFocusController.SetFocus(buttonView.InstallButton);
                AppsLogger.Log("SetDefaultFocus End");
            }
        }

        /// <summary>
        /// Builds the TTS text in this order: title, category, average grade, privilege text,
        /// install button text with the button word and an optional disabled word, then the common
        /// whole message, each joined by a comma. Example: title "T" with an empty category and no
        /// privilege text gives "T,&lt;stars&gt;,&lt;button&gt;,&lt;button word&gt;,&lt;whole
        /// msg&gt;". Any exception is logged and nothing is spoken.
        /// </summary>
        private void PlayVoiceText()
        {
            try
            {
                AppsLogger.Log("");
                global::System.Text.StringBuilder strVoice = new global::System.Text.StringBuilder(detailViewModel.model.title);
                string category = detailViewModel.model.category;
                if (category != null && category.Length > 0)
                {
                    strVoice.Append(",").Append(category);
                }
                int gradeAvg = ConvertFunction.GetGradeAvg(detailViewModel.model);
                // The average grade is put into the localized stars template by replacing its {0}
                // placeholder.
                strVoice.Append(",").Append(StoreResources.GetText("COM_TV_SID_MIX_STARTS").Replace("{0}", gradeAvg.ToString()));
                string privilege = "";
                if (detailDescriptionView != null && detailDescriptionView.PrivilegeView != null)
                {
                    if (detailDescriptionView.PrivilegeView.Text?.Length > 0)
                    {
                        privilege = detailDescriptionView.PrivilegeView.Text;
                        strVoice.Append(",").Append(privilege);
                    }
                }
                strVoice.Append(",").Append(buttonView.InstallButton?.Text)
                        .Append(",").Append(StoreResources.GetText("TV_SID_BUTTON"));
                if (buttonView.InstallButton != null && buttonView.InstallButton.Disabled)
                {
                    strVoice.Append(StoreResources.GetText("TV_SID_DISABLED"));
                }
                strVoice.Append(",").Append(CommonFunctions.GetWholeMsg().ToString());
                // The joined text goes through CheckWholeMsgByte with the DETAIL_MORE_TTS_OFFSET
                // constant before it is spoken.
                string res = ConvertFunction.CheckWholeMsgByte(strVoice, OSDDefines.DETAIL_MORE_TTS_OFFSET);
                VoiceGuideMgr.Instance.VoiceGuide(res);
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Collects page-entry KPI fields: app ID, install state before entry, caller ID, and used
        /// and available memory formatted by FormatSize. If a step throws, the fields set before it
        /// are still returned.
        /// </summary>
        private JsonData GetEnterDetailInfoKPI()
        {
            AppsLogger.Log("");
            JsonData kpiOption = new JsonData();
            try
            {
                kpiOption["appid"] = appId;
                kpiOption["appstatus_before"] = (WasWrapper.GetAppInfo(appId) != null ? "true" : "false");
                kpiOption["caller"] = CommonFunctions.GetCallerID();
                kpiOption["usedmemory"] = ConvertFunction.FormatSize(DeviceInfo.Instance.UsedMemory.ToString());
                kpiOption["availablememory"] = ConvertFunction.FormatSize(DeviceInfo.Instance.AvailableMemory.ToString());
            }
            catch (Exception e)
            {
                AppsLogger.Log("exception : " + e.ToString());
            }
            return kpiOption;
        }

        /// <summary>
        /// Attaches the install state and memory figures at leave time to the P03_DETAIL page, so
        /// they pair with the appstatus_before sent on entry. Exceptions are logged and the options
        /// are skipped.
        /// </summary>
        public override void UpdateKPIOption()
        {
            AppsLogger.Log("");
            try
            {
                AppsLogger.Log("");
                JsonData kpiOption = new JsonData();

                kpiOption["appstatus_after"] = (WasWrapper.GetAppInfo(appId) != null ? "true" : "false");
                kpiOption["caller"] = CommonFunctions.GetCallerID();
                kpiOption["usedmemory"] = ConvertFunction.FormatSize(DeviceInfo.Instance.UsedMemory.ToString());
                kpiOption["availablememory"] = ConvertFunction.FormatSize(DeviceInfo.Instance.AvailableMemory.ToString());
                AppsKPILogger.SetPageOptionD("P03_DETAIL", kpiOption);
            }
            catch (Exception e)
            {
                AppsLogger.Log("e = " + e.Message);
            }
        }

        /// <summary>
        /// Mouse-click handler: a click while the related list holds the recorded focus marks the
        /// next ShowView as a return from the related list, as the back key does.
        /// </summary>
        private void OnPreButtonClick(object para)
        {
            AppsLogger.Log("[OnPreButtonClick]viewInfo.currentViewInfo.focusWidgetID = " + viewInfo.currentViewInfo.focusWidgetID);
            if (viewInfo.currentViewInfo.focusWidgetID == "DetailView.ReleatedList")
            {
                AppsLogger.Log("");
                isBackFromRelated = true;
            }
        }

        /// <summary>
        /// Handles rotary-wheel keys on the list scroll view. It does nothing unless wheel support
        /// is on and the key comes down from detent_key_device. Right on a screenshot-list item
        /// jumps to item (0,0) of the detail list; Left on a related-list item jumps to item (0,2)
        /// of the screenshot list.
        /// </summary>
        private bool OnScrollWheelEvent(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("source :" + source + ",[KeyPressedName] : " + e.Key.KeyPressedName +
                   " [KeyState] : " + e.Key.State.ToString()
                   + ", e.Key.DeviceName : " + e.Key.DeviceName);
            if (!CommonStatusFunction.IsWheelSupport())
            {
                AppsLogger.Log("Wheel event doesn't support.");
                return false;
            }
            if (e.Key.State == Key.StateType.Down && e.Key.DeviceName == "detent_key_device")
            {
                FluxViewEx curFocus = StoreFocusController.GetCurrentFocus();
                if (curFocus == null || curFocus.FocusWidget == null)
                {
                    AppsLogger.Log("curFocusWgt is null");
                    return false;
                }

                string curFocusName = curFocus?.FocusWidget?.Name;
                AppsLogger.Log("curFocusWgt :" + curFocus?.FocusWidget?.Name);
                if (curFocusName.Contains("DetailView.ScreenList") && listView.DetailList != null
                    && e.Key.KeyPressedName == "Right")
                {
                    listScrollView?.RequestChildOnScreen(listView.DetailList, true);
                    listView.DetailList.ScrollTo(0, 0);
                    StoreFocusController.SetListFocus(listView.DetailList, 0, 0);
                }
                if (curFocusName.Contains("DetailView.ReleatedList") && listView.ScreenshotList != null
                    && e.Key.KeyPressedName == "Left")
                {
                    listScrollView?.RequestChildOnScreen(listView.ScreenshotList, true);
                    listView.ScreenshotList.ScrollTo(0, 2);
                    StoreFocusController.SetListFocus(listView.ScreenshotList, 0, 2);
                }
                // Every detent key-down with a focused widget is consumed here, even when neither
                // jump applies.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Page-level key handler, acting on key-down only. Back is handled and consumed, arrows
        /// return false so focus navigation proceeds, Exit terminates only when the apps tab is
        /// supported, and any other key goes to the quick-key controller under that same condition.
        /// </summary>
        private bool KeyEventHandler(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("[DetailView]  [KeyPressedName] : " + e.Key.KeyPressedName +
                   " [KeyState] : " + e.Key.State.ToString()
                   + " [KeyTime] : " + e.Key.Time);
            //detail page does not support wheel to wheel operation
            if (e.Key.State == Key.StateType.Down)
            {
                bool ret = false;
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                        {
                            HandlerWhilePressXF86Back();
                            ret = true;
                            break;
                        }
                    case "Left":
                    case "Right":
                    case "Up":
                    case "Down":
                        {
                            ret = false;
                            break;
                        }
                    // Without apps-tab support the break leaves ret false, so the Exit key is not
                    // consumed here.
                    case "XF86Exit":
                        {
                            if (!CommonStatusFunction.IsAppsTabSupport())
                            {
                                break;
                            }

                            AppController.IsTerminate = true;
                            ret = true;

                            break;
                        }
                    default:
                        if (CommonStatusFunction.IsAppsTabSupport())
                        {
                            QuickKeyController.Instance.ProcessKey(e.Key.KeyPressedName, e.Key.Time);
                            ret = true;
                        }
                        break;
                }
                return ret;
            }
            return false;
        }

        /// <summary>
        /// Back-key navigation. It first records a return from the related list or a deeplink for
        /// the next ShowView, then pops the router when more than one entry is stacked. With one
        /// entry it leaves the page by mode: common detail hides and returns, the SDK emulator
        /// destroys and exits, LFD models navigate to MainView, and other deeplink cases hide the
        /// app.
        /// </summary>
        private void HandlerWhilePressXF86Back()
        {
            AppsLogger.Log("");
            if (viewInfo != null)
            {
                AppsLogger.Log("viewInfo.currentViewInfo.focusWidgetID = " + viewInfo.currentViewInfo.focusWidgetID);
                if (viewInfo.currentViewInfo.focusWidgetID == "DetailView.ReleatedList" || viewInfo.currentViewInfo.focusWidgetID == "deeplink")
                {
                    AppsLogger.Log("");
                    isBackFromRelated = true;
                }
            }
            AppsLogger.Log("press return key");
            int stackCount = Router.GetInstance().GetListCount();
            AppsLogger.Log("stackCount :" + stackCount.ToString());
            if (stackCount > 1)
            {
                Router.GetInstance().Back();
            }
            else
            {
                if (CommonStatusFunction.IsCommonDetail)
                {
                    AppsLogger.Log("CommonDetail.IsCommonDetail");
                    HideView(null);
                    CommonDetail.ReturnFromDetail(null);
                }
                else  // deeplink
                {
                    AppsLogger.Log("setting from deeplink exit:");
                    if (CommonStatusFunction.IsSDKEmulator())
                    {
                        // The emulator path destroys this view before raising the exit event and
                        // returns at once, so no other branch runs.
                        DestroyView(null);
                        EventMediator.Trigger("EVENT_EXIT_APP", null);
                        return;
                    }
                    if (CommonStatusFunction.IsLFDModel())
                    {
                        AppsLogger.Log("back from deeplink,  return to MainView");
                        ViewInfo info = new ViewInfo();
                        info.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
                        Router.GetInstance().Navigate("MainView", info);
                    }
                    else
                    {
                        AppsLogger.Log("back from deeplink,  return to Apps Tab");
                        EventMediator.Trigger("EVENT_HIDE_APP", null);
                    }
                }
            }
        }

        /// <summary>
        /// First use renders the info sub-view into InfoLayout; later calls reuse it and only show
        /// it for the current appId, which is why HideView keeps sub-views alive.
        /// </summary>
        private void RenderDetailInfo()
        {
            AppsLogger.Log("start render detailInfo view");
            if (infoView == null)
            {
                infoView = new DetailInfoView();
                infoView.RenderView(InfoLayout, appId);
            }
            else
            {
                infoView.ShowView(appId);
            }
            AppsLogger.Log("End render detailInfo view");
        }

        /// <summary>
        /// Same create-once pattern for the button sub-view in buttonLayout; it owns the install
        /// and rating buttons used by the focus, TTS and event code.
        /// </summary>
        private void RenderButtonView()
        {
            AppsLogger.Log("Render button view start");
            if (buttonView == null)
            {
                buttonView = new DetailButtonView();
                buttonView.RenderView(buttonLayout, appId);
            }
            else
            {
                buttonView.ShowView(appId);
            }
            AppsLogger.Log("Render button view end");
        }

        /// <summary>
        /// Same pattern for the description sub-view, whose More button is the target of the focus
        /// links in SetFocusRule.
        /// </summary>
        private void RenderDescription()
        {
            AppsLogger.Log("RenderDescription start");
            if (detailDescriptionView == null)
            {
                detailDescriptionView = new DetailDescriptionView();
                detailDescriptionView.RenderView(descLayout, appId);
            }
            else
            {
                detailDescriptionView.ShowView(appId);
            }
            AppsLogger.Log("RenderDescription end");
        }

        /// <summary>
        /// Same pattern for the list sub-view, rendered into listScrollView rather than into a
        /// plain layout.
        /// </summary>
        private void RenderListView()
        {
            AppsLogger.Log("RenderListView start ");
            if (listView == null)
            {
                listView = new DetailListView();
                listView.RenderView(listScrollView, appId);
            }
            else
            {
                listView.ShowView(appId);
            }
            AppsLogger.Log("RenderListView End ");
        }

        /// <summary>
        /// Registers the page's global event handlers. All download, install, uninstall and rating
        /// events go to OnInstallEvent, which switches on the eventType field of the payload.
        /// RemoveEventListener must list the same name and handler pairs, or a handler would
        /// outlive HideView.
        /// </summary>
        private void AddEventListener()
        {
            AppsLogger.Log(" ");
            // remove it first, make sure not dobule add
            RemoveEventListener();

            EventMediator.On("EVENT_SYNC_RATTING_STATE", OnInstallEvent);
            EventMediator.On("EVENT_DOWNLOAD_START", OnInstallEvent);
            EventMediator.On("EVENT_DOWNLOAD_PROGRESS", OnInstallEvent);
            EventMediator.On("EVENT_DOWNLOAD_CANCELED", OnInstallEvent);
            EventMediator.On("EVENT_DOWNLOAD_FAILED", OnInstallEvent);
            EventMediator.On("EVENT_DOWNLOAD_SUCCESS", OnInstallEvent);
            EventMediator.On("EVENT_INSTALL_PROGRESS", OnInstallEvent);
            EventMediator.On("EVENT_INSTALL_SUCCESS", OnInstallEvent);
            EventMediator.On("EVENT_INSTALL_FAILED", OnInstallEvent);
            EventMediator.On("EVENT_UNINSTALL_START", OnInstallEvent);
            EventMediator.On("EVENT_UNINSTALL_SUCCESS", OnInstallEvent);
            EventMediator.On("EVENT_APP_NUMBER_CHANGE", OnAppNumChanged);
            EventMediator.On("EVENT_ON_ACTIVE", OnActive);
            EventMediator.On("EVENT_ON_DEACTIVE", OnDeactive);
            EventMediator.On("EVENT_APP_SYNC_COMPLETED", OnAppSyncFinished);
            EventMediator.On("EVENT_ENLARGE_CHANGE", OnEnlargeChanged);
            EventMediator.On("EVENT_SET_DETAIL_DEFAULT_FOCUS", SetDefaultFocus);
            EventMediator.On("EVENT_MOUSE_CLICK", OnPreButtonClick);
            EventMediator.On("MSG_POPUP_PRESS_RETURN", ShowPressReturnPopup);
            EventMediator.On("EVENT_NEED_SHOW_LOADING_ON_ACTIVE", NeedShowLoadingOnActive);
        }

        /// <summary>
        /// Mirror of AddEventListener, called from HideView and at the start of AddEventListener.
        /// </summary>
        private void RemoveEventListener()
        {
            AppsLogger.Log("");
            EventMediator.Remove("EVENT_SYNC_RATTING_STATE", OnInstallEvent);
            EventMediator.Remove("EVENT_DOWNLOAD_START", OnInstallEvent);
            EventMediator.Remove("EVENT_DOWNLOAD_PROGRESS", OnInstallEvent);
            EventMediator.Remove("EVENT_DOWNLOAD_CANCELED", OnInstallEvent);
            EventMediator.Remove("EVENT_DOWNLOAD_FAILED", OnInstallEvent);
            EventMediator.Remove("EVENT_DOWNLOAD_SUCCESS", OnInstallEvent);
            EventMediator.Remove("EVENT_INSTALL_PROGRESS", OnInstallEvent);
            EventMediator.Remove("EVENT_INSTALL_SUCCESS", OnInstallEvent);
            EventMediator.Remove("EVENT_INSTALL_FAILED", OnInstallEvent);
            EventMediator.Remove("EVENT_UNINSTALL_START", OnInstallEvent);
            EventMediator.Remove("EVENT_UNINSTALL_SUCCESS", OnInstallEvent);
            EventMediator.Remove("EVENT_APP_NUMBER_CHANGE", OnAppNumChanged);
            EventMediator.Remove("EVENT_ON_ACTIVE", OnActive);
            EventMediator.Remove("EVENT_ON_DEACTIVE", OnDeactive);
            EventMediator.Remove("EVENT_APP_SYNC_COMPLETED", OnAppSyncFinished);
            EventMediator.Remove("EVENT_ENLARGE_CHANGE", OnEnlargeChanged);
            EventMediator.Remove("EVENT_SET_DETAIL_DEFAULT_FOCUS", SetDefaultFocus);
            EventMediator.Remove("EVENT_MOUSE_CLICK", OnPreButtonClick);
            EventMediator.Remove("MSG_POPUP_PRESS_RETURN", ShowPressReturnPopup);
            EventMediator.Remove("EVENT_NEED_SHOW_LOADING_ON_ACTIVE", NeedShowLoadingOnActive);
        }

        private void ShowPressReturnPopup(object para)
        {
            CommonFunctions.DisplayPressReturnPopup();
        }

        /// <summary>
        /// Only refreshes the description's line view; the payload is cast to bool just for the log
        /// line.
        /// </summary>
        private void OnEnlargeChanged(object obj)
        {
            AppsLogger.Log("OnEnlargeChanged:" + ((bool)obj).ToString());
            detailDescriptionView?.UpdateLineView();
        }

        /// <summary>
        /// Handles a change in the app list. The first entry whose appId matches the shown app
        /// refreshes the rating and all buttons, and also refreshes the description's version and
        /// install text unless the app is paused. The loop stops after that match, and payloads
        /// that are not a List of ChangeItem are ignored.
        /// </summary>
        private void OnAppNumChanged(object obj)
        {
            AppsLogger.Log("OnAppNumChanged");

            if (obj == null)
            {
                AppsLogger.Log("obj is null");
                return;
            }
            List<ChangeItem> appNumChange = obj as List<ChangeItem>;
            if (appNumChange == null)
            {
                AppsLogger.Log("changeItemList is null");
                return;
            }

            foreach (var change in appNumChange)
            {
                AppsLogger.Log("this.appId:" + appId + " change.appId:" + change.appId);
                if (appId == change.appId && buttonView != null)
                {
                    AppsLogger.Log("Update button view");
                    detailViewModel.UpdateRating();
                    if (buttonView != null)
                    {
                        buttonView.UpdateAllButton(appId);
                    }
                    if (detailDescriptionView != null)
                    {
                        AppsLogger.Log("update description of version and install information");
                        if (AppController.GetAppState() != AppController.AppState.Stat_Pause)
                        {
                            detailDescriptionView.UpdateDescriptionForUSB();
                        }
                    }

                    break;
                }
            }           
        }

        /// <summary>
        /// Shared handler for download, install, uninstall and rating events. Events for other
        /// apps, and events before the button view exists, are dropped. For the rest the progress
        /// bar is updated first, then the switch updates buttons, thumbnail effect and privilege
        /// view by event type.
        /// </summary>
        private void OnInstallEvent(object obj)
        {
            AppsLogger.I(" ");

            JsonData data = obj as JsonData;
            if (data == null || ((string)data["appID"] != appId || buttonView == null))
            {
                AppsLogger.Log("data = " + data);
                return;
            }

            // Progress is read from the app model rather than the event payload. Example: 42 sets
            // the bar to 42 with the text "42" and shows it; -1 or anything above 100 leaves the
            // bar untouched.
            int progress = AppModelContainer.GetAppModel(detailViewModel.model.id).InstallProgress;

            if (infoView != null && infoView.InstallProgressBar != null && progress > -1 && progress <= 100)
            {
                infoView.InstallProgressBar.CurrentValue = progress;
                infoView.InstallProgressBar.CurrentValueText = progress.ToString();
                infoView.InstallProgressBar.Show();
            }

            string eventType = (string)data["eventType"];
            switch (eventType)
            {
                case "EVENT_DOWNLOAD_START":
                    AppsLogger.Log(" EVENT_DOWNLOAD_START data = " + data);
                    buttonView.UpdateAllButton(appId);
                    infoView?.UpdateThumbnailEffect();

                    break;
                case "EVENT_INSTALL_SUCCESS":                    
                    AppsLogger.Log("EVENT_INSTALL_SUCCESS data = " + data);
                    detailDescriptionView.PrivilegeView?.Hide();
                    infoView?.InstallProgressBar?.Hide();
                    detailViewModel.UpdateDetailAppSizeText(null);
                    infoView?.UpdateThumbnailEffect();
                    detailDescriptionView.UpdateLineView();

                    // The completion announcement is spoken only when TTS is on and the install
                    // button still has focus.
                    if (StoreFocusController.GetFocus()?.Name == "DetailView.Install")
                    {
                        if (DeviceInfo.Instance.TTSOn)
                        {
                            global::System.Text.StringBuilder strVoice = new global::System.Text.StringBuilder(StoreResources.GetText("COM_SID_INSTALL"));
                            VoiceGuideMgr.Instance.VoiceGuide(
                                strVoice.Append(StoreResources.GetText("TV_SID_MIX_COMPLETE").Replace("{0}", " "))
                                    .Append(",").Append(StoreResources.GetText("COM_TV_OPEN_M_START_KR_RUN"))
                                    .Append(", ").Append(StoreResources.GetText("TV_SID_BUTTON")).ToString());
                        }
                    }
                    buttonView.UpdateAllButton(appId);
                    break;
                case "EVENT_DOWNLOAD_FAILED":
                case "EVENT_INSTALL_FAILED":
                case "EVENT_DOWNLOAD_CANCELED":
                    AppsLogger.Log("EVENT_DOWNLOAD_FAILED,EVENT_INSTALL_FAILED,EVENT_DOWNLOAD_CANCELEDdata = " + data);
                    buttonView.UpdateAllButton(appId);
                    infoView?.InstallProgressBar?.Hide();
                    infoView?.UpdateThumbnailEffect();
                    break;
                case "EVENT_DOWNLOAD_SUCCESS":
                    AppsLogger.Log("EVENT_DOWNLOAD_SUCCESS data = " + data);
                    buttonView.UpdateAllButton(appId);
                    break;
                case "EVENT_UNINSTALL_START":
                    AppsLogger.Log("EVENT_UNINSTALL_STARTdata = " + data);
                    buttonView.UpdateAllButton(appId);
                    detailDescriptionView.PrivilegeView?.Show();
                    break;
                // Progress events only disable the install button; the bar itself was already
                // updated above.
                case "EVENT_INSTALL_PROGRESS":
                    if (buttonView.InstallButton != null)
                    {
                        buttonView.InstallButton.Disabled = true;
                    }
                    break;
                case "EVENT_SYNC_RATTING_STATE":
                    AppsLogger.I("EVENT_SYNC_RATTING_STATE  data = " + data);
                    if ((buttonView != null) && (buttonView.RatingButton != null))
                    {
                        // starNum is parsed with the invariant culture and stored back as a
                        // string, e.g. "4" becomes userRating "4". Nothing is stored when the
                        // rating button is absent.
                        int ratenum = int.Parse(data["starNum"].ToString(), CultureInfo.InvariantCulture);
                        detailViewModel.model.userRating = ratenum.ToString();
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// After an app sync the buttons are refreshed for the current app, since its install state
        /// may have changed.
        /// </summary>
        private void OnAppSyncFinished(object obj)
        {
            AppsLogger.Log("");
            if (buttonView != null)
            {
                buttonView.UpdateAllButton(appId);
            }
        }
        /// <summary>
        /// Shows loading on activation only while the view model has no valid data; valid data or a
        /// null model leaves the indicator alone.
        /// </summary>
        private void NeedShowLoadingOnActive(object para)
        {
            AppsLogger.Log("");

            if (detailViewModel != null)
            {
                AppsLogger.Log("detailViewModel.DataValid : " + detailViewModel.DataValid.ToString());
                if (detailViewModel.DataValid == false)
                {
                    LoadingView.Instance.ShowLoading();
                }
            }
        }

        /// <summary>
        /// On activation the buttons are refreshed and the info view's progress is hidden, both
        /// skipped while those sub-views do not exist.
        /// </summary>
        private void OnActive(object obj)
        {
            AppsLogger.Log("");
            if (buttonView != null)
            {
                buttonView.UpdateAllButton(appId);
            }
            if (infoView != null)
            {
                infoView.HideProgress();
            }
        }

        /// <summary>
        /// Resets the shared error-popup flag, as HideView and DestroyView do.
        /// </summary>
        private void OnDeactive(object obj)
        {
            AppsLogger.Log("");
            CommonOperation.DetailShowErrorPopup = false;
        }

    }
}
