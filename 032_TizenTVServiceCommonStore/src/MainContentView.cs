/*
 * Builds the store's main page as a vertical scroll view that holds a frame layout of horizontal
 * rows and a banner, and routes wheel and key input between those rows. RenderView draws the first
 * row at once. IdleCallbackFunction and TimerTick then hand control back and forth through a 5 ms
 * Tizen.NUI timer, so later rows are drawn one per idle pass and the main loop runs in between.
 * The banner content is drawn after the second row, or sooner when there are fewer rows, and a
 * final pass counts rows for KPI and starts background data requests. listHViewList keeps the rows
 * in render order; the refresh handler, both wheel handlers and DestroyView all walk it, while
 * promotedShow and popularShow, set during drawing, decide which row carries OnKeyEvent.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Implementation of MainView
    /// </summary>
    internal class MainContentView
    {
        /// <summary>
        /// Frame layout inside ContentScrollView that hosts the banner background and every row;
        /// its Y position tells OnScrollFinishedEvent whether the banner is on screen. DestroyView
        /// disposes it and sets it to null.
        /// </summary>
        public Layout BgLayout;
        /// <summary>
        /// Vertical scroll view added to parentLayout; OnKeyEvent switches its top clipping offset,
        /// and its ScrollFinished event drives OnScrollFinishedEvent.
        /// </summary>
        public ScrollView ContentScrollView;
        private Layout parentLayout;
        /// <summary>
        /// Created by RenderBannerBGLayout with only its background; RenderBannerView draws its
        /// contents later, from the idle chain.
        /// </summary>
        private MainBannerView bannerView;
        /// <summary>
        /// Set only when the EMPTY category has downloaded items; otherwise it stays null.
        /// </summary>
        private MainDownloadListView downloadListView;
        private MainViewModel mainViewModel;
        /// <summary>
        /// Index of the next category to render in the idle chain; RenderListViews resets it to 0,
        /// and it equals the category count once every row is drawn.
        /// </summary>
        private int drawIndex = 0;
        /// <summary>
        /// True once a RECOMMENDATIONROW row has taken OnKeyEvent; APPLIST rows drawn later read
        /// it, so the result depends on category order.
        /// </summary>
        private bool popularShow = false;
        /// <summary>
        /// True when the promoted row had recommended apps at render time; RECOMMENDATIONROW and
        /// APPLIST rows drawn after it read this flag.
        /// </summary>
        private bool promotedShow = false;
        private delegate void IdleCallbackFunctionDelegate();
        /// <summary>
        /// Created once in the constructor, so every AddIdle call passes the same delegate
        /// instance.
        /// </summary>
        private Delegate IdleEventDelegate = null;
        /// <summary>
        /// At most one render timer exists at a time, because CreateTimer and TimerTick both call
        /// RemoveTimer before going on.
        /// </summary>
        Tizen.NUI.Timer renderListTimer = null;
        /// <summary>
        /// Counter handed to each row as its DisplayListIndex. A promoted row that starts hidden
        /// gets no number, and an empty download category adds no row.
        /// </summary>
        private int displayListIndex = 0;

        /// <summary>
        /// Rows in the order they were rendered, including a hidden promoted row; both wheel
        /// handlers index into it by position.
        /// </summary>
        public List<object> ListHViewList
        {
            get
            {
                return listHViewList;
            }
        }
        public MainBannerView BannerView => bannerView;
        private List<object> listHViewList = new List<object>();

        public MainContentView(Layout parent)
        {
            this.parentLayout = parent;
            IdleEventDelegate = new IdleCallbackFunctionDelegate(IdleCallbackFunction);
            // Because it subscribes here, RefreshRecommendedList can run before RenderView;
            // listHViewList is then empty, no promoted row is found, and only the scroll event is
            // triggered.
            EventMediator.On("EVENT_REFRESH_MAIN_PROMOTED_APPS_LIST", RefreshRecommendedList);
        }

        /// <summary>
        /// Render the main content view, include Banner and List 
        /// </summary>
        public void RenderView(MainViewModel viewModel)
        {
            AppsLogger.Log();
            // The order of the calls matters: the scroll view must exist before BgLayout is added
            // to it, and BgLayout must exist before the banner background and the rows render into
            // it.
            mainViewModel = viewModel;
            RenderContentScrollView();
            RenderBGLayout();
            RenderBannerBGLayout();
            // Only row 0 is drawn synchronously; the remaining rows follow through idle callbacks,
            // so the two flags below are set while most rows are still pending.
            RenderListViews();

            VoiceGuideMgr.Instance.IsFirstEnterIntoApps = true;
            AppsKPILogger.bFirstShowRecommended = true;
        }

        /// <summary>
        /// Render the main list view.
        /// </summary>
        private void RenderContentScrollView()
        {
            AppsLogger.Log();
            // ClippingOffset starts at zero; OnKeyEvent raises the top edge to 3 units on Up and
            // returns it to zero on Down.
            ContentScrollView = new ScrollView("Vertical")
            {
                Name = "mainScroll",
                LayoutParam = {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.SizeRelativeToParent
                },
                ClippingOffset = new Extents(0, 0, 0, 0)
            };
            // OnScrollFinishedEvent turns each finished scroll into an ad-visibility event;
            // DestroyView removes this handler before disposing the view.
            ContentScrollView.ScrollFinished += OnScrollFinishedEvent;
            parentLayout.Add(ContentScrollView);
        }
        private void RenderBGLayout()
        {
            AppsLogger.Log();
            // The height fits the children, so the layout grows as each row is added and the
            // scroll range follows it.
            BgLayout = new Layout(LayoutTypes.FrameLayout)
            {
                Name = "scrollBgLayout",
                LayoutParam = {
                    WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    HeightResizePolicy = ResizePolicyTypes.FitToChildren,
                    Align = Aligns.CenterMiddle,
                    ItemGap = OSDDefines.MAIN_CONTENT_ITEMGAP,
                    Padding = {
                        Bottom = OSDDefines.MAIN_CONTENT_BOTTOM_PADDING
                    }
                },
                BackgroundColor = Color.Transparent
            };
            ContentScrollView.Add(BgLayout);

            // Lays out the parent so the new scroll view and BgLayout have sizes before the banner
            // and rows are placed in them.
            CommonFunctions.UpdateLayout(parentLayout);
        }
        private void RenderBannerBGLayout()
        {
            AppsLogger.Log();
            bannerView = new MainBannerView();
            // Only the background is drawn now; the banner contents wait for RenderBannerView,
            // which runs once loading is hidden.
            bannerView.RenderBGView(BgLayout);

            CommonFunctions.UpdateLayout(BgLayout);
        }
        private void RenderListViews()
        {
            AppsLogger.Log();
            // Resetting drawIndex to 0 lets IdleCallbackFunction treat its first pass as following
            // the row drawn on the next line.
            drawIndex = 0;
            RenderListView(drawIndex);
            // AddIdle queues IdleCallbackFunction on the main loop, and when it reports failure
            // the callback runs at once instead. When AppInstant is null, the null result compared
            // with false gives false, so neither the idle callback nor the direct call happens.
            if (AppController.AppInstant?.AddIdle(IdleEventDelegate) == false)
            {
                AppsLogger.Log("Error Add Idle function,  call Idle callback directly!!");
                IdleCallbackFunction();
            }
        }

        private void RenderBannerView()
        {
            AppsLogger.Log();
            // Skips drawing when RenderView has not created the banner yet.
            if (bannerView != null)
            {
                this.bannerView.RenderView();
                AppsLogger.Log("bannerView.bgLayout.UnitSizeHeight:" + bannerView.BgLayout.UnitSizeHeight);
            }
        }

        /// <summary>
        /// Finds the promoted row in listHViewList: shows it when the recommended
        /// collection has items and hides it otherwise. OnKeyEvent moves with it. It is removed
        /// from the first popular or app row when the promoted row is shown, and added back when it
        /// is hidden; only the first matching row changes.
        /// </summary>
        void RefreshRecommendedList(object obj)
        {
            AppsLogger.Log();
            //update Promoted app list due to pp package install/remove
            {
                // The count is read from the shared recommended collection, not from the row, so
                // the current contents of that collection decide between show and hide.
                if (RecommendedAppsCollection.Instance.GetDataList().Count > 0)
                {
                    AppsLogger.Log("There is " + RecommendedAppsCollection.Instance.GetDataList().Count + " Recommended apps,  show Recommended list!");
                    // Only the first promoted row counts; when the layout has none, nothing is
                    // shown and no handler is moved.
                    MainListBaseView promotedListView = this.listHViewList.FirstOrDefault(item => item is MainPromotedAppListView) as MainListBaseView;
                    if (promotedListView != null)
                    {
                        // Reloads the promoted data in the view model before the row is shown.
                        this.mainViewModel.UpdatePromotedAppList();
                        promotedListView?.ListHView?.Show();
                        //call updatelayout to avoid listview refresh fail
                        CommonFunctions.UpdateLayout(BgLayout);

                        // Rows are scanned in render order, and the loop stops at the first row
                        // whose name contains either name, so only one row loses OnKeyEvent. A row
                        // whose ListHView is null compares false and is skipped.
                        foreach (var item in listHViewList)
                        {
                            AppsLogger.Log("find wheater have popular list or editor list(remove keyEvent) : " + (item as MainListBaseView).ListHView?.Name);
                            if ((item as MainListBaseView).ListHView?.Name?.Contains("MainView.RecommendationRowList") == true)
                            {
                                AppsLogger.Log("popular list? : " + (item as MainListBaseView).ListHView?.Name);
                                (item as MainListBaseView).ListHView.KeyEvent -= OnKeyEvent;
                                break;
                            }

                            if ((item as MainListBaseView).ListHView?.Name?.Contains("MainView.AppList") == true)
                            {
                                AppsLogger.Log("editor list? : " + (item as MainListBaseView).ListHView?.Name);
                                (item as MainListBaseView).ListHView.KeyEvent -= OnKeyEvent;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    AppsLogger.Log("There is no Recommended apps need be show,  hide the Recommended list.");

                    MainListBaseView promotedListView = this.listHViewList.FirstOrDefault(item => item is MainPromotedAppListView) as MainListBaseView;
                    if (promotedListView != null)
                    {
                        // Hiding keeps the row in listHViewList; the wheel handlers recognise it
                        // later by its name and the empty collection.
                        promotedListView.ListHView?.Hide();

                        //call updatelayout to avoid listview refresh fail
                        CommonFunctions.UpdateLayout(BgLayout);

                        // Mirrors the loop above: the first popular or app row gets OnKeyEvent
                        // back, so the Up/Down clipping change keeps coming from a visible row
                        // while the promoted row is hidden.
                        foreach (var item in listHViewList)
                        {
                            AppsLogger.Log("find wheater have popular list or editor list(add key event) : " + (item as MainListBaseView).ListHView?.Name);
                            if ((item as MainListBaseView).ListHView?.Name?.Contains("MainView.RecommendationRowList") == true)
                            {
                                AppsLogger.Log("popular list? : " + (item as MainListBaseView).ListHView?.Name);
                                (item as MainListBaseView).ListHView.KeyEvent += OnKeyEvent;
                                break;
                            }

                            if ((item as MainListBaseView).ListHView?.Name?.Contains("MainView.AppList") == true)
                            {
                                AppsLogger.Log("editor list? : " + (item as MainListBaseView).ListHView?.Name);
                                (item as MainListBaseView).ListHView.KeyEvent += OnKeyEvent;
                                break;
                            }
                        }
                    }
                }
            }

            //send focus to ScrollView
            EventMediator.Trigger("EVENT_SCROLL_LIST_ON_SCREEN", null);
        }

        private void RenderListView(int index)
        {
            // The category list and the main collection are parallel: index selects both the
            // CategoryItem and the collection whose data the row shows, and category.type selects
            // which row class is built.
            var category = (MainViewCollection.CategoryItem)mainViewModel.GetCategoriesList()?[index];
            HWCLog.LogCheck("PERFORMANCE HWC LOG - render the " + index + " list,  list title is : " + category.title);
            AppsLogger.Log("index = " + index + " list,  list title is : " + category.title);
            // Each case adds its row to listHViewList. Unknown types draw nothing, and an EMPTY
            // category with no items adds no row.
            switch (category.type)
            {
                case "APPLIST":
                    {
                        // Only this case catches exceptions; a failure is logged and the idle
                        // chain goes on with the next category.
                        try
                        {
                            // The index suffix gives each app row its own name;
                            // RefreshRecommendedList finds these rows with Contains on the
                            // "MainView.AppList" prefix.
                            var appListView = new MainAppListView("MainView.AppList" + index);
                            appListView.RenderView(BgLayout, (mainViewModel.GetMainCollection()[index] as BaseCollection)?.GetDataList(), category, index, this.mainViewModel.GetCategoriesList().Count);
                            this.listHViewList.Add(appListView);
                            appListView.DisplayListIndex = this.displayListIndex++;
                            if (appListView.ListHView != null)
                            {
                                // Every row with a ListHView gets OnWheelEventHandler, so detent
                                // wheel steps can jump from row to row.
                                appListView.ListHView.KeyEvent += OnWheelEventHandler;
                                //Packages/Brands/CustomerReviews list shuold enable key event handle
                                if (index == 0 || (!promotedShow && !popularShow))
                                {
                                    // Example: when a promoted row with apps came first, an app
                                    // row at index 2 sees promotedShow true and gets no
                                    // OnKeyEvent; when neither a promoted nor a popular row is
                                    // showing, every app row gets one.
                                    AppsLogger.Log("index:" + index + " & promatedShow : " + promotedShow + " & popularShow :" + popularShow);
                                    appListView.ListHView.KeyEvent += OnKeyEvent;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            AppsLogger.Log("exception = " + e.ToString());
                        }
                    }
                    break;
                case "EMPTY":
                    {
                        // The count comes from the MyAppsCollection at the same index as the
                        // category.
                        int downloadlistCnt = (int)(mainViewModel.GetMainCollection()[index] as MyAppsCollection)?.GetDataList().Count;
                        AppsLogger.Log("downloadlist.Count = " + downloadlistCnt);
                        // With zero downloads no row is created, so downloadListView stays null
                        // and displayListIndex does not advance.
                        if (downloadlistCnt > 0)
                        {
                            MainDownloadListView mainDownloadListView = new MainDownloadListView(BgLayout, "MainView.DownloadList");
                            mainDownloadListView.RenderView(BgLayout, (mainViewModel.GetMainCollection()[index] as MyAppsCollection)?.GetDataList(), category, index, this.mainViewModel.GetCategoriesList().Count);
                            if (null != mainDownloadListView.ListHView)
                            {
                                // Replaces the row's padding after RenderView with the shared left
                                // and right margins and the download-specific top and bottom
                                // values.
                                mainDownloadListView.ListHView.Padding = new Extents((ushort)OSDDefines.COMMON_PADDING_LEFT,
                                                                          (ushort)OSDDefines.COMMON_PADDING_RIGHT,
                                                                          (ushort)OSDDefines.MAIN_DOWNLOAD_PADDING_TOP,
                                                                          (ushort)OSDDefines.MAIN_DOWNLOAD_PADDING_BOTTOM);
                                mainDownloadListView.ListHView.KeyEvent += OnWheelEventHandler;
                            }

                            downloadListView = mainDownloadListView;
                            this.listHViewList.Add(mainDownloadListView);
                            mainDownloadListView.DisplayListIndex = this.displayListIndex++;
                        }
                    }
                    break;
                case "PROMOTEDAPPS":
                    {
                        MainPromotedAppListView promotedListView = new MainPromotedAppListView(BgLayout, "MainView.PromotedAppsList");
                        // No data list is passed, so the promoted row's content is not taken from
                        // the main collection at this index.
                        promotedListView.RenderView(BgLayout, null, category, index, this.mainViewModel.GetCategoriesList().Count);

                        // Added even when it will be hidden, so it keeps its place in
                        // listHViewList and RefreshRecommendedList can find it and show it later.
                        this.listHViewList.Add(promotedListView);

                        // The promoted row takes OnKeyEvent only when it is the first row;
                        // otherwise a later popular or app row gets it.
                        if (index == 0 && promotedListView.ListHView != null)
                        {
                            //if popular list show,  need limit Up key for popular list, should not move focus to promoted list
                            //if popular list hide,  then need limit left key for editor's list
                            promotedListView.ListHView.KeyEvent += OnKeyEvent;
                        }

                        if (promotedListView.ListHView != null)
                        {
                            promotedListView.ListHView.KeyEvent += OnWheelEventHandler;
                        }

                        if (RecommendedAppsCollection.Instance.GetDataList().Count > 0)
                        {
                            // Rows rendered after this one read promotedShow.
                            promotedShow = true;
                            AppsLogger.Log("There is " + RecommendedAppsCollection.Instance.GetDataList().Count + " Recommended apps,  must show Promoted list!");
                            // Only a visible promoted row takes a DisplayListIndex, so the numbers
                            // stay consecutive across the rows that start visible.
                            promotedListView.DisplayListIndex = this.displayListIndex++;
                        }
                        else
                        {
                            AppsLogger.Log("There is no Recommended apps need be show,  hide the first list.");
                            promotedShow = false;
                            // Hide is null-conditional, so a row without a ListHView is only
                            // marked as not shown.
                            promotedListView.ListHView?.Hide();
                        }
                    }
                    break;
                case "RECOMMENDATIONROW":
                    {
                        AppsLogger.Log("popular this week list : " + index);
                        // Fixed name; RefreshRecommendedList finds this row with
                        // Contains("MainView.RecommendationRowList").
                        MainRecommendationRowView popularListView = new MainRecommendationRowView(BgLayout, "MainView.RecommendationRowList");
                        popularListView.RenderView(BgLayout, (mainViewModel.GetMainCollection()[index] as BaseCollection)?.GetDataList(), category, index, this.mainViewModel.GetCategoriesList().Count);
                        this.listHViewList.Add(popularListView);
                        popularListView.DisplayListIndex = this.displayListIndex++;
                        if (popularListView.ListHView != null)
                        {
                            popularListView.ListHView.KeyEvent += OnWheelEventHandler;
                            //PopularList or Promoted app list is the first list to show
                            //if popular list show,  need limit Up key for popular list, should not move focus to promoted list
                            //if popular list hide,  then need limit left key for editor's list
                            if (index == 0 || !promotedShow)
                            {
                                // Example: for categories [PROMOTEDAPPS, RECOMMENDATIONROW,
                                // APPLIST] with no recommended apps, promotedShow is false, so the
                                // popular row at index 1 takes OnKeyEvent and sets popularShow,
                                // and the app row at index 2 then gets none.
                                AppsLogger.Log("index : " + index + "& promotedShow :" + promotedShow);
                                popularListView.ListHView.KeyEvent += OnKeyEvent;
                                popularShow = true;
                            }
                        }
                        
                    }
                    break;
                case "CATEGORY":
                    {
                        // CATEGORY, GENRE and DEEPLINK rows take only the wheel handler, never
                        // OnKeyEvent.
                        var listView = new MainCategoryListView("MainView.CategoryList" + index);
                        listView.RenderView(BgLayout, (mainViewModel.GetMainCollection()[index] as ListItemCollection)?.GetDataList(), category, index, this.mainViewModel.GetCategoriesList().Count);
                        if (listView.ListHView != null)
                        {
                            listView.ListHView.KeyEvent += OnWheelEventHandler;
                        }
                        this.listHViewList.Add(listView);
                        listView.DisplayListIndex = this.displayListIndex++;
                    }
                    break;
                case "GENRE":
                    {
                        var listView = new MainGenreListView("MainView.GenreList" + index);
                        listView.RenderView(BgLayout, (mainViewModel.GetMainCollection()[index] as ListItemCollection)?.GetDataList(), category, index, this.mainViewModel.GetCategoriesList().Count);
                        if (listView.ListHView != null)
                        {
                            listView.ListHView.KeyEvent += OnWheelEventHandler;
                        }
                        this.listHViewList.Add(listView);
                        listView.DisplayListIndex = this.displayListIndex++;
                    }
                    break;
                case "DEEPLINK":
                    {
                        // A single fixed name, unlike the index-suffixed category and genre rows.
                        var listView = new MainDeeplinkListView("MainView.DeepLinkList");
                        listView.RenderView(BgLayout, (mainViewModel.GetMainCollection()[index] as ListItemCollection)?.GetDataList(), category, index, this.mainViewModel.GetCategoriesList().Count);
                        if (listView.ListHView != null)
                        {
                            listView.ListHView.KeyEvent += OnWheelEventHandler;
                        }
                        this.listHViewList.Add(listView);
                        listView.DisplayListIndex = this.displayListIndex++;
                    }
                    break;
            }
        AppsLogger.Log("Finish drawing list " + index + ", displayListIndex " + this.displayListIndex);
        }

        /// <summary>
        /// The count includes every row in listHViewList, a hidden promoted row among them, and the
        /// impression event is triggered only after the count is set.
        /// </summary>
        public void SetCategoryNumForKPI()
        {
            AppsLogger.Log();
            AppsKPILogger.displayListCount = ListHViewList.Count;
            AppsLogger.Log("this.ListHViewList.Count: " + ListHViewList.Count);

            EventMediator.Trigger("EVENT_SEND_RECOMMENDED_IMPRESSIONG", null);
        }

        /// <summary>
        /// One step of the rendering chain; each step with work left ends by calling CreateTimer,
        /// whose tick queues this callback again. Example with five categories: RenderListViews
        /// draws row 0, step 1 moves drawIndex to 1, step 2 draws row 1, step 3 sees drawIndex 2
        /// with the banner not started and draws the banner, steps 4 to 6 draw rows 2 to 4, and
        /// step 7 sees drawIndex 5 with the banner started and runs the final work without a timer.
        /// </summary>
        private void IdleCallbackFunction()
        {
            AppsLogger.Log("IdleCallback : drawIndex = " + drawIndex);

            // The first pass only advances drawIndex, because row 0 was already drawn; nothing
            // more is rendered until the timer fires.
            if (drawIndex == 0)
            {
                //first list has been drawed
                AppsLogger.Log("drawIndex == 0,  continue to render next list.");
                drawIndex++;
                //use Timer to call render new list, or set banner list will be stretch
                CreateTimer(5);
            }
            else if (drawIndex == mainViewModel.GetCategoriesList()?.Count || (bannerView != null && !BannerView.BStartCreatedBanner && drawIndex < mainViewModel.GetCategoriesList()?.Count && drawIndex == 2))
            {
                //last item has been drawed,  or first list had inited since then drawIndex should from 1 begin
                AppsLogger.Log("drawIndex = " + drawIndex + ", mainViewModel.GetCategoriesList().Count = " + mainViewModel.GetCategoriesList()?.Count);
                // This branch is reached when every row is drawn, or at drawIndex 2 before the
                // banner has started. With one or two categories the banner pass and the final
                // pass see the same drawIndex, so BStartCreatedBanner is what tells them apart;
                // with one category the banner follows row 0 directly.
                if (bannerView != null && !BannerView.BStartCreatedBanner)
                {
                    AppsLogger.Log("IdleCallback : HideLoading");
                    // Loading is hidden here, after the first rows and before the banner contents,
                    // and the whole page is laid out once.
                    LoadingView.Instance.HideLoading();

                    //*** Banner's button will draw after rendering because we need deal with the banner focus 
                    EventMediator.Trigger("EVENT_SET_HEADER_BUTTON_ICON_RESOURCES", null);

                    //Start to show all the Category UI, code from MainView::ShowTVView
                    CommonFunctions.UpdateLayout(CommonFunctions.GetRootParent());
                    CommonFunctions.UpdateLayout(BgLayout);
                    AppsLogger.Log("IdleCallback : Show Main page together.");

                    AppsLogger.Log("IdleCallback : Render Banner Start");
                    RenderBannerView();
                    // Set right after drawing, so the next pass, even at the same drawIndex, takes
                    // the next-row or final path instead of drawing the banner again.
                    BannerView.BStartCreatedBanner = true;
                    AppsLogger.Log("IdleCallback : Render Banner End!");

                    // While a deep link is pending, the draw-done event is left to the block at
                    // the end of this method, which fires it once the target row exists.
                    if (AppController.DeeplinkToMainPublicTVList == null)
                    {
                        //need set focus only after all the list created
                        AppsLogger.Log("Set Main Foucs after all component shown.");

                        EventMediator.Trigger("EVENT_MAIN_LIST_DRAWDONE", null);
                    }
                    AppsLogger.Log("EVENT_SETUP_AFTER_Drow_Banner");
                    //use Timer to call render new list, or set banner list will be stretch
                    CreateTimer(5);
                }
                else
                {
                    //flow to here,  all the contents in the list has been drown
                    HWCLog.LogCheck("PERFORMANCE HWC LOG - Drow list end. list count is : " + drawIndex);
                    // This pass creates no timer, so the chain ends here.
                    AppsLogger.Log("IdleCallback : Drow list end!");

                    // Rows, banner and promoted row all exist at this point, so the row count sent
                    // for KPI is complete.
                    EventMediator.Trigger("EVENT_SETUP_AFTER_SHOW_MAINVIEW", null);

                    //must send KPI impression here due to the promoted list should be re-rendered, and promoted was drawn together with banner
                    SetCategoryNumForKPI();

                    //send content network request
                    if (!CommonStatusFunction.IsRetailMode())
                    {
                        string countryCode = DeviceInfo.Instance.Countrycode;
                        AppsLogger.Log("country code " + countryCode);
                        if (countryCode == "US" && CommonStatusFunction.IsLFDModel())
                        {
                            AppsLogger.Log("request copy right data");
                            (ViewModelContainer.GetViewModel("SettingView") as SettingViewModel)?.FetchCopyRightData();
                        }
                    }

                    // Refresh the view after booting. The show after refresh action occurs background.
                    if (!CommonStatusFunction.IsRetailMode())
                    {
                        AppsLogger.Log("Refresh Main data!");
                        // The fetches run on a thread-pool task, so the idle callback returns
                        // without waiting for them.
                        Task.Run(() =>
                        {
                            AppsLogger.Log("FetchLatestData");
                            mainViewModel.FetchLatestData();
                            AppsLogger.Log("Refresh EU UserCount Data");
                            mainViewModel.FetchEUUserCountData();
                        });
                    }

                    //load beta test app from app server
                    BetaTestDataManager.Instance.GetSupportedAppsData();

                    //request editor choice data
                    if (!CommonStatusFunction.IsRetailMode())
                    {
                        // Editor choice and recommendation-row data are requested only outside
                        // retail mode, while the beta test request above runs in every mode.
                        EditorChoiceDataManager.Instance.RequestEditorChoiceData(500);
                    }

                    //request RecommendationRow data
                    if (!CommonStatusFunction.IsRetailMode())
                    {
                        RecommendationRowDataManager.Instance.Init();
                    }

                    AppsLogger.Log("parentLayout.UnitSizeWidth = " + parentLayout.UnitSizeWidth);
                    AppsLogger.Log("bgLayout.UnitSizeWidth = " + this.BgLayout.UnitSizeWidth);
                    AppsLogger.Log("bgLayout.UnitSizeHeight:" + this.BgLayout.UnitSizeHeight);
                }
            }
            else
            {
                // Middle passes each draw one row and schedule the next pass.
                if (drawIndex < mainViewModel.GetCategoriesList()?.Count)
                {
                    RenderListView(drawIndex);
                    drawIndex++;

                    //UpdateLayout to calculate list's pos in scrollview if focus to list
                    AppsLogger.Log("IdleCallback : UpdateLayout 333");
                    // The layout is recomputed after each row, so that row's position in the
                    // scroll view is known if focus moves to it.
                    CommonFunctions.UpdateLayout(BgLayout);

                    AppsLogger.Log("IdleCallback : UpdateLayout 444 --- render a list,  update layout to show it!");
                    // The timer's tick queues the next idle pass, so drawing goes on at one row
                    // per pass.
                    CreateTimer(5);
                }
                else
                {
                    // Reached when drawIndex is past the category count or the category list is
                    // null.
                    AppsLogger.Log("IdleCallback : Already finish Drow list and banner!");
                }
            }

            //if need locate to specified list and select app
            if (AppController.DeeplinkToMainPublicTVList != null)
            {
                AppsLogger.Log("set focus to Main PUBLICTV List");
                // Every pass that gets here has already advanced drawIndex, so drawIndex - 1 is
                // the last row drawn. Example: after the pass that draws row 3, drawIndex is 4,
                // and row 3's category id is compared with the deep-link target.
                var commonDrawIndex = drawIndex - 1;
                AppsLogger.Log("drawIndex = " + drawIndex + ", mainViewModel.GetCategoriesList().Count = " + mainViewModel.GetCategoriesList()?.Count);
                if (((MainViewCollection.CategoryItem)mainViewModel.GetCategoriesList()?[commonDrawIndex]).id == AppController.DeeplinkToMainPublicTVList)
                {
                    AppsLogger.Log(AppController.DeeplinkToMainPublicTVList + " Already draw finished,  set focus to it.");
                    EventMediator.Trigger("EVENT_MAIN_LIST_DRAWDONE", null);
                    // Clearing the target stops this block on later passes; a banner pass that
                    // follows sees it null and triggers the draw-done event itself.
                    AppController.DeeplinkToMainPublicTVList = null;
                    return;
                }

                // When no row matched, the default focus is set once every row is drawn.
                if (drawIndex == mainViewModel.GetCategoriesList()?.Count)
                {
                    AppsLogger.Log("All the list draw finished,  set default focus.");
                    EventMediator.Trigger("EVENT_MAIN_LIST_DRAWDONE", null);
                    AppController.DeeplinkToMainPublicTVList = null;
                    return;
                }
            }
        }

        /// <summary>
        /// Any running timer is removed first, so only the newest one can tick.
        /// </summary>
        private void CreateTimer(uint milliSec)
        {
            AppsLogger.Log("milliSec = " + milliSec);
            RemoveTimer();
            renderListTimer = new Tizen.NUI.Timer(milliSec);
            renderListTimer.Tick += TimerTick;
            renderListTimer.Start();

            return;
        }

        /// <summary>
        /// Detaching the handler, disposing the timer and nulling the field make repeated calls do
        /// nothing.
        /// </summary>
        private void RemoveTimer()
        {
            if (renderListTimer != null)
            {
                renderListTimer.Stop();
                renderListTimer.Tick -= TimerTick;
                renderListTimer.Dispose();
                renderListTimer = null;
            }
        }

        /// <summary>
        /// Returning false stops the NUI timer after this single tick. RemoveTimer detaches and
        /// disposes it first, so a render timer that the idle callback creates is kept.
        /// </summary>
        private bool TimerTick(object source, EventArgs e)
        {
            AppsLogger.Log("Add Idle callback in TimerTick.");
            RemoveTimer();
            // Each tick queues exactly one idle pass, and a pass draws at most one row.
            if (AppController.AppInstant?.AddIdle(IdleEventDelegate) == false)
            {
                AppsLogger.Log("Error Add Idle function,  call Idle callback directly!!");
                IdleCallbackFunction();
            }
            return false;
        }

        /// <summary>
        /// Hide the content view.
        /// </summary>
        public void HideView()
        {
            // BgLayout is toggled only when the scroll view exists; DestroyView nulls both, so
            // afterwards this call does nothing.
            if (null != ContentScrollView)
            {
                ContentScrollView.Hide();
                if (null != BgLayout)
                    BgLayout.Hide();
            }
        }

        /// <summary>
        /// Show the content view.
        /// </summary>
        public void ShowView()
        {
            AppsLogger.Log();
            if (null != ContentScrollView)
            {
                ContentScrollView.Show();
                if (null != BgLayout)
                    BgLayout.Show();
            }
        }

        /// <summary>
        /// Destroy ContentView.
        /// </summary>
        public void DestroyView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log();
            // Each row destroys its own view before the list is cleared, so the wheel handlers and
            // RefreshRecommendedList find no rows afterwards.
            if (listHViewList != null)
            {
                foreach (var listItem in listHViewList)
                {
                    (listItem as MainListBaseView).DestroyView();
                }
                listHViewList.Clear();
            }

            if (null != ContentScrollView)
            {
                // The handler is removed before disposal, so the disposed view no longer reaches
                // OnScrollFinishedEvent through it.
                ContentScrollView.ScrollFinished -= OnScrollFinishedEvent;
                CommonFunctions.ComponentDispose(ContentScrollView);
                ContentScrollView = null;
            }
            // BgLayout is disposed after its parent scroll view, and nulling both fields makes
            // ShowView and HideView do nothing later.
            CommonFunctions.ComponentDispose(BgLayout);
            BgLayout = null;
        }

        /// <summary>
        /// Acts only on key down: Up raises the scroll view's top clipping to 3 units converted to
        /// pixels, Down sets it back to zero, and parentLayout is laid out again so the change
        /// shows. Returning false leaves the event unconsumed for other handlers.
        /// </summary>
        private bool OnKeyEvent(object sender, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            AppsLogger.Log("[KeyPressedName] : " + e.Key.KeyPressedName + " [KeyState] : " + e.Key.State);

            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Up")
                {
                    {
                        AppsLogger.Log("SetClippingOffsetThree  ");
                        ContentScrollView.ClippingOffset = new Extents(0, 0, (ushort)Tizen.TV.FLUX.DisplayMetrics.Instance.UnitToPixel(3), 0);
                        CommonFunctions.UpdateLayout(parentLayout);
                    }
                }
                if (e.Key.KeyPressedName == "Down")
                {
                    {
                        AppsLogger.Log("SetClippingOffsetZero  ");
                        ContentScrollView.ClippingOffset = new Extents(0, 0, 0, 0);
                        CommonFunctions.UpdateLayout(parentLayout);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Acts only on key-down events from the device named "detent_key_device", turning Left and
        /// Right into jumps between rows. Every such event is consumed by returning true, even when
        /// focus does not move or the key is neither Left nor Right; all other events, and every
        /// event when the wheel is unsupported, return false.
        /// </summary>
        private bool OnWheelEventHandler(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            AppsLogger.Log();
            if (!CommonStatusFunction.IsWheelSupport())
            {
                AppsLogger.Log("Wheel event doesn't support.");
                return false;
            }
            AppsLogger.Log("source :" + source?.ToString() + ",[KeyPressedName] : " + e.Key.KeyPressedName + " [KeyState] : " + e.Key.State + ", e.Key.DeviceName : " + e.Key.DeviceName);
            if (e.Key.State == Key.StateType.Down && e.Key.DeviceName == "detent_key_device")
            {
                ListHEx listView = source as ListHEx;
                AppsLogger.Log("curListView : " + listView?.Name);
                // The source must be the ListHEx that raised the event.
                if (listView == null || ListHViewList == null)
                    return false;
                int listCnt = ListHViewList.Count;
                // The focused list's MainListIndex is used as its position in ListHViewList.
                int curFocusListIdx = listView.MainListIndex;
                AppsLogger.Log("listCnt :" + listCnt + ",curFocusListIdx:" + curFocusListIdx);
                if (e.Key.KeyPressedName == "Left")
                {
                    AppsLogger.Log("move left ");
                    if (curFocusListIdx == 0)
                    {
                        AppsLogger.Log("It's the first one");
                        // At the first row, Left is consumed without moving.
                        return true;
                    }
                    else
                    {

                        MainListBaseView previousListView = ListHViewList[--curFocusListIdx] as MainListBaseView;
                        if (previousListView != null && null != previousListView.ListHView)
                        {
                            AppsLogger.Log("listView.ListHView.Name :" + previousListView.ListHView.Name);
                            //popular list is the first list and promoted list is the second list, when promoted list is hided, need skip it and find next correct list
                            if (previousListView.ListHView.Name == "MainView.PromotedAppsList" && RecommendedAppsCollection.Instance.GetDataList().Count == 0)
                            {
                                // The previous row is the promoted row and is hidden because there
                                // are no recommended apps, so the step is consumed and focus stays
                                // where it is instead of moving past it.
                                AppsLogger.Log("promoted list has been hided, no need set focus on it.");
                                return true;
                            }

                            // Moving left lands on the last item of the previous row, meaning the
                            // last group and the last item in it. Example: a row with 2 groups
                            // whose last group holds 7 items scrolls to and focuses (1, 6).
                            ListHBridge bridge = (previousListView.ListHView.GetBridge() as ListHBridge);
                            if (bridge != null)
                            {
                                // The row is brought on screen before it scrolls and takes focus
                                // inside it.
                                ContentScrollView.RequestChildOnScreen(previousListView.ListHView, true);
                                previousListView.ListHView.ScrollTo(bridge.GetGroupCount() - 1, bridge.GetItemCount(bridge.GetGroupCount() - 1) - 1);
                                StoreFocusController.SetListFocus(previousListView.ListHView, bridge.GetGroupCount() - 1, bridge.GetItemCount(bridge.GetGroupCount() - 1) - 1);
                            }
                        }
                    }
                }
                else if (e.Key.KeyPressedName == "Right")
                {
                    AppsLogger.Log("move right ");
                    // At the last row, Right is consumed without moving.
                    if (curFocusListIdx == (listCnt - 1))
                    {
                        AppsLogger.Log("It's the lasted one");
                        return true;
                    }
                    else
                    {
                        AppsLogger.Log("move to next list");
                        MainListBaseView nextListView = ListHViewList[++curFocusListIdx] as MainListBaseView;
                        if (nextListView != null && null != nextListView.ListHView)
                        {
                            ContentScrollView.RequestChildOnScreen(nextListView.ListHView, true);
                            // Moving right lands on the first item, (0, 0), of the next row.
                            nextListView.ListHView.ScrollTo(0, 0);
                            StoreFocusController.SetListFocus(nextListView.ListHView, 0, 0);
                        }

                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Jumps between rows like OnWheelEventHandler, but finds the current row from the focused
        /// widget instead of the event source: the part of the widget's name before the first comma
        /// is compared with each row's ListHView name. When no row matches, index 0 is used.
        /// </summary>
        private bool OnScrollWheelEventHandler(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (!CommonStatusFunction.IsWheelSupport())
            {
                AppsLogger.Log("Wheel event doesn't support.");
                return false;
            }
            AppsLogger.Log("source :" + source?.ToString() + ",[KeyPressedName] : " + e.Key.KeyPressedName + " [KeyState] : " + e.Key.State + ", e.Key.DeviceName : " + e.Key.DeviceName);
            if (e.Key.State == Key.StateType.Down && e.Key.DeviceName == "detent_key_device")
            {
                FluxViewEx curFocusView = StoreFocusController.GetCurrentFocus();
                AppsLogger.Log("curFocusWgt :" + curFocusView?.FocusWidget?.Name);
                if (curFocusView == null || curFocusView.FocusWidget == null || ListHViewList == null)
                    return false;
                int listCnt = ListHViewList.Count;
                int curFocusListIdx = 0;
                for (int i = 0; i < listCnt; i++)
                {
                    MainListBaseView item = ListHViewList[i] as MainListBaseView;
                    AppsLogger.Log("listView.ListHView.Name :" + item?.ListHView?.Name);
                    // Example: a focus widget named "MainView.GenreList3,5" splits to
                    // "MainView.GenreList3" and matches the row with that name.
                    string[] sub = curFocusView.FocusWidget.Name.Split(",");
                    AppsLogger.Log("sub[0] :" + sub[0]);
                    if (item != null && null != item.ListHView && item.ListHView.Name.Equals(sub[0]))
                    {
                        curFocusListIdx = i;
                        break;
                    }
                }
                AppsLogger.Log("listCnt :" + listCnt + ",curFocusListIdx:" + curFocusListIdx);
                if (e.Key.KeyPressedName == "Left")
                {
                    // Left at row 0 does nothing, yet it is still consumed by the return below.
                    if (curFocusListIdx != 0)
                    {
                        MainListBaseView listView = ListHViewList[--curFocusListIdx] as MainListBaseView;
                        if (listView != null && null != listView.ListHView)
                        {
                            AppsLogger.Log("listView.ListHView.Name :" + listView.ListHView.Name);
                            //popular list is the first list and promoted list is the second list, when promoted list is hided, need skip it and find next correct list
                            if (listView.ListHView.Name == "MainView.PromotedAppsList" && RecommendedAppsCollection.Instance.GetDataList().Count == 0)
                            {
                                AppsLogger.Log("promoted list has been hided, no need set focus on it.");
                                return true;
                            }

                            ListHBridge bridge = (listView.ListHView.GetBridge() as ListHBridge);
                            if (bridge != null)
                            {
                                ContentScrollView.RequestChildOnScreen(listView.ListHView, true);
                                listView.ListHView.ScrollTo(bridge.GetGroupCount() - 1, bridge.GetItemCount(bridge.GetGroupCount() - 1) - 1);
                                StoreFocusController.SetListFocus(listView.ListHView, bridge.GetGroupCount() - 1, bridge.GetItemCount(bridge.GetGroupCount() - 1) - 1);
                            }
                        }
                    }
                }
                else
                {
                    // Any key other than Left, Up and Down included, is handled here as a forward
                    // step.
                    if (curFocusListIdx == (listCnt - 1))
                    {
                        AppsLogger.Log("It's the last one");
                        return true;
                    }
                    else
                    {
                        MainListBaseView listView = ListHViewList[++curFocusListIdx] as MainListBaseView;
                        if (listView != null && null != listView.ListHView)
                        {
                            ContentScrollView.RequestChildOnScreen(listView.ListHView, true);
                            listView.ListHView.ScrollTo(0, 0);
                            StoreFocusController.SetListFocus(listView.ListHView, 0, 0);
                        }
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// A non-negative Y for BgLayout means the top of the page, where the banner sits, has not
        /// scrolled off; the event carries -1 in that case and 1 once it has scrolled away.
        /// </summary>
        private void OnScrollFinishedEvent(object sender, EventArgs e)
        {
            AppsLogger.Log();
            if (null != BgLayout)
            {
                AppsLogger.Log("UnitPositionY = " + BgLayout.UnitPositionY);
                if (BgLayout.UnitPositionY >= 0)  //banner is in screen, ADView need show
                {
                    AppsLogger.Log("banner is in screen, ADView need show");
                    EventMediator.Trigger("EVENT_UPDATE_AD_VIEWABLE", -1);
                }
                else
                {
                    AppsLogger.Log("banner is out of screen, ADView should not show");
                    EventMediator.Trigger("EVENT_UPDATE_AD_VIEWABLE", 1);
                }
            }
        }
    }
}
