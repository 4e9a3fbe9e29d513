/*
 * Base for detail screens shown inside the search app but implemented in an assembly loaded at run
 * time. CreateRootView builds one hidden full-size layout under a parent. LoadDetail finds and
 * caches the assembly, CreateDetailInstance builds a view from it by reflection, and ShowRootView
 * shows the layout and takes focus, remembering the previous focus. HideDetail and ExitDetailCB
 * undo this by hiding the layout and resetting state-machine flags, UI type and focus, while
 * DestroyDetail removes the layout entirely.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Application;
using Layout = Tizen.TV.FLUX.Component.Layout;

namespace Tizen.TV.Service.CommonSearch
{
    internal class DetailView
    {
        /// <summary>
        /// Loaded by LoadDetail on first use and reused by later calls, whatever app or file name
        /// they pass.
        /// </summary>
        protected Assembly detailAssembly;
        protected Layout detailRootLayout;
        /// <summary>
        /// Focus captured when the root view is shown; HideDetail only checks it to decide whether
        /// to request refocus.
        /// </summary>
        private View lastFocusedView;
        /// <summary>
        /// Set by CreateRootView; DestroyDetail relies on it to detach the layout.
        /// </summary>
        private Layout parentLayout;

        public DetailView()
        {
        }

        /// <summary>
        /// Hides, detaches and disposes the root layout so a later CreateRootView can build a fresh
        /// one; does nothing when no layout exists.
        /// </summary>
        public void DestroyDetail()
        {
            if (detailRootLayout != null)
            {
                detailRootLayout.Hide();
                parentLayout.Remove(detailRootLayout);
                detailRootLayout.Dispose();
                detailRootLayout = null;
            }
        }

        public virtual void HideDetail()
        {
            SearchLogger.Log("");
            // A detail opened by the AOV flow returns to the full result view instead of the
            // partial one.
            if (StateMachine.DetailViewState.launchFromAOV)
            {
                SearchLogger.Log("[AOV] Detail View is shown by AOV scenario, return will be fullscreen mode.");
                StateMachine.SearchResultViewState.shownViewType = StateMachine.Shown_View_Type.FULL_SEARCH_RESULT_VIEW_TYPE;
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_PARTIAL_TO_FULL, 0u);
            }

            if (detailRootLayout != null)
            {
                detailRootLayout.Hide();
            }

            StateMachine.DetailViewState.isShown = false;

            if (lastFocusedView != null)
            {
                SearchLogger.Log("-----lastFocusedView focus VIEW: " + lastFocusedView);
                // Focus restoration is left to the event handler; the saved view itself is only
                // logged.
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_TRY_SET_FOCUS, null);
            }

            // Launch resets the UI type to NotSet, so returning to the partial view restores
            // Partial here; any other type is left unchanged.
            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                UIType uiType = CommonFunction.GetSearchAllAppName().GetUITypeByApplicationId();
                if (uiType == UIType.NotSet)
                {
                    AppContextExtension.SetUIType(UIType.Partial);
                    uiType = CommonFunction.GetSearchAllAppName().GetUITypeByApplicationId();
                    SearchLogger.Log("----- UIType " + uiType);
                }
            }

            // One-shot flag: the default-focus request is sent once and the flag is cleared so
            // later hides don't repeat it.
            if (StateMachine.EnterPointState.isLaunchMatchedContent)
            {
                SearchLogger.Log("Search directly Launch CBD, return partial Nlist default focus!!!");
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_TRY_SET_FOCUS, true);
                StateMachine.EnterPointState.isLaunchMatchedContent = false;
            }
        }

        /// <summary>
        /// Passed to the detail as its close callback and also called on Back; HideDetail is
        /// virtual, so a subclass override runs here.
        /// </summary>
        protected void ExitDetailCB()
        {
            SearchLogger.Log("-----start");
            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                SearchLogger.Log("SetTransparency to true to enable the tv sound in background");
                // Transparency is enabled before hiding so the partial view returns with
                // background TV sound.
                Window.Instance.SetTransparency(true);
            }
            HideDetail();
            KpiLogger.Instance.UpdateKpiPGEnterTime("na");
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Returns true when an assembly is available, loading it only if none is cached. With
        /// shared resource path P and name N it tries P plus the newer lib folder plus N.dll, then
        /// the legacy lib folder; if neither file exists or loading throws, the field stays null
        /// and false is returned.
        /// </summary>
        protected bool LoadDetail(string callerApp, string dllName)
        {
            SearchLogger.Log("-----start");
            if (detailAssembly == null)
            {
                ApplicationInfo appInfo = new ApplicationInfo(callerApp);
                // Without a shared resource path there is nowhere to look, so the info object is
                // disposed and false is returned.
                if (appInfo == null || string.IsNullOrEmpty(appInfo.SharedResourcePath))
                {
                    try
                    {
                        appInfo.Dispose();
                    }
                    catch (Exception e)
                    {
                        SearchLogger.Log("Catch Exception : " + e);
                    }
                    SearchLogger.Log("-----no app info or SharedResourcePath for " + callerApp);
                    return false;
                }

                string legacyLibPath = appInfo.SharedResourcePath + "lib/netcoreapp2.0/";
                string dllPath = appInfo.SharedResourcePath + "lib/net6.0-tizen8.0/" + dllName + ".dll";
                if (!File.Exists(dllPath))
                {
                    dllPath = legacyLibPath + dllName + ".dll";
                }

                SearchLogger.Log("----- Load " + callerApp + " DetailAssembly, file = " + dllPath);
                if (File.Exists(dllPath))
                {
                    try
                    {
                        // Loads into the default context, which keeps the assembly loaded for the
                        // life of the process.
                        detailAssembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(dllPath);
                    }
                    catch (Exception e)
                    {
                        SearchLogger.Log("----- load " + callerApp + " DetailAssembly exception. Message = " + e);
                    }
                }
                else
                {
                    SearchLogger.Log("----- Common Detail file: " + dllPath + ", is not exists");
                }

                if (appInfo != null)
                {
                    appInfo.Dispose();
                    appInfo = null;
                }
            }

            if (detailAssembly == null)
            {
                SearchLogger.Log("----- detailAssembly == null !!!");
                return false;
            }

            SearchLogger.Log("-----end");
            return true;
        }

        /// <summary>
        /// Needs detailRootLayout to be non-null, which callers check. Focus is read before the
        /// layout takes it, so the saved view is the search UI's own focus.
        /// </summary>
        protected void ShowRootView()
        {
            lastFocusedView = FocusManager.Instance.GetCurrentFocusView();
            if (lastFocusedView != null)
            {
                SearchLogger.Log("-----lastFocusedView focus VIEW: " + lastFocusedView);
            }

            if (StateMachine.EntryViewState.isIMEShown)
            {
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_HIDE_IME_PANEL, null);
            }

            detailRootLayout.Show();
            FocusManager.Instance.SetCurrentFocusView(detailRootLayout);
            KpiLogger.Instance.SendKpiPageOut(KpiLogger.Instance.pgExitMethod, false);
        }

        /// <summary>
        /// Returns null on any failure: no assembly loaded (the exception is caught), type not
        /// found, no matching constructor, constructor throws, or the object isn't a SAFBaseView.
        /// </summary>
        protected SAFBaseView CreateDetailInstance(string detailType, Type[] typeArr, object[] objArr)
        {
            SearchLogger.Log("-----start");
            Type type = null;
            try
            {
                type = detailAssembly.GetType(detailType);
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
                return null;
            }

            SAFBaseView instance = null;
            if (type != null)
            {
                SearchLogger.Log("-----Type.string = " + type.FullName);
                try
                {
                    // The parameter path needs both arrays non-empty and of equal length; Launch's
                    // five types and five values qualify. Otherwise the parameterless constructor
                    // is used.
                    if (typeArr != null && objArr != null && typeArr.Length != 0 && objArr.Length == typeArr.Length)
                    {
                        SearchLogger.Log("-----Deliver specified parameter to create instance");
                        if (type.GetConstructor(typeArr) != null)
                        {
                            SearchLogger.Log("-----Create Instance [" + type.FullName + "] with specified parameter contructor");
                            instance = Activator.CreateInstance(type, objArr) as SAFBaseView;
                        }
                        else
                        {
                            SearchLogger.Log("-----Not find constructor includes specified parameter");
                            instance = null;
                        }
                    }
                    else
                    {
                        SearchLogger.Log("-----Create Instance with no parameter contructor");
                        instance = Activator.CreateInstance(type) as SAFBaseView;
                    }
                }
                catch (Exception e)
                {
                    SearchLogger.Log("-----Create Instance error: " + e);
                }
            }

            if (instance == null)
            {
                SearchLogger.Log("-----Not find Detail");
            }

            SearchLogger.Log("-----end");
            return instance;
        }

        /// <summary>
        /// Builds the root layout once; later calls keep the first parent and ignore baseLayout.
        /// </summary>
        public void CreateRootView(Layout baseLayout)
        {
            if (detailRootLayout == null)
            {
                parentLayout = baseLayout;
                detailRootLayout = new Layout()
                {
                    Name = "detailRootLayout",
                    Focusable = true
                };
                ((LayoutItemParam)detailRootLayout.LayoutParam).WidthResizePolicy = ResizePolicyTypes.FillToParent;
                ((LayoutItemParam)detailRootLayout.LayoutParam).HeightResizePolicy = ResizePolicyTypes.FillToParent;
                detailRootLayout.LayoutParam.Align = Aligns.Center;
                parentLayout.Add(detailRootLayout);
                // Added hidden; ShowRootView makes it visible when a detail is launched.
                detailRootLayout.Hide();
            }
        }
    }
}
