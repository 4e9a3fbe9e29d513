/*
 * Provides the shared base for billing screens. The constructor builds mainLayout and hooks its
 * key events. RenderView attaches the layout to a parent RootLayout or to the window's default
 * layer, then calls the subclass's _RenderView. PauseView and ResumeView save and restore the
 * focused view in lastFocusObj, and DestroyView tears down overlays before disposing the layout.
 * One slot each holds the loading spinner, the popup and the Wi-Fi connecting toast, and every
 * popup dismissal ends by restoring focus, navigating back through Router or exiting through
 * BillingProcessManager.
 */
using System;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.Network.WiFi;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Network.TVConnection;
using com.quavilor.tv.CSBilling.Core;
using static com.quavilor.tv.CSBilling.Core.Utils;

namespace com.quavilor.tv.CSBilling.FluxView
{
    /// <summary>
    /// Subclasses supply the abstract hooks; everything else here is shared overlay, focus and
    /// network-error handling that acts on the protected fields below.
    /// </summary>
    public abstract class FluxBaseView : IBaseView
    {
        /// <summary>
        /// Set once per instance to a fresh GUID string in the constructor.
        /// </summary>
        protected string viewID = String.Empty;
        /// <summary>
        /// Cleared in PauseView and set again in ResumeView; nothing in this class reads it.
        /// </summary>
        protected bool isActive = true;
        /// <summary>
        /// Holds the parent passed to RenderView when it is a RootLayout, otherwise null;
        /// OnRotationChanged and ShowMainLayout dereference it without a null check.
        /// </summary>
        protected RootLayout rootLayout = null;
        /// <summary>
        /// Created in the constructor, attached in RenderView, then disposed and set to null in
        /// DestroyView.
        /// </summary>
        protected BillingLayout mainLayout;
        protected RootLayout KnoxLayout = null;
        /// <summary>
        /// Single loading slot: PlayLoading does nothing while it is set, and StopLoading,
        /// DestroyView and ResumeView's early return all test it.
        /// </summary>
        protected BillingLoading loading = null;
        /// <summary>
        /// Single popup slot: each ShowPopup overload creates a popup only while this is null, so a
        /// second request is silently dropped until HidePopup clears it.
        /// </summary>
        protected BillingPopup popup = null;
        /// <summary>
        /// The view to refocus after an overlay closes; it is captured before spinners, exit,
        /// version and sign-out popups and on pause.
        /// </summary>
        protected View lastFocusObj = null;
        /// <summary>
        /// Starts false and is only read in this class; while it is false, dismissing an error
        /// popup or pausing with a popup up calls Router.Instance.Back(true) instead of restoring
        /// focus.
        /// </summary>
        protected bool renderComplete = false;
        /// <summary>
        /// Non-null only while a Wi-Fi connection attempt is being waited on; HideToastPopup
        /// destroys it and also unsubscribes the Wi-Fi callback.
        /// </summary>
        private BillingConnectingToastPopup connectingtoastpopup = null;

        protected abstract void _RenderView(NavigateInfo navigateInfo);
        protected abstract void _DestroyView(NavigateInfo navigateInfo);
        protected abstract void RenderMainLayout();
        protected abstract void DestroyMainLayout();
        public abstract void ShowView(NavigateInfo navigateInfo = null);
        public abstract void HideView(NavigateInfo navigateInfo = null);

        /// <summary>
        /// 렌더 함수
        /// 화면에 보여줌
        /// </summary>
        /// <param name="object parentLayout"> 부모 레이아웃 또는 네비게이터를 할당합니다 </param>
        /// <param name="NavigateInfo navigateInfo"> 화면에서 보여줄 정보를 할당합니다 </param>
        public void RenderView(object parentLayout, NavigateInfo navigateInfo = null)
        {
            BillingLogger.Start("");

            // The as cast yields null for a null parent or for any object that isn't a RootLayout,
            // such as a navigator, and that sends the layout to the default layer.
            rootLayout = parentLayout as RootLayout;

            if (rootLayout == null)
            {
                Window.Instance.GetDefaultLayer().Add(mainLayout);
            }
            else
            {
                // UpdateLayout runs right after adding so the parent measures the new child before
                // the subclass starts filling it.
                rootLayout.Add(mainLayout);
                rootLayout.UpdateLayout();
            }

            // The base attachment happens first, so _RenderView can assume mainLayout is already
            // in the tree.
            _RenderView(navigateInfo);
        }

        /// <summary>
        /// DestroyView
        /// 화면에서 보여졌던 레이아웃 등을 제거해줌.
        /// </summary>
        public void DestroyView(NavigateInfo navigateInfo = null)
        {
            // The subclass teardown runs before the overlays and layout are removed, while
            // mainLayout still exists.
            _DestroyView(navigateInfo);

            if (null != loading)
            {
                loading.StopLoading();
                loading = null;
            }

            if (null != popup)
            {
                popup.HidePopup();
                popup = null;
            }

            // HideToastPopup dereferences the toast, so it is only called when one exists; it also
            // drops the Wi-Fi state subscription so no callback reaches a destroyed view.
            if (connectingtoastpopup != null)
            {
                HideToastPopup();
            }

            if (rootLayout != null)
            {
                rootLayout.Remove(mainLayout);
                Window.Instance.GetDefaultLayer().Remove(rootLayout);
            }
            else
            {
                Window.Instance.GetDefaultLayer().Remove(mainLayout);
            }

            // Unhooking before Dispose mirrors the subscription made in the constructor; after
            // this line mainLayout is null, so any later call that touches it throws.
            mainLayout.KeyEvent -= OnKeyEvent;
            mainLayout.Dispose();
            mainLayout = null;
        }

        public virtual void UpdateView()
        {

        }

        /// <summary>
        /// ResumeView
        /// Pause 되었다가 다시 돌아왔을 시 뷰를 재생 처리를 위한 함수
        /// </summary>
        public virtual void ResumeView(NavigateInfo navigateInfo = null)
        {
            // Resume always marks the view active, even when an overlay makes it return early
            // below.
            BillingLogger.Info($"loading: {loading}, connectingtoastpopup: {connectingtoastpopup}, popup: {popup}, lastFocusObj: {lastFocusObj}");
            isActive = true;

            // While a spinner, connecting toast or popup is still held, focus is left where it is;
            // stored focus is only reapplied when no overlay remains.
            if (loading != null || connectingtoastpopup != null || popup != null)
            {
                return;
            }

            if (lastFocusObj != null)
            {
                FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
            }
        }

        /// <summary>
        /// PauseView
        /// 뷰가 사라지거나 다른 페이지로 넘어가기 전에 처리
        /// Homekey등으로 빠져 돌아왔을 경우에도 처리
        /// </summary>
        public virtual void PauseView(NavigateInfo navigateInfo = null)
        {
            BillingLogger.Info($"loading: {loading}, connectingtoastpopup: {connectingtoastpopup}, popup: {popup}, lastFocusObj: {lastFocusObj}");
            isActive = false;

            // A running spinner or Wi-Fi attempt is left untouched on pause, and lastFocusObj is
            // not updated in that case.
            if (loading != null || connectingtoastpopup != null)
            {
                return;
            }

            if (popup != null)
            {
                // Popups whose feedback code is Exit or CancelExit are torn down on pause; for
                // example, the sign-out popup is created with Exit, so pausing while it shows
                // reaches BillingExit if the popup reports one button.
                if (popup.FeedbackCode == (int)PopupFeedbackReturnCode.Exit || popup.FeedbackCode == (int)PopupFeedbackReturnCode.CancelExit)
                {
                    BillingLogger.Start("");
                    // The button count is read before HidePopup and the null assignment, because
                    // the popup object can't be queried afterwards.
                    var bExit = popup.BillingPopupButtonCount == 1;
                    popup.HidePopup();
                    popup = null;
                    if(bExit == true)
                    {
                        BillingProcessManager.Instance.BillingExit();
                    }
                }
                else
                {
                    popup.HidePopup();
                    popup = null;

                    // When the screen never finished rendering there is nothing to return to, so
                    // the view navigates back instead of saving focus.
                    if (renderComplete == false)
                    {
                        BillingLogger.Start("");
                        
                        Router.Instance.Back(true);
                        return;
                    }
                        // Focus is saved only when something is focused, so an earlier saved view
                        // survives a pause where nothing has focus.
                        if (FocusManager.Instance.GetCurrentFocusView() != null)
                    {
                        lastFocusObj = FocusManager.Instance.GetCurrentFocusView();
                    }
                    BillingLogger.Info("lastFocusObj = " + lastFocusObj);
                    FocusManager.Instance.ClearFocus();
                }
            } else {
                // With no popup, pause saves the focused view if there is one and then clears
                // focus so nothing on this screen reacts while it is paused.
                BillingLogger.Start("");
                if (FocusManager.Instance.GetCurrentFocusView() != null)
                {
                    lastFocusObj = FocusManager.Instance.GetCurrentFocusView();
                }
                FocusManager.Instance.ClearFocus();
            }
        }

        /// <summary>
        /// OnRotationChanged
        /// 비율에 맞게 UI를 조정해줌, 뷰에 따라 override해야 함.
        /// </summary>
        public virtual void OnRotationChanged()
        {
            BillingLogger.Start("");
            // Portrait mode gets a 17-unit top and bottom margin, landscape gets 0; rootLayout
            // must be non-null, which only holds when RenderView received a RootLayout.
            rootLayout.LayoutParam.Margin.TopMargin= (SystemInfoGetter.Instance.IsPortrait)?17:0;
            rootLayout.LayoutParam.Margin.BottomMargin= (SystemInfoGetter.Instance.IsPortrait)?17:0;
        }

        /// <summary>
        /// FluxBaseView
        /// 생성자 함수
        /// </summary>
        protected FluxBaseView()
        {
            BillingLogger.Info("");
            // A new GUID per construction makes each view instance's ID distinct.
            viewID = Guid.NewGuid().ToString();
            lastFocusObj = null;
            // Focus is cleared before the new layout exists, so no view of the previous screen
            // keeps focus while this one builds.
            FocusManager.Instance.ClearFocus();

            mainLayout = new BillingLayout(LayoutTypes.RelativeLayout);
            mainLayout.Name = "MainLayout";
            mainLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL;
            mainLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL;
            mainLayout.LayoutParam.Align = Aligns.Center | Aligns.VCenter;
            mainLayout.LayoutParam.ItemGap = 0;
            // The container itself never takes focus; focus lands on child controls that
            // subclasses add.
            mainLayout.Focusable = false;
            mainLayout.BackgroundColor = Color.Transparent;
            mainLayout.LayoutParam.ExpandWidthToUIArea = true;
            // Subscribed here and removed in DestroyView, so key handling is live from
            // construction until destruction.
            mainLayout.KeyEvent += OnKeyEvent;
        }

        /// <summary>
        /// PlayLoading
        /// 화면에 로딩이미지 출력
        /// </summary>
        protected void PlayLoading()
        {
            // Repeated calls while a spinner runs are ignored and do not overwrite lastFocusObj.
            if ( null == loading )
            {
                if ( FocusManager.Instance.GetCurrentFocusView() != null )
                {
                    // Focus is captured before the spinner appears so that StopLoading(true) can
                    // return it afterwards.
                    lastFocusObj = FocusManager.Instance.GetCurrentFocusView();
                }

                loading = new BillingLoading("C_Loading_01");
                loading.PlayLoading();
            }
        }

        /// <summary>
        /// StopLoading
        /// 화면에 로딩 화면 제거
        /// </summary>
        protected void StopLoading(bool isSetFocus = false)
        {
            // With no spinner running this does nothing, including the focus restore.
            if ( null != loading )
            {
                loading.StopLoading();
                loading = null;

                // The default false leaves focus alone; the error-popup methods call StopLoading()
                // this way because the popup they show next takes over focus.
                if(isSetFocus)
	            {
                    if(lastFocusObj != null)
                    {
                        FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
                    }
                }
            }
        }

        /// <summary>
        /// ShowPopup
        /// 버튼이 한개고, 팝타이틀이 없는 팝업에 사용
        /// </summary>
        /// <param name="string description"> 팝업에서 사용할 Description 문자열 </param>
        /// <param name="string btnText"> 팝업 버튼에 쓰일 문자열 </param>
        protected void ShowPopup(string description, string btnText)
        {
            BillingLogger.Info("");
            // Single-button popup without a title; it is ignored when a popup is already held.
            if (null == popup)
            {
                popup = new BillingPopup("P_PopupBasicBottom_02");
                popup.ShowPopup(description, btnText);
            }
        }

        /// <summary>
        /// ShowPopup
        /// 버튼이 한개고, 팝타이틀이 있는 팝업에 사용
        /// </summary>
        /// <param name="string title"> 팝업에서 사용할 팝업 타이틀 </param>
        /// <param name="string description"> 팝업에서 사용할 Description 문자열 </param>
        /// <param name="string btnText"> 팝업 버튼에 쓰일 문자열 </param>
        protected void ShowPopup(string title, string description, string btnText, int feedbackReturnMode=(int)PopupFeedbackReturnCode.Back, bool needAutoHideTimer=true, string popUpTitleYN = "Y")
        {
            BillingLogger.Info("popUpTitleYN: " + popUpTitleYN);
            
            if (null == popup)
            {
                // Only the exact string "Y" selects the titled template; "N", "y" or any other
                // value selects the small template and passes an empty title, discarding the title
                // argument.
                if(popUpTitleYN == "Y") 
                {
                    popup = new BillingPopup("P_PopupBasicBottom_01");
                    popup.ShowPopup(title, description, btnText, feedbackReturnMode, needAutoHideTimer);
                }
                else
                {
                    popup = new BillingPopup("P_PopupSmallBottom_01");
                    popup.ShowPopup("", description, btnText, feedbackReturnMode, needAutoHideTimer);
                }
            }
        }

        /// <summary>
        /// ShowPopup
        /// 버튼이 두개고, 팝타이틀이 있는 팝업에 사용
        /// </summary>
        /// <param name="string title"> 팝업에서 사용할 팝업 타이틀 </param>
        /// <param name="string description"> 팝업에서 사용할 Description 문자열 </param>
        /// <param name="string btn1Text"> 팝업 좌측 버튼에 쓰일 문자열 </param>
        /// <param name="string btn2Text"> 팝업 우측 버튼에 쓰일 문자열 </param>
        /// <param name="string popUpTitleYN"> 팝업 타이틀 출력 여부 </param>
        protected void ShowPopup(string title, string description, string btn1Text, string btn2Text, int initBtnFocusIndex, string popUpTitleYN = "Y")
        {
            BillingLogger.Info("popUpTitleYN:  " + popUpTitleYN);

            if (null == popup)
            {
                // Only indexes 0 and 1 are valid for two buttons; any other value falls back to 0,
                // for example 5 becomes 0 and -1 becomes 0.
                if (initBtnFocusIndex < 0 || 1 < initBtnFocusIndex)
                {
                    initBtnFocusIndex = 0;
                }
                if(popUpTitleYN == "Y") 
                {
                    popup = new BillingPopup("P_PopupBasicBottom_01");
                    popup.ShowPopup(title, description, btn1Text, btn2Text, initBtnFocusIndex, HorizontalAlignment.Begin);
                }
                else
                {
                    popup = new BillingPopup("P_PopupSmallBottom_01");
                    popup.ShowPopup("", description, btn1Text, btn2Text, initBtnFocusIndex, HorizontalAlignment.Begin);
                }
            }
        }

        /// <summary>
        /// HidePopup
        /// 화면에 출력되는 팝업의 숨김
        /// </summary>
        protected void HidePopup(bool isSetFocus = true)
        {
            // With no popup held this does nothing, so focus is not restored even when isSetFocus
            // is true.
            if ( null != popup )
            {
                popup.HidePopup();
                popup = null;

                // Handlers that exit or launch another flow pass false so focus doesn't jump back
                // to the screen during that transition.
                if (isSetFocus == true)
                {
                    if (lastFocusObj != null)
                    {
                        FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
                    }
                }
            }
        }
        
        /// <summary>
        /// ShowExitPopup
        /// </summary>
        public void ShowExitPopup()
        {
            if (null == popup)
            {
                // The KPI popup-enter event is logged only when the popup is actually created,
                // matching the OnExitPopup call in the back handler.
                BillingKPILog.Instance.OnEnterPopup(BLKPIPageCategory.PopupExit);
                if (FocusManager.Instance.GetCurrentFocusView() != null)
                {
                    lastFocusObj = FocusManager.Instance.GetCurrentFocusView();
                }

                // Initial focus index 1 puts focus on the second, cancel, button, and "N" selects
                // the small template, so the exit title text is not shown.
                ShowPopup(CommonReosurce.GetTextResource("COM_SID_EXIT"),
                    CommonReosurce.GetTextResource("TV_SID_DO_YOU_WANT_TO_EXIT"),
                    CommonReosurce.GetTextResource("COM_SID_EXIT"),
                    CommonReosurce.GetTextResource("COM_SID_CANCEL"), 1, "N");

                // The feedback code is overwritten after ShowPopup because the two-button overload
                // takes no feedback argument; Back keeps PauseView from treating this popup as an
                // Exit popup.
                popup.FeedbackCode = (int)PopupFeedbackReturnCode.Back;
                popup.PopupBackEvent += ExitPopup_OnBackEvent;
            }
        }
        /// <summary>
        /// ExitPopup_OnBackEvent
        /// </summary>
        protected void ExitPopup_OnBackEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Info($"Button back: {e.BackType}");
            BillingKPILog.Instance.OnExitPopup();
            // Button1Click is the first button, which ShowExitPopup labels with the exit text;
            // every other back type, including the cancel button, is treated as cancel.
            if (e.BackType == PopupBackEventType.Button1Click)
            {
                HidePopup(false);
                //Experience('EE') : Exit Popup 내 Exit 버튼 클릭 시 발송
                BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.ExitPopupExit);
                // A completed payment keeps its state; any other state is recorded as a user
                // cancel before the billing flow exits.
                if (PaymentManager.Instance.PayState != PaymentState.PaymentCompleted)
                {
                    PaymentManager.Instance.PayState = PaymentState.PaymentUserCancel;
                }
                BillingProcessManager.Instance.BillingExit();
            }
            else
            {
                // Cancel restores the focus captured in ShowExitPopup.
                HidePopup(true);
                //Experience('EF') : Exit Popup 내 Cancel 버튼 클릭 시 발송
                BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.ExitPopupCancel);
            }
        }

        /// <summary>
        /// Show Version popup
        /// </summary>
        public void ShowVersionPopup(string Content)
        {
            if (null == popup)
            {
                if (FocusManager.Instance.GetCurrentFocusView() != null)
                {
                    lastFocusObj = FocusManager.Instance.GetCurrentFocusView();
                }

                // The "{0}" placeholder is removed from the resource text so the title shows
                // without a value substituted into it.
                string strVersion = CommonReosurce.GetTextResource("TV_SID_MIX_VERSION_NO_COLON").Replace("{0}", "");
                // Uses the titled single-button template with Back feedback and the auto-hide
                // timer on.
                ShowPopup(strVersion, Content, CommonReosurce.GetTextResource("COM_TV_SID_OK"), (int)PopupFeedbackReturnCode.Back, true, "Y");

                popup.PopupBackEvent += VersionPopup_OnBackEvent;
            }
        }
        /// <summary>
        /// VersionPopup_OnBackEvent
        /// </summary>
        protected void VersionPopup_OnBackEvent(object o, PopupBackEventArgs e)
        {
            // Dismissal restores the focus captured before the version popup opened.
            HidePopup();
        }

        /// <summary>
        /// ShowAccountSignOutPopup
        /// </summary>
        public void ShowAccountSignOutPopup()
        {
            // Unlike the other popup helpers, focus is captured before the null check, so it is
            // saved even when no popup is shown.
            if (FocusManager.Instance.GetCurrentFocusView() != null)
            {
                lastFocusObj = FocusManager.Instance.GetCurrentFocusView();
            }
            if (null == popup)
            {

                //popup needs only "Back" event, when signout popup is on View, homekey and return event should be occurred same.
                Router.Instance.GetCurrentView()?.PauseView();

                // Exit feedback with no auto-hide timer keeps this popup up until the user acts,
                // and it marks it for PauseView's exit path.
                ShowPopup(CommonReosurce.GetTextResource("COM_DID_MAIN_NOTICE_KR_POPUP"),
                    CommonReosurce.GetTextResource("TV_SID_PAYMENT_QUAVILOR_CHECKOUT_CLOSED_CAHNGED"),
                    CommonReosurce.GetTextResource("COM_TV_SID_OK"), (int)PopupFeedbackReturnCode.Exit, false, "N");

                popup.PopupBackEvent += AccountSignOutPopup_OnBackEvent;

            }
        }
        /// <summary>
        /// AccountSignOutPopup_OnBackEvent
        /// </summary>
        protected void AccountSignOutPopup_OnBackEvent(object o, PopupBackEventArgs e)
        {
            // Whatever the back type, the sign-out popup hides without restoring focus and exits
            // the billing process.
            HidePopup(false);
            BillingProcessManager.Instance.BillingExit();
        }

        /// <summary>
        /// OnKeyEvent
        /// 키 이벤트 처리를 위한 함수
        /// </summary>
        /// <param name="object source"> View 객체 </param>
        /// <param name="View.KeyEventArgs e"> Key 이벤트 객체 </param>
        protected virtual bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            BillingLogger.Info($"key state: {e.Key.State}, key name: {e.Key.KeyPressedName}");
            // Only key-down events are handled; key-up events fall through and return false.
            if (e.Key.State == Key.StateType.Down)
            {
                // Every key-down is recorded in BillingMagicKey before any dispatch, including
                // keys this handler does not consume.
                BillingMagicKey.Instance.AddKey(e.Key.KeyPressedName);
                if (e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    // Returning true consumes the key, so Back, rotate and multiview never
                    // propagate past this layout.
                    Router.Instance.Back(false);
                    return true;
                }
                else if (e.Key.KeyPressedName.Equals("XF86KeyRotatePanel"))
                {
                    ScreenRotationController.Instance.OnRotationStart();
                    return true;
                }
                else if (e.Key.KeyPressedName.Equals("XF86MultiView"))
                {
                    BillingToastPopup.Instance.ShowView(BillingTextResources.TextResources.Resources.SID_NOT_AVAILABLE, false, "P_PopupToast_01");
                    return true;
                }
            }
            // Unhandled keys return false so other handlers in the view tree can process them.
            return false;
        }

        /// <summary>
        /// ShowMainLayout
        /// mainLayout를 보여줌, 회전 처리에 사용.
        /// </summary>
        protected void ShowMainLayout()
        {
            BillingLogger.Start("");
            // Margins are recomputed for the current orientation before the layouts become
            // visible, and UpdateLayout then applies them.
            OnRotationChanged();
            mainLayout.Show();
            KnoxLayout.Show();
            rootLayout.UpdateLayout();
        }

        /// <summary>
        /// HideMainLayout
        /// mainLayout를 숨김, 회전 처리에 사용
        /// </summary>
        protected void HideMainLayout()
        {
            BillingLogger.Start("");
            // The null-conditional calls let this run before or after the layouts exist, unlike
            // ShowMainLayout, which requires both layouts and rootLayout.
            mainLayout?.Hide();
            KnoxLayout?.Hide();
        }

        /// <summary>
        /// TtsSetFirstEnterText
        /// 포커싱 되는 타입에 따라 초기 진입 글자를 설정
        /// </summary>
        protected void TtsSetFirstEnterText(string preText)
        {
            BillingLogger.Info($"preText= {preText}, lastFocusObj= {lastFocusObj}");

            // The first matching control type wins and sets its PlayText; any other type, or a
            // null lastFocusObj, leaves everything unchanged.
            if(lastFocusObj as BillingButtonIcon != null)
            {
                (lastFocusObj as BillingButtonIcon).PlayText = preText;
                return;
            }
            if(lastFocusObj as BillingButtonText != null)
            {
                (lastFocusObj as BillingButtonText).PlayText = preText;
                return;
            }
            if(lastFocusObj as BillingInputFieldWide != null)
            {
                (lastFocusObj as BillingInputFieldWide).PlayText = preText;
                return;
            }
            if(lastFocusObj as BillingInputFieldStack != null)
            {
                (lastFocusObj as BillingInputFieldStack).PlayText = preText;
                return;
            }
            if(lastFocusObj as BillingListV != null)
            {
                (lastFocusObj as BillingListV).PlayText = preText;
                return;
            }
            if(lastFocusObj as BillingGridV != null)
            {
                (lastFocusObj as BillingGridV).PlayText = preText;
                return;
            }
        }


        #region network err popup

        public virtual void ShowUndefinedNetworkErrorPopup(string res)
        {
            BillingLogger.Start("");

            // The subclass hook runs before the spinner stops, so it sees the state as it was when
            // the error arrived.
            PrepareBeforeShowNetworkErorrPopup();
            StopLoading();

            // Missing keys fall back to defaults: a fixed status code, the generic network-error
            // text and the generic error title.
            try
            {
                //response data 는 string 형식으로준다.
                var temp = JsonNode.Parse(res).AsObject();

                string status = Utils.JsonParser.ParsingString(temp, "status", "1160003");
                string result = Utils.JsonParser.ParsingString(temp, "result", CommonReosurce.GetTextResource("TV_SID_NETWORK_ERROR_OCCURRED_TRY_AGAIN"));
                string resultTitle = Utils.JsonParser.ParsingString(temp, "resultTitle", CommonReosurce.GetTextResource("COM_SID_ERROR_KR_ERROR"));

                // The status string is mapped by FeedbackReturnModeManager to the feedback code
                // that decides how dismissal and pausing treat this popup.
                int feedbackcode = FeedbackReturnModeManager.GetFeedbackReturnCode(status);

                ShowPopup(resultTitle, result, CommonReosurce.GetTextResource("COM_TV_SID_OK"), feedbackcode);
                popup.PopupBackEvent += NetworkErrPopup_OnBackEvent;
            }
            catch (Exception e)
            {
                BillingLogger.Err(e.Message);
                BillingLogger.Err(e.StackTrace);
                ShowPopup(CommonReosurce.GetTextResource("COM_SID_ERROR_KR_ERROR"),
                          CommonReosurce.GetTextResource("TV_SID_NETWORK_ERROR_OCCURRED_TRY_AGAIN"),
                          CommonReosurce.GetTextResource("COM_TV_SID_OK"), (int)PopupFeedbackReturnCode.Exit);
            }
        }

        public virtual void ShowServerUnderMaintenancePopup()
        {
            BillingLogger.Start("");

            PrepareBeforeShowNetworkErorrPopup();
            StopLoading();
            
            // A fixed status string is fed through the same feedback mapping as server responses.
            string status = "1160004";
            string result = CommonReosurce.GetTextResource("COM_TV_SID_SERVER_IS_UNDER_MAINTENANCE_KR_APPS16");
            string resultTitle = CommonReosurce.GetTextResource("COM_SID_ERROR_KR_ERROR");
            
            int feedbackcode = FeedbackReturnModeManager.GetFeedbackReturnCode(status);

            ShowPopup(resultTitle, result, CommonReosurce.GetTextResource("COM_TV_SID_OK"), feedbackcode);
            popup.PopupBackEvent += NetworkErrPopup_OnBackEvent;
        }

        public virtual void ShowRecoverableTVErrorPopup()
        {
            BillingLogger.Start("");

            PrepareBeforeShowNetworkErorrPopup();
            StopLoading();
            
            string res = CommonReosurce.GetTextResource("COM_SID_PRINCIPLE_CCOCT_UNABLE_CONNECT_SERVER_UNPLUG_POWER_RESET_PATH");
            string title = CommonReosurce.GetTextResource("COM_SID_ERROR_KR_ERROR");
            // Back feedback means a pause while this popup is up hides it rather than exiting.
            ShowPopup(title, res, CommonReosurce.GetTextResource("COM_TV_SID_OK"), (int)PopupFeedbackReturnCode.Back);

            popup.PopupBackEvent += NetworkErrPopup_OnBackEvent;
        }

        private void NetworkErrPopup_OnBackEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Start("");
            // The handler unsubscribes before HidePopup because HidePopup sets popup to null and
            // the reference would be gone afterwards.
            popup.PopupBackEvent -= NetworkErrPopup_OnBackEvent;
            HidePopup();

            // Focus was already restored by HidePopup; an unfinished screen additionally navigates
            // back.
            if (renderComplete == false)
            {
                Router.Instance.Back(true);
            }
        }

        public virtual void ShowNetworkNotConnectedPopup()
        {
            BillingLogger.Start("");

            PrepareBeforeShowNetworkErorrPopup();
            StopLoading();
            
            string res = CommonReosurce.GetTextResource("TV_SID_CBJAN_UNABLE_CONNECT_NW_TROUBLESHOOT_CONNECTION");
            
            // The two-button popup uses the titled template, with focus index 0 on the
            // troubleshoot button.
            ShowPopup(CommonReosurce.GetTextResource("TV_SID_FRAMETV_NETWORK_ERROR"), res, CommonReosurce.GetTextResource("TV_SID_TROUBLESHOOT"), CommonReosurce.GetTextResource("COM_SID_CANCEL"), 0);
            popup.PopupBackEvent += NetworkNotConnectionPopup_OnBackEvent;
        }

        private void NetworkNotConnectionPopup_OnBackEvent(object o, PopupBackEventArgs e)
        {
            popup.PopupBackEvent -= NetworkNotConnectionPopup_OnBackEvent;
            // Focus is not restored yet; the cancel branch does it through RunCancelorBack, and
            // the launch branch hands control to another app.
            HidePopup(false);
            
            if (e.BackType == PopupBackEventType.Button1Click)
            {
                try
                {
                    // The launch request targets the connection-test application by its ID through
                    // Tizen AppControl.
                    Tizen.Applications.AppControl appcontrol = new Tizen.Applications.AppControl()
                    {
                        ApplicationId = "org.tizen.smarthub-connection-test",
                    };
                    Tizen.Applications.AppControl.SendLaunchRequest(appcontrol);
                }
                catch (Exception e2)
                {
                    BillingLogger.Err("Exception: " + e2.Message);
                    // If the launch throws, a retry-later popup replaces the one just hidden.
                    ShowPopup(
                        CommonReosurce.GetTextResource("COM_SID_ERROR_KR_ERROR"),
                        CommonReosurce.GetTextResource("COM_TV_SID_TRY_AGAIN_LATER"),
                        CommonReosurce.GetTextResource("COM_TV_SID_OK"), (int)PopupFeedbackReturnCode.Back);

                    popup.PopupBackEvent += NetworkTroubleShootExceptionPopup_OnBackEvent;
                }
            }
            else
            {
                RunCancelorBack();
            }
        }

        public virtual void ShowNetworkUnavailablePopup()
        {
            BillingLogger.Start("");

            // Unlike the other error popups, this one and the Wi-Fi popup skip
            // PrepareBeforeShowNetworkErorrPopup.
            StopLoading();
            string res = CommonReosurce.GetTextResource("TV_SID_NW_NO_NETWORK_CONNECTION_SETTINGS");

            ShowPopup(CommonReosurce.GetTextResource("TV_SID_PRINCIPLE_CBJAN_NO_NETWORK_CONNECTION"), res, CommonReosurce.GetTextResource("TV_SID_CONNECT"), CommonReosurce.GetTextResource("COM_SID_CANCEL"), 0);
            // It reuses the not-connected handler, so its first, connect, button also launches the
            // connection-test app.
            popup.PopupBackEvent += NetworkNotConnectionPopup_OnBackEvent;
        }

        public void ShowWifiTryConnectedPopup()
        {
            BillingLogger.Start("");

            StopLoading();

            string res = CommonReosurce.GetTextResource("COM_SID_TV_CONNECT_WIFI_CONNECTION_CONNECT_WIFI_NETWORK_KR_PRINCIPLE");
            ShowPopup(CommonReosurce.GetTextResource("TV_SID_CBJAN_NO_WIFI_CONNECTION"), res, CommonReosurce.GetTextResource("TV_SID_CONNECT"), CommonReosurce.GetTextResource("COM_SID_CANCEL"), 0);
            popup.PopupBackEvent += WifiTryConnectedPopup_OnBackEvent;
        }

        private void WifiTryConnectedPopup_OnBackEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Start("");

            // The handler unsubscribes before HidePopup clears the popup reference.
            popup.PopupBackEvent -= WifiTryConnectedPopup_OnBackEvent;
            HidePopup(false);

            if (e.BackType == PopupBackEventType.Button1Click)
            {
                try
                {
                    BillingLogger.Info("Set Wifi Enabled:");
                    // Enabling Wi-Fi, subscribing to state changes and showing the connecting
                    // toast stay in effect together until HideToastPopup undoes the last two.
                    WifiAPIs.SetWifiState(true);
                    WiFiManager.ConnectionStateChanged += OnWifiConnectionStateChangedCB;
                    connectingtoastpopup = new BillingConnectingToastPopup();
                    connectingtoastpopup.ShowView(CommonReosurce.GetTextResource("TV_SID_CBJAN_CONNECTING_WIFI_NW"));
                }
                catch (Exception e2)
                {
                    BillingLogger.Err("Exception: " + e2.Message);
                    // If any step throws, the attempt falls back to the generic network error
                    // popup.
                    ShowUndefinedNetworkErrorPopup("");
                }
            }
            else
            {
                RunCancelorBack();
            }
        }

        private void OnWifiConnectionStateChangedCB(object o, ConnectionStateChangedEventArgs e)
        {
            BillingLogger.Info("WiFiConnectionState: " + e.State.ToString());

            // Connected, Failure and Disconnected end the wait; any other state leaves the toast
            // up and keeps listening.
            if (e.State == WiFiConnectionState.Connected)
            {
                BillingLogger.Info("WiFi Connected...");
                HideToastPopup();

                BillingToastPopup.Instance.ShowView(CommonReosurce.GetTextResource("TV_SID_CONNECTED_POINT"), true, "P_PopupToast_01");
                // The success hook runs after the toast is gone, and by default it restores the
                // saved focus.
                OnNetworkTryConnectSuccess();
            }
            else if (e.State == WiFiConnectionState.Failure || e.State == WiFiConnectionState.Disconnected)
            {
                HideToastPopup();

                // A failed or dropped attempt loops back to the not-connected popup with its
                // troubleshoot option.
                ShowNetworkNotConnectedPopup();
            }
        }

        private void HideToastPopup()
        {
            BillingLogger.Start("");
            // Assumes a toast exists; the connection callback only runs while one does, because
            // the subscription is dropped here.
            connectingtoastpopup.DestroyView();
            connectingtoastpopup = null;
            WiFiManager.ConnectionStateChanged -= OnWifiConnectionStateChangedCB;
        }
        private void RunCancelorBack()
        {
            BillingLogger.Info("renderComplete: " + renderComplete);
            // The same rule as the error popups: an unfinished screen navigates back, and a
            // rendered one gets its saved focus back.
            if (renderComplete == false)
            {
                Router.Instance.Back(true);
            }
            else
            {
                if(lastFocusObj != null)
                {
                    FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
                }
            }
        }

        private void NetworkTroubleShootExceptionPopup_OnBackEvent(object o, PopupBackEventArgs e)
        {
            BillingLogger.Info($"Button back: {e.BackType}");

            // The handler unsubscribes before HidePopup nulls the popup, then restores focus
            // through HidePopup's default.
            popup.PopupBackEvent -= NetworkTroubleShootExceptionPopup_OnBackEvent;
            HidePopup();
        }

        //각 팝업보다 앞서서 불리는 함수이므로 subclass 에서 오버라이드하면 됨.
        public virtual void PrepareBeforeShowNetworkErorrPopup()
        {
            // The base version only logs; it is called first by the undefined-error, maintenance,
            // recoverable-TV and not-connected popups.
            BillingLogger.Start("");
        }
        //Wifi 연결후 이어서 진행할 process. subclass 에서 오버라이드하면 됨.
        public virtual void OnNetworkTryConnectSuccess()
        {
            BillingLogger.Start("");
            // The base version only restores the saved focus; overrides that continue a flow after
            // Wi-Fi connects replace this.
            if(lastFocusObj != null)
            {
                FocusManager.Instance.SetCurrentFocusView(lastFocusObj);
            }
        }

        #endregion
    }
}
