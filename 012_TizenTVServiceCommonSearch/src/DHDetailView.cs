/*
 * Opens a detail screen for a chosen content ID, using a view class from an assembly loaded at run
 * time, and closes it again. Launch loads the assembly through the base class and shows the shared
 * root layout. It then builds the detail object by reflection, with ExitDetailCB as its close
 * callback, and starts a 50 ms timer whose tick passes the search uuid and voice flag to the
 * detail and shows it. The Back key and the close callback both lead to HideDetail, which tears
 * the detail down before the base class restores focus and UI state. Launch, the tick and the key
 * handler all use the timer field, and each path that clears it stops, unsubscribes and disposes
 * it.
 */
using System;
using LitJson;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Application;

namespace Tizen.TV.Service.CommonSearch
{
    internal class DHDetailView : DetailView
    {
        /// <summary>
        /// Shared instance, although the public constructor still allows others, each with its own
        /// assembly, layout and detail fields.
        /// </summary>
        public static readonly DHDetailView Instance = new DHDetailView();
        /// <summary>
        /// Set by Launch and cleared by HideDetail once teardown succeeds; null means no detail is
        /// live.
        /// </summary>
        public SAFBaseView DHdetailInstance;
        private Timer showDetailTimer;

        public DHDetailView()
        {
            SearchLogger.Log("-----");
        }

        public bool Launch(string contentID)
        {
            SearchLogger.Log("-----start contentID = " + contentID);
            // Fails early when the assembly can't be found or loaded; the base class caches it, so
            // only the first call reads the file.
            if (LoadDetail("com.quavilor.tv.ContentsBrowserDetail", "ContentsBrowserDetailCommon") == false)
            {
                SearchLogger.Log("----- detailAssembly == error !!!, return !!!");
                return false;
            }

            try
            {
                // Resets the UI type to NotSet; the base HideDetail sets it back to Partial when
                // returning to the partial result view. Failures here are logged and Launch
                // carries on.
                AppContextExtension.SetUIType(UIType.NotSet);
                UIType uiType = CommonFunction.GetSearchAllAppName().GetUITypeByApplicationId();
                SearchLogger.Log("----- UIType " + uiType);
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
            }
            if (detailRootLayout == null)
            {
                // Asks for the background layout when none exists yet; the field is read again
                // below, and if it is still null the root is not shown and a null parent goes to
                // the detail constructor.
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CREATE_DETAIL_BG_LAYOUT, "ContentsBrowserDetail");
            }

            if (detailRootLayout != null)
            {
                ShowRootView();
                detailRootLayout.KeyEvent += DetailRootLayout_KeyEvent;
            }
            Action callback = ExitDetailCB;
            // These five types must match a constructor on the detail type exactly; if none does,
            // CreateDetailInstance returns null with no fallback, and Launch still returns true.
            Type[] typeArr = new Type[] { typeof(View), typeof(string), typeof(string), typeof(Action), typeof(string) };
            object[] objArr = new object[] { detailRootLayout, CommonFunction.GetSearchAllAppName(), contentID, callback, "detail" };
            DHdetailInstance = CreateDetailInstance("Tizen.TV.ContentsBrowserDetail.CommonTerra", typeArr, objArr);

            SearchLogger.Log("Show detail 50ms later.");
            // Rendering waits 50 ms so the root layout is shown first; a Back press in that window
            // cancels the timer and nothing is rendered.
            showDetailTimer = new Timer(50);
            showDetailTimer.Tick += ShowDetailTimer_Tick;
            showDetailTimer.Start();
            return true;
        }

        private bool DetailRootLayout_KeyEvent(object source, View.KeyEventArgs e)
        {
            SearchLogger.Log("e.Key.State : " + e.Key.State);
            SearchLogger.Log("e.Key.KeyPressedName : " + e.Key.KeyPressedName);
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    // Cancelling the pending tick stops ShowDetailTimer_Tick from rendering a
                    // detail that is being closed.
                    if (showDetailTimer != null)
                    {
                        showDetailTimer.Stop();
                        showDetailTimer.Tick -= ShowDetailTimer_Tick;
                        showDetailTimer.Dispose();
                        showDetailTimer = null;
                    }
                    ExitDetailCB();
                    // Back is consumed here; other keys and key-up events return false and
                    // propagate.
                    return true;
                }
            }

            return false;
        }

        private bool ShowDetailTimer_Tick(object source, Timer.TickEventArgs e)
        {
            SearchLogger.Log("");
            // The timer is one-shot: clearing it first leaves the field null for the next Launch.
            if (showDetailTimer != null)
            {
                showDetailTimer.Stop();
                showDetailTimer.Tick -= ShowDetailTimer_Tick;
                showDetailTimer.Dispose();
                showDetailTimer = null;
            }

            if (DHdetailInstance != null)
            {
                try
                {
                    JsonData param = new JsonData();
                    param.Add("uuid", StateMachine.SearchQueryState.uuid);
                    // Voice queries get an extra launch-tag parameter; otherwise the detail
                    // receives only the uuid.
                    if (StateMachine.SearchQueryState.isVoiceQuery == true)
                    {
                        string query = "&launch_tag=voice";
                        param.Add("SearchYouTubeAdditionalParam", query);
                    }
                    SearchLogger.Log("-- Handover param to CBDetail... " + param.ToJson());

                    ViewInfo detailViewInfo = new ViewInfo();
                    detailViewInfo.navigateViewInfo.Parameter = param;
                    DHdetailInstance.RenderView(detailViewInfo);
                }
                catch (Exception e2)
                {
                    SearchLogger.Log("----- DHdetailInstance.RenderView() error  : " + e2);
                }

                // Separate try blocks mean ShowView is still tried when RenderView throws, and
                // isShown becomes true either way.
                try
                {
                    DHdetailInstance.ShowView();
                }
                catch (Exception e2)
                {
                    SearchLogger.Log("----- DHdetailInstance.ShowView() error  : " + e2);
                }

                StateMachine.DetailViewState.isShown = true;

                // The window is activated only when launched from VIF while an utterance is
                // playing.
                if (StateMachine.EnterPointState.launchFromVIF && StateMachine.VIFState.isPlayUtterance)
                {
                    SearchLogger.Log("launchFromVIF is true && isPlayUtterance is true, load ContentsBrowserDetail dll ");
                    Window.Instance.Activate();
                }

                SearchLogger.Log("-----end return true");
            }
            else
            {
                SearchLogger.Log("-----end return false");
            }
            // Returning false tells the timer not to fire again.
            return false;
        }


        public override void HideDetail()
        {
            SearchLogger.Log("-----start");
            if (DHdetailInstance != null)
            {
                try
                {
                    SearchLogger.Log("-----Destroy DHdetailInstance");
                    // Hide, pause, then destroy; if any step throws, the field keeps its value and
                    // a later HideDetail tries the teardown again.
                    DHdetailInstance.HideView();
                    DHdetailInstance.PauseView();
                    DHdetailInstance.DestroyView();
                    DHdetailInstance = null;
                }
                catch (Exception e)
                {
                    SearchLogger.Log("Exception : " + e);
                }
            }

            if (detailRootLayout != null)
            {
                // Removes the Back handler that Launch adds on each launch.
                detailRootLayout.KeyEvent -= DetailRootLayout_KeyEvent;
            }

            // Runs after the detail is destroyed, so hiding the root layout and restoring focus
            // and UI type come last.
            base.HideDetail();
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Pauses the detail without hiding or destroying it; does nothing when no detail is live.
        /// </summary>
        public void PauseView()
        {
            if (DHdetailInstance != null)
            {
                try
                {
                    DHdetailInstance.PauseView();
                }
                catch (Exception e)
                {
                    SearchLogger.Log("Exception : " + e);
                }
            } //end of if (DHdetailInstance != null)
        }

    }
}
