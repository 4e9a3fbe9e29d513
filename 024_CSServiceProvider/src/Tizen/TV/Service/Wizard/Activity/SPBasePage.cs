/*
 * Serves as the abstract base for wizard pages: it builds a shared FLUX Template with TOP, NECK,
 * BODY and BUTTONS areas, adds a title block, runs a full-screen loading overlay and moves between
 * pages through WizardPageControl, while subclasses supply the lifecycle and mobile hooks.
 * CreateTemplate has to run before the Init and title methods, because it stores templateParam and
 * creates PageTemplate, which they read. Hide disposes the template and the top layout, so the
 * next CreateTemplate builds them again. The loading overlay is a static field shared by all
 * pages. SwitchPage only records the requested step while bIsWizardAniFinished is false.
 */
using System;
using System.Linq;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using System.Collections.Generic;
using Tizen.NUI;
using CSServiceProvider;
using CSServiceProvider.SrcView;
using CSServiceProvider.Model;
using CSServiceProvider.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.Wizard.Activity
{
    /// <summary>
    /// Figure out how to manage current page.
    ///   Start: Create when IProxy asks.
    ///   Keep: 1. Hide popup or others when focus out from current window.
    ///   Stop: Destroy here when current page is to exit!
    /// </summary>
    abstract class SPBasePage : IWizardProdPage, IWizardMobilePage
    {
        /// <summary>
        /// Created in the constructor, whose handler for mouseExecute is the virtual Mouseclick, so
        /// subclasses receive clicks by overriding it.
        /// </summary>
        protected WidgetMouseSupport mouseSupport = null;
        /// <summary>
        /// Cleared by Hide so a hidden page keeps no reference to a view from its disposed
        /// template.
        /// </summary>
        protected View focusedView = null;
        protected TextBox titleTextBox = null;
        protected TextBox subtitle1TextBox = null;
        protected TextBox subtitle2TextBox = null;
        protected Timer pageWaitingTimer = null;
        /// <summary>
        /// Static, so one overlay is shared by every page: PlayFullScreenLoading creates it only
        /// when it is null, and StopFullScreenLoading from any page stops it and sets it to null,
        /// so the next play creates a new SPLoading.
        /// </summary>
        static protected SPLoading fullScreenLoading = null;
        protected PageMovingDirections pageDirection = PageMovingDirections.Forward;
        protected string totalStepCount = string.Empty;
        protected string currentStepNum = string.Empty;
        protected string firstEnterTTS = string.Empty;
        /// <summary>
        /// Per-page flag that mirrors the shared overlay only through this page's own Play and Stop
        /// calls; another page stopping the overlay does not clear it here.
        /// </summary>
        protected bool isLoadingShowing = false;
        protected bool isPopupShowing = false;
        protected int pageWaitingSec = 0;
        protected int pageWaitingSecMax = 12;
        protected bool bIsFirstEnter = false;
        protected bool bIsFirstShow = true;
        /// <summary>
        /// While false, SwitchPage stores its request in delaySwitchType and returns without hiding
        /// the popup or navigating; the default of true lets it act at once.
        /// </summary>
        protected bool bIsWizardAniFinished = true;
        protected NextStepType delaySwitchType = NextStepType.NEXT_STEP_INVALID;
        /// <summary>
        /// Copy made by CreateTemplate on its first build; InitTop, InitNeck, InitBody and
        /// InitButtons take their area weights from it.
        /// </summary>
        private TemplateParam templateParam;

        public abstract string ActivityId { get; set; }
        public abstract string PageName { get; set; }
        public Template PageTemplate { get; set; }
        public abstract Tizen.TV.FLUX.Component.Layout PageLayout { get; set; }
        public Tizen.NUI.Layer ContentLayer { get; set; }
        public abstract bool WhetherSkip(PageMovingDirections direction);
        public abstract bool WhetherSkipForMobile(PageMovingDirections direction);
        public abstract bool WhetherActivity();
        public abstract bool WhetherActivityForMobile();
        public abstract void OnCreate();
        public abstract void OnDestroy();
        public abstract void OnPrepare(PageMovingDirections direction);
        public abstract void OnShow(PageMovingDirections direction);
        public abstract void OnHide(PageMovingDirections direction);
        public abstract void OnPagePassed(List<string> passedpage, PageMovingDirections direction);
        public abstract void OnStepChangedForMobile(string curStep, string preStep, PageMovingDirections direction);
        public abstract void OnPageChanged(string curpage, string prevpage);
        public abstract void OnPageMessage(string from, string message, ref string reply);
        public abstract void DeveloperInfo(ref DeveloperInfos info);
        public abstract void OnMobileConnected(MobileConnectionStatuses status);
        public abstract void OnMobileDelaying(string mobileName);
        public abstract void OnMobileUnConnected(string mobileName, MobileUnConntionReasons reason = MobileUnConntionReasons.MobileExit);
        public abstract void OnMessageFromMobile(string message);
        public abstract void OnWizardObjectClick(Components obj);

        /// <summary>
        /// Hooks the mouse helper's execute event to Mouseclick; mouseSupport is never null after
        /// construction.
        /// </summary>
        public SPBasePage()
        {
            mouseSupport = new WidgetMouseSupport();
            mouseSupport.mouseExecute += Mouseclick;
        }

        /// <summary>
        /// Focus lost hides popups and clears focus through HidePopupIfFocusOut; focus gained calls
        /// SetFocusWhenFocusIn, which does nothing unless a subclass overrides it.
        /// </summary>
        public void HandleWindowFocusEvent(bool isFocusGained)
        {
            if (false == isFocusGained)
            {
                SPLog.Err("HidePopupIfFocusOut is called.");
                HidePopupIfFocusOut();
            }
            else
            {
                SPLog.Err("popup of other App hide.");
                SetFocusWhenFocusIn();
            }
        }

        protected virtual void SetFocusWhenFocusIn()
        {
        }

        /// <summary>
        /// Default handler for mouseSupport clicks ignores them.
        /// </summary>
        protected virtual void Mouseclick(object sender, Component.ExecuteEventArgs e)
        {
            return;
        }

        /// <summary>
        /// Attached to the root layout's KeyEvent in CreateTemplate; returning false leaves the key
        /// unconsumed for other handlers.
        /// </summary>
        protected virtual bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            SPLog.Err("");
            return false;
        }

        /// <summary>
        /// Base version only logs; navigation decisions belong to subclass overrides.
        /// </summary>
        protected virtual void ProcessNextStep(NextStepType eNextType)
        {
            SPLog.Start("");
        }

        /// <summary>
        /// Asks the common popup, when one exists, to handle a back event of type HideByOthers,
        /// then clears NUI focus; any exception is logged rather than thrown to the focus handler.
        /// </summary>
        protected virtual void HidePopupIfFocusOut()
        {
            try
            {
                SPLog.Start("");
                PopupMgr.Instance.commonPopup?.HandleBackEvent(PopupBackEventType.HideByOthers);
                Tizen.NUI.FocusManager.Instance.ClearFocus();
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }
        }

        /// <summary>
        /// Builds a FluxLayout from every size, resize, align, padding, gap and rearrange setting
        /// in layoutStyle, adds it to parent and relayouts parent, then returns the child so the
        /// caller can fill it.
        /// </summary>
        protected FluxLayout CreateLayout(ref Tizen.TV.FLUX.Component.Layout parent, LayoutStyle layoutStyle)
        {
            SPLog.Start("");
            FluxLayout fl = new FluxLayout(layoutStyle.layoutTypes)
            {
                MaximumUnitSize = layoutStyle.maxUnitSize,
                MinimumUnitSize = layoutStyle.minUnitSize,
                UnitSize = layoutStyle.unitSize
            };

            fl.LayoutParam.HeightResizePolicy = layoutStyle.heightResizePolicyTypes;
            fl.LayoutParam.WidthResizePolicy = layoutStyle.widthResizePolicyTypes;

            fl.LayoutParam.Align = layoutStyle.aligns;
            fl.LayoutParam.Padding = layoutStyle.padding;
            fl.LayoutParam.ItemGap = layoutStyle.itemGap;
            fl.LayoutParam.Rearrange = layoutStyle.rearrangeRules;
            parent.Add(fl);
            parent.UpdateLayout();

            return fl;
        }

        /// <summary>
        /// On a second call with a live template it only updates, shows and raises the existing
        /// RootLayout, and the new templateParam is ignored; a fresh build happens only after Hide
        /// has set PageTemplate to null.
        /// </summary>
        protected void CreateTemplate(TemplateParam templateParam)
        {
            SPLog.Start("");
            if (PageTemplate != null)
            {
                SPLog.Err("PageTemplate exists, just show.");
                PageTemplate.Update();
                PageTemplate.Show();
                Tizen.TV.FLUX.Component.Layout layout = this.PageTemplate?.GetAreaLayout("RootLayout");
                if (layout != null)
                {
                    layout.RaiseToTop();
                }
                return;
            }
            this.templateParam = new TemplateParam(templateParam);
            // ContentLayer must already be set, since the template is created on it.
            PageTemplate = new Template(ContentLayer, templateParam.templateType);
            PageTemplate.BackgroundEnabled = false;
            SPLog.Info("create new PageTemplate");

            // The as cast gives null when the area is missing or not a RootLayout; then PageLayout
            // is left unchanged and OnKeyEvent is not attached.
            Tizen.TV.FLUX.Component.RootLayout rootLayout = this.PageTemplate?.GetAreaLayout("RootLayout") as Tizen.TV.FLUX.Component.RootLayout;
            if (null != rootLayout)
            {
                PageLayout = rootLayout; // 後続の処理での EdjData 情報の取得/反映用
                rootLayout.BackgroundEnabled = false;
                rootLayout.LayoutParam.ItemGap = 0;
                rootLayout.Name = "PageTemplate";
                // Attached once for each new template; since Hide disposes the template,
                // rebuilding does not stack handlers on the same layout.
                rootLayout.KeyEvent += OnKeyEvent;
                rootLayout.Opacity = 1.0f;
                rootLayout.RaiseToTop();
            }

            // Runs after this.templateParam is stored because all four methods read their weights
            // from it; the final Update applies the area settings.
            InitTop();
            InitNeck();
            InitBody();
            InitButtons();
            PageTemplate.Update();
        }

        /// <summary>
        /// Adds three multi-line markup text boxes to NECK in the order title, subtitle 1, subtitle
        /// 2, with opacities 1.0, 0.8 and 0.5, and then updates the template. It assumes
        /// PageTemplate exists, and each call adds a new set and rebinds the three fields.
        /// </summary>
        protected void RenderTitleArea(string titleText, string subTitle1 = "", string subTitle2 = "")
        {
            SPLog.Start("");
            titleTextBox = UIUtil.CreateTextBox(
                new TextBoxInfor(
                    new UnitSize(208, 18),
                    new UnitSize(119, 18),
                    new UnitSize(208, 32),
                    "QuavilorOneUI_700",
                    "CC_Basic1100",
                    Constant.T52,
                    titleText,
                    ResizePolicyTypes.HomeogeneouslyByRate,
                    ResizePolicyTypes.HomeogeneouslyByRate
                ),
                "C_TextBoxMultiLine_01");
            titleTextBox.EnableMarkup = true;
            titleTextBox.OverflowOption = 3;
            titleTextBox.MultiLine = true;
            titleTextBox.Opacity = 1.0f;
            titleTextBox.VerticalAlign = VerticalAlignment.Center;
            titleTextBox.HorizontalAlign = HorizontalAlignment.Center;
            PageTemplate.AddItem("NECK", titleTextBox);

            subtitle1TextBox = UIUtil.CreateTextBox(
                new TextBoxInfor(
                    new UnitSize(208, 14),
                    new UnitSize(119, 14),
                    new UnitSize(208, 25),
                    "QuavilorOneUI_400",
                    "CC_Basic180",
                    Constant.T32,
                    subTitle1,
                    ResizePolicyTypes.HomeogeneouslyByRate,
                    ResizePolicyTypes.HomeogeneouslyByRate
                ),
                "C_TextBoxMultiLine_01");
            subtitle1TextBox.EnableMarkup = true;
            subtitle1TextBox.OverflowOption = 3;
            subtitle1TextBox.MultiLine = true;
            subtitle1TextBox.Opacity = 0.8f;
            subtitle1TextBox.VerticalAlign = VerticalAlignment.Center;
            subtitle1TextBox.HorizontalAlign = HorizontalAlignment.Center;
            PageTemplate.AddItem("NECK", subtitle1TextBox);

            subtitle2TextBox = UIUtil.CreateTextBox(
                new TextBoxInfor(
                    new UnitSize(208, 5),
                    new UnitSize(119, 5),
                    new UnitSize(208, 10),
                    "QuavilorOneUI_400",
                    "CC_Basic150",
                    Constant.T24,
                    subTitle2,
                    ResizePolicyTypes.HomeogeneouslyByRate,
                    ResizePolicyTypes.HomeogeneouslyByRate
                ),
                "C_TextBoxMultiLine_01");
            subtitle2TextBox.EnableMarkup = true;
            subtitle2TextBox.OverflowOption = 3;
            subtitle2TextBox.MultiLine = true;
            // Unlike the two boxes above, this one aligns its text to the top rather than the
            // vertical center.
            subtitle2TextBox.Opacity = 0.5f;
            subtitle2TextBox.VerticalAlign = VerticalAlignment.Top;
            subtitle2TextBox.HorizontalAlign = HorizontalAlignment.Center;
            PageTemplate.AddItem("NECK", subtitle2TextBox);

            PageTemplate.Update();
        }

        /// <summary>
        /// If RenderTitleArea has not run, subtitle1TextBox is null and the resulting
        /// NullReferenceException is caught and logged, so the call has no effect.
        /// </summary>
        protected void SetSubtitleText(string subTitleText)
        {
            try {
                subtitle1TextBox.Text = subTitleText;
                PageTemplate?.Update();
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }
        }
        /// <summary>
        /// Same pattern as SetSubtitleText, but for the third NECK text box.
        /// </summary>
        protected void SetSubtitle2Text(string text)
        {
            try
            {
                subtitle2TextBox.Text = text;
                PageTemplate?.Update();
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }
        }

        /// <summary>
        /// Kept across CreateTemplate calls until Hide disposes it, so InitTop creates it only when
        /// it is null.
        /// </summary>
        private Tizen.TV.FLUX.Component.Layout topLayoutInTemplate = null;
        /// <summary>
        /// Sets a fixed height of 13 units in landscape view and 30 otherwise, with width between
        /// 119 and 219 units, then adds the layout to TOP. Example: in portrait, UnitSize and
        /// MaximumUnitSize become (219, 30) and MinimumUnitSize becomes (119, 30).
        /// </summary>
        public void InitTop()
        {
            bool bLandscape = UIUtil.IsLandScapeViewMode();
            int itemheight = bLandscape ? 13 : 30;
            SPLog.Err($"Window Size:{Window.Instance.WindowSize.Width}; {Window.Instance.WindowSize.Height}");
            if (topLayoutInTemplate == null) {
                Tizen.TV.FLUX.Component.Layout layout = new FLUX.Component.Layout();
                layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ResizeToParentHomeogeneously;
                layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
                this.topLayoutInTemplate = layout;
            }
            topLayoutInTemplate.UnitSize = new UnitSize(219, itemheight);
            topLayoutInTemplate.MaximumUnitSize = new UnitSize(219, itemheight);
            topLayoutInTemplate.MinimumUnitSize = new UnitSize(119, itemheight);
            topLayoutInTemplate.Weight = templateParam.topWeight;
            PageTemplate.AddItem("TOP", topLayoutInTemplate);
        }

        /// <summary>
        /// Does nothing if the template has no NECK area; otherwise it applies the horizontal
        /// centering, zero gap, padding and weight from templateParam and relayouts.
        /// </summary>
        protected void InitNeck()
        {
            Tizen.TV.FLUX.Component.Layout neckLayout = PageTemplate.GetAreaLayout("NECK");
            if (neckLayout != null)
            {
                neckLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ResizeToParentHomeogeneously;
                neckLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.HomeogeneouslyByRate;
                neckLayout.LayoutParam.ItemGap = 0;
                neckLayout.LayoutParam.Align = Aligns.HorizontalCenter;
                neckLayout.LayoutParam.Padding = LayoutStyle.PaddingOnly(5, 5, 5, 1);
                neckLayout.LayoutParam.Weight = templateParam.neckWeight;
                neckLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// Configures the BODY area despite the local name, with the body weight and larger padding
        /// than NECK; it is skipped when the area is absent.
        /// </summary>
        protected void InitBody() {
            Tizen.TV.FLUX.Component.Layout neckLayout = PageTemplate.GetAreaLayout("BODY");
            if (neckLayout != null) {
                neckLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ResizeToParentHomeogeneously;
                neckLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.HomeogeneouslyByRate;
                neckLayout.LayoutParam.Weight = templateParam.bodyWeight;
                neckLayout.LayoutParam.Align = Aligns.HorizontalCenter;
                neckLayout.LayoutParam.Padding = LayoutStyle.PaddingOnly(37, 22, 5, 35);
                neckLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// Configures the BUTTONS area with the buttons weight and an item gap of 1; it is skipped
        /// when the area is absent.
        /// </summary>
        protected void InitButtons() {
            Tizen.TV.FLUX.Component.Layout neckLayout = PageTemplate.GetAreaLayout("BUTTONS");
            if (neckLayout != null) {
                neckLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ResizeToParentHomeogeneously;
                neckLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.HomeogeneouslyByRate;
                neckLayout.LayoutParam.Align = Aligns.HorizontalCenter;
                neckLayout.LayoutParam.Weight = templateParam.buttonsWeight;
                neckLayout.LayoutParam.ItemGap = 1;
                neckLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// Order: drop the focus reference, stop the shared loading overlay, dispose the top
        /// layout, then hide and dispose the template and null it so the next CreateTemplate
        /// rebuilds. An exception is logged and skips the remaining steps.
        /// </summary>
        protected void Hide()
        {
            SPLog.Start("");
            try
            {
                focusedView = null;
                StopFullScreenLoading();
                if (topLayoutInTemplate != null)
                {
                    topLayoutInTemplate.Dispose();
                    topLayoutInTemplate = null;
                }
                PageTemplate?.Hide();
                PageTemplate?.Dispose();
                PageTemplate = null;
            }
            catch (Exception ex)
            {
                SPLog.All(ex.ToString());
            }
        }

        /// <summary>
        /// Enables NEXT_BUTTON and disables SKIP_BUTTON so only one of the pair is active;
        /// ShowRightTopSkipButton does the reverse.
        /// </summary>
        protected void ShowRightTopNextButton()
        {
            WizardPageControl.ControlObject(Components.NEXT_BUTTON, ComponentControls.EnableButton);
            WizardPageControl.ControlObject(Components.SKIP_BUTTON, ComponentControls.DisableButton);
        }
        protected void ShowRightTopSkipButton()
        {
            WizardPageControl.ControlObject(Components.SKIP_BUTTON, ComponentControls.EnableButton);
            WizardPageControl.ControlObject(Components.NEXT_BUTTON, ComponentControls.DisableButton);
        }
        /// <summary>
        /// Acts only when the wizard was entered in PNP_SETTING mode. It then sends DisableButton to
        /// the indicator, skip button and left arrow; in other modes it changes nothing.
        /// </summary>
        protected void HideIndicatorAndArrow()
        {
            if (SettingActiveData.PNP_SETTING == CCommonUtil.wizardEntryMode)
            {
                WizardPageControl.ControlObject(Components.INDICATOR_VIEW, ComponentControls.DisableButton);
                WizardPageControl.ControlObject(Components.SKIP_BUTTON, ComponentControls.DisableButton);
                WizardPageControl.ControlObject(Components.LEFT_ARROW, ComponentControls.DisableButton);
            }
        }
        /// <summary>
        /// Clears NUI focus before showing the overlay, and creates the shared SPLoading only when
        /// none exists, so repeated calls reuse one instance.
        /// </summary>
        protected void PlayFullScreenLoading(string showingText = "")
        {
            SPLog.Start("");
            Tizen.NUI.FocusManager.Instance.ClearFocus();
            if (null == fullScreenLoading)
            {
                fullScreenLoading = new SPLoading("C_Loading_01");
            }
            fullScreenLoading.PlayLoading(showingText);
            isLoadingShowing = true;
        }
        /// <summary>
        /// Safe to call when nothing is playing; it still resets isLoadingShowing to false.
        /// </summary>
        protected void StopFullScreenLoading()
        {
            SPLog.Err("StopLoading called.");
            if (null != fullScreenLoading)
            {
                fullScreenLoading.StopLoading();
                fullScreenLoading = null;
            }
            isLoadingShowing = false;
        }
        /// <summary>
        /// Example: with the animation finished, NEXT_STEP_SKIP hides and clears the common popup
        /// and goes to the next page. NEXT_STEP_PROVIDER_NOT_LIST, NEXT_STEP_HAVE_NO_PROVIDER and
        /// NEXT_STEP_INVALID match no case, so the popup is cleared but no navigation happens.
        /// </summary>
        protected void SwitchPage(NextStepType nSwitchType)
        {
            SPLog.Err($"nSwitchType: {nSwitchType},bIsWizardAniFinished: {bIsWizardAniFinished}");
            if (bIsWizardAniFinished == false)
            {
                delaySwitchType = nSwitchType;
                return;
            }
            // The popup is hidden and its reference dropped before navigating, so it cannot stay
            // over the next page.
            PopupMgr.Instance.commonPopup?.Hide();
            PopupMgr.Instance.commonPopup = null;
            switch (nSwitchType)
            {
                case NextStepType.NEXT_STEP_SUCESS:
                case NextStepType.NEXT_STEP_TERMINAL:
                case NextStepType.NEXT_STEP_SKIP:
                    {
                        WizardPageControl.GotoNextPage();
                        break;
                    }
                case NextStepType.NEXT_STEP_BACK:
                    {
                        WizardPageControl.GotoPrevPage();
                        break;
                    }
                case NextStepType.NEXT_STEP_EXIT:
                    {
                        WizardPageControl.ExitApp();
                        break;
                    }
            }
        }

        /// <summary>
        /// Removes the component from the named template area and disposes it only when template
        /// and component exist and the name is not empty; setting the parameter to null affects
        /// only this local copy, not the caller's variable.
        /// </summary>
        protected void RemoveTemplateItem(string partName, ComponentBase component)
        {
            SPLog.Start("");
            if (PageTemplate != null && component != null && partName != string.Empty)
            {
                SPLog.Err("remove item.");
                PageTemplate.RemoveItem(partName, component);
                component.Dispose();
                component = null;
            }
        }
    }
}
