/*
 * Builds and drives a card showing a running question-and-answer conversation with a language
 * model: the current question and answer bubbles, earlier rounds in a history block that stays
 * hidden until first used, a row of four icon buttons and a scroll hint. The constructor assembles
 * the view tree in a fixed order, starts an auto-scroll timer and watches a vconf key. UpdateView
 * runs for each presenter update; it refreshes the text, appends history and enables or disables
 * buttons from the presenter's QA status. Scrolling moves scrollArea's vertical position, held in
 * scrollAreaLastPositionY, from Up/Down keys and from timer ticks. Dispose detaches the handlers
 * that the constructor and the button setup attached.
 */
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Component = Tizen.TV.FLUX.Component.Component;
using Tizen.TV.Logger;
using System;
using System.Runtime.InteropServices;
using Tizen.TV.System;

namespace Tizen.TV.Service.CNCapsule
{
    /********
    *Q&A卡片界面
    *1.可展示多轮QA记录，可通过滚动屏幕查看
    *2.左右键可切换侧边栏按钮
    *3.展示TTS按钮只有TTS时间才显示且可用
    */
    internal class QAView : BaseView
    {
        /// <summary>
        /// Keeps every created icon button so Dispose can detach the KeyEvent and Execute handlers
        /// that CreateBasicIcon attached.
        /// </summary>
        private List<ButtonBasicIcon> buttonList = new List<ButtonBasicIcon>();
        #region prop
        private Layout parentView;
        private Layout bgView;
        private Layout contentView;
        private Layout contentBase;
        private Layout topArea;
        private TextBox cpName;

        private Layout scrollBg;
        private Layout scrollBase;
        private CustomizedScrollView scrollView;
        private Layout scrollArea;
        private Layout HistoryBg;
        private QuestionItemView QuestionBg;
        private AnswerItemView AnswerBg;


        private Layout buttonView;
        private ButtonBasicIcon appTabButton;
        private ButtonBasicIcon stopTTSButton;
        private ButtonBasicIcon shareButton;
        private ButtonBasicIcon regenerateButton;
        private Tooltip appTabTooltip;
        private Tooltip stopTTSTooltip;
        private Tooltip shareTooltip;
        private Tooltip regenerateTooltip;

        private Layout BottomBg;
        private ImageBox BottomImage;
        private TextBox BottomText;

        private FluxView lastFocusView;

        private bool isShowQR;
        /// <summary>
        /// Vertical offset applied to scrollArea: 0 shows the top and negative values move the
        /// content up. Whenever UpdateScrollAreaPositionY applies it, it is clamped to no lower
        /// than -(scrollArea height - SCROLL_HEIGHT), and Up clamps it to no higher than 0.
        /// </summary>
        private float scrollAreaLastPositionY = 0;
        /// <summary>
        /// Visible scroll height in units, read from QAViewSize at construction and again in
        /// UpdateLayout; content taller than this can be scrolled.
        /// </summary>
        private int SCROLL_HEIGHT;
        /// <summary>
        /// Per-button click counts keyed by button Name and reported with each click in ClickEvent.
        /// The stop-TTS and share counts reset at each round start, and the regenerate count resets
        /// at each new question.
        /// </summary>
        private Dictionary<string, int> buttonTimesDict = new Dictionary<string, int>();
        /// <summary>
        /// Number of regenerate requests sent for the current question; once it reaches 3,
        /// UpdateView no longer enables the regenerate button and ClickEvent shows the limit toast.
        /// </summary>
        private int realRegenerateTimes = 0;
        /// <summary>
        /// Drives automatic scrolling toward the newest content while an answer is being generated.
        /// </summary>
        private Timer updateScrollAreaPositionYTimer;
        /// <summary>
        /// Normal tick interval in milliseconds; UpdateUpdateScrollAreaWhenStartNewQA shortens it
        /// to 2000 for the first tick of a round, and a successful tick restores it.
        /// </summary>
        private uint updateScrollAreaPositionYTimerInterval = 6000;
        /// <summary>
        /// True until the first tick after a round starts; that tick moves the content up 60 units
        /// instead of 8.
        /// </summary>
        private bool updateScrollAreaPositionYSecond = false;
        #endregion
        /// <summary>
        /// Order matters: CreateBgView creates contentBase, which the top area, scroll view, button
        /// row and bottom hint are all added to, so it must run first, and those areas stack in the
        /// order they are added. The event listener and vconf watch set up here are removed again
        /// in Dispose.
        /// </summary>
        public unsafe QAView(Layout parentView)
        {
            Logger.Log("");

            SCROLL_HEIGHT = QAViewSize.GetInstance().SCROLL_HEIGHT;

            // The stop-TTS event only disables the stop button, via OnUpdateButton.
            EventMediator.ListenEvent(Events.LLM_QA_STOP_TTS, OnUpdateButton);

            this.parentView = parentView;

            CreateBgView(QAViewSize.GetInstance().CONTENT_VIEW_UNITSIZE);
            wm.AddView(parentView, bgView);

            CreateTopArea();


            AddScrollView(QAViewSize.GetInstance().SCROLL_BG_UNITSIZE, SCROLL_HEIGHT, 4);

            CreatebuttonView(QAViewSize.GetInstance().STOPTTS_VIEW_UNITSIZE);

            CreateBottomArea();

            // Starts with the 6000 ms interval; a tick before any round start takes the 8-unit
            // step, because updateScrollAreaPositionYSecond is still false.
            if (updateScrollAreaPositionYTimer == null)
            {
                updateScrollAreaPositionYTimer = new Timer(updateScrollAreaPositionYTimerInterval);
                updateScrollAreaPositionYTimer.Tick += updateScrollAreaPositionYTimer_Tick;
            }
            updateScrollAreaPositionYTimer.Start();

            bgView.UpdateLayout();
            parentView.UpdateLayout();
            // Any change of this key with a non-zero integer value resets the view timer through
            // OnUpDateVoiceAppState; zero is passed as the user data.
            Vconf.NotifyKeyChanged("db/voice-app/voice_app_status", OnUpDateVoiceAppState, (IntPtr)0);
        }

        /// <summary>
        /// Builds the outer bgView, the stacked contentView with the panel background, and then
        /// contentBase, the linear layout that every other area is added to.
        /// </summary>
        private void CreateBgView(UnitSize bgSize)
        {
            bgView = new Layout(LayoutTypes.LinearLayout)
            {
                Name = "bgView",
            };
            bgView.LayoutParam.Padding.Left = 4;
            bgView.LayoutParam.Padding.Bottom = QAViewSize.GetInstance().BGVIEW_PADDING_BOTTOM;
            bgView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FixedToParent;
            bgView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FixedToParent;
            bgView.LayoutParam.Align = Aligns.MiddleOfBottom;
            // Up/Down keys reaching bgView scroll the conversation; other keys are left unhandled.
            bgView.KeyEvent += KeyEventHandlerForFull;
            contentView = new Layout(LayoutTypes.StackLayout)
            {
                Name = "contentView",
                UnitSize = bgSize,
                BackgroundImage = ResourceManager.PANNEL_BG,
            };
            contentView.LayoutParam.ItemGap = 0;
            contentView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.OriginalSize;
            contentView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.OriginalSize;

            bgView.Add(contentView);

            contentBase = new Layout(LayoutTypes.LinearLayout)
            {
                Name = "contentView"
            };

            contentBase.LayoutParam.ItemGap = 0;
            contentBase.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SizeRelativeToParent;
            contentBase.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FixedToParent;
            contentBase.LayoutParam.Align = Aligns.MiddleCenter;
            contentView.Add(contentBase);
        }

        /// <summary>
        /// Adds a fixed 104x8-unit header holding a single-line, end-aligned label from the text
        /// resources.
        /// </summary>
        private void CreateTopArea()
        {
            topArea = new Layout(LayoutTypes.FlowLayout)
            {
                Name = "topArea",
                UnitSize = new UnitSize(104, 8),
            };
            topArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.OriginalSize;
            topArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.OriginalSize;

            topArea.LayoutParam.Padding.Top = 2;
            topArea.LayoutParam.Align = Aligns.MiddleOfTop;
            topArea.LayoutParam.ItemGap = 0;
            wm.AddView(contentBase, topArea);

            cpName = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(96, 6),
                MultiLine = false,
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.End,
                PointSize = Constant.T20,
                TextWeight = "QuavilorOneUI_400",
                ThemeTextColorChip = "CC_Basic160",
                Text = TextResources.TextResources.Resources.TV_SID_CHI_LLM_CEJAN_CONTENT_GENERATED_BY_LLM
            };
            cpName.LayoutParam.HeightResizePolicy = ResizePolicyTypes.OriginalSize;
            cpName.LayoutParam.WidthResizePolicy = ResizePolicyTypes.OriginalSize;
            wm.AddView(topArea, cpName);
        }

        /// <summary>
        /// Builds four nested levels: scrollBg (a fixed-size frame with 2-unit top and bottom
        /// padding) holds scrollBase (visible height scrollHeight), which holds the focusable
        /// scrollView, which holds scrollArea. The scrolling code compares scrollArea's
        /// UnitSizeHeight with SCROLL_HEIGHT to decide whether to scroll, and moves the content by
        /// setting scrollArea's UnitPositionY.
        /// </summary>
        private void AddScrollView(UnitSize scrollBgSize, int scrollHeight, int itemGap)
        {
            scrollBg = new Layout(LayoutTypes.LinearLayout)
            {
                UnitSize = scrollBgSize,
                Padding = new Extents(0, 0, 2, 2)
            };
            //滚动条背景框
            scrollBg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.OriginalSize;
            scrollBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.OriginalSize;
            wm.AddView(contentBase, scrollBg);

            scrollBase = new Layout(LayoutTypes.StackLayout)
            {
                UnitSizeHeight = scrollHeight,
            };
            scrollBase.LayoutParam.HeightResizePolicy = ResizePolicyTypes.OriginalSize;
            scrollBase.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FixedToParent;
            wm.AddView(scrollBg, scrollBase);

            scrollView = new CustomizedScrollView()
            {
            };
            scrollView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FixedToParent;
            scrollView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FixedToParent;
            scrollView.Focusable = true;
            wm.AddView(scrollBase, scrollView);

            //滚动板
            scrollArea = new Layout(LayoutTypes.LinearLayout)
            {
                UnitSize = scrollBgSize,
            };
            scrollArea.LayoutParam.Align = Aligns.MiddleCenter;
            scrollArea.LayoutParam.ItemGap = itemGap;
            scrollArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SizeRelativeToParent;
            wm.AddView(scrollView, scrollArea);
            // The bubbles are added to scrollArea, so they are rendered only after it exists.
            RenderScrollViewItem();
        }
        /// <summary>
        /// Adds the history block first and then the current question and answer bubbles, so
        /// earlier rounds always sit above the current round. HistoryBg stays hidden until
        /// AddQAItem adds the first earlier round.
        /// </summary>
        private void RenderScrollViewItem()
        {
            HistoryBg = new Layout(LayoutTypes.LinearLayout) { };
            HistoryBg.LayoutParam.ItemGap = 4;
            HistoryBg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SizeRelativeToParent;
            HistoryBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FixedToParent;
            wm.AddView(scrollArea, HistoryBg);
            HistoryBg.Hide(); //init Hide

            QuestionBg = new QuestionItemView()
            {
                Title = LLMQAViewPresenter.Instance.cur_QA.question
            };
            wm.AddView(scrollArea, QuestionBg);
            QuestionBg.UpdateLayout();

            AnswerBg = new AnswerItemView
            {
                Title = LLMQAViewPresenter.Instance.cur_QA.answer
            };
            wm.AddView(scrollArea, AnswerBg);
            AnswerBg.UpdateLayout();
        }

        /// <summary>
        /// Builds the right-aligned button row and its four buttons in the order app tab, stop TTS,
        /// share, regenerate. Each button's name is registered in buttonTimesDict with count 0,
        /// because ClickEvent increments the entry for the clicked button's Name. Share and
        /// regenerate start disabled until UpdateView sees a finished answer, stop TTS starts
        /// disabled when no TTS is current, and the app tab is hidden when it is not needed.
        /// </summary>
        private void CreatebuttonView(UnitSize stopTTSViewSize)
        {
            buttonView = new Layout(LayoutTypes.FlowLayout)
            {
                UnitSize = stopTTSViewSize,
                Focusable = true
            };
            buttonView.LayoutParam.ItemGap = 2;
            buttonView.LayoutParam.Rearrange = RearrangeRules.LeftRight;
            buttonView.LayoutParam.Padding.Right = 4;
            buttonView.LayoutParam.Align = Aligns.MiddleRight;
            buttonView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.OriginalSize;
            buttonView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.OriginalSize;
            // Focus that lands on the row itself is passed on to a button by
            // bottonView_FocusGained.
            buttonView.FocusGained += bottonView_FocusGained;
            buttonView.FocusLost += bottonView_FocusLost;
            wm.AddView(contentBase, buttonView);

            CreateBasicIcon(out appTabButton, "appTabButton", "douguo.svg");
            // This starting tooltip is replaced with the app description by UpdataAppTab when the
            // tab is needed.
            appTabTooltip = new Tooltip("C_TooltipSingleLine_01", "奥运会");
            appTabButton.AttachTooltip(appTabTooltip, Tooltip.ArrowImagePosition.PositionDown);
            buttonTimesDict.Add("appTabButton", 0);
            buttonList.Add(appTabButton);


            if (AppTabPresenter.Instance.isNeed == false)
            {
                appTabButton.Hide();
            }

            CreateBasicIcon(out stopTTSButton, "stopTTSButton", "Mute.svg");
            stopTTSTooltip = new Tooltip("C_TooltipSingleLine_01", TextResources.TextResources.Resources.TV_SID_LLM_CEMAR_END_BROADCAST);
            stopTTSButton.AttachTooltip(stopTTSTooltip, Tooltip.ArrowImagePosition.PositionDown);
            if (TVStatusGetter.Instance.isCurTTS() == false)
            {
                //已无TTS时间，按钮置灰
                stopTTSButton.Disabled = true;
            }
            buttonTimesDict.Add("stopTTSButton", 0);
            buttonList.Add(stopTTSButton);

            CreateBasicIcon(out shareButton, "shareButton", "Share.svg");
            shareTooltip = new Tooltip("C_TooltipSingleLine_01", TextResources.TextResources.Resources.TV_SID_AOT_LLM_CEAUG_SHARE);
            shareButton.AttachTooltip(shareTooltip, Tooltip.ArrowImagePosition.PositionDown);
            shareButton.Disabled = true;
            buttonTimesDict.Add("shareButton", 0);
            buttonList.Add(shareButton);

            CreateBasicIcon(out regenerateButton, "regenerateButton", "Regenerate.svg");
            regenerateTooltip = new Tooltip("C_TooltipSingleLine_01", TextResources.TextResources.Resources.TV_SID_HOME_LLM_CEJUL_REGENERATION);
            regenerateButton.AttachTooltip(regenerateTooltip, Tooltip.ArrowImagePosition.PositionDown);
            regenerateButton.Disabled = true;
            buttonTimesDict.Add("regenerateButton", 0);
            buttonList.Add(regenerateButton);

            buttonView.UpdateLayout();
        }

        /* Create Bottom Area */
        private void CreateBottomArea()
        {
            BottomBg = new Layout(LayoutTypes.FlowLayout)
            {
                UnitSize = new UnitSize(104, 8)
            };
            BottomBg.LayoutParam.Padding.Bottom = 1;
            BottomBg.LayoutParam.Padding.Right = 4;
            BottomBg.LayoutParam.ItemGap = 0;
            BottomBg.LayoutParam.Rearrange = RearrangeRules.LeftRight;
            BottomBg.LayoutParam.Align = Aligns.MiddleLeft;
            wm.AddView(contentBase, BottomBg);

            BottomImage = new ImageBox()
            {
                UnitSize = new UnitSize(5, 5),
                ThemeOverlayColorChip = "CC_Basic150",
                ResourceUrl = ResourceManager.BIXBY_LLM_TIPS
            };
            wm.AddView(BottomBg, BottomImage);

            BottomText = new TextBox("C_TextBoxSingleLine_01")
            {
                MaximumUnitSize = new UnitSize(96, 5),
                UnitSizeHeight = 5,
                OverflowOption = 3,
                MultiLine = false,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.End,
                ThemeTextColorChip = "CC_Basic150",
                Text = TextResources.TextResources.Resources.TV_SID_CHI_LLM_CEJAN_SAY_SCROLL_UP_SCROLL_DOWN_TO_SCROLL_THE_CURRENT_SCREEN
            };
            wm.AddView(BottomBg, BottomText);
            BottomBg.Hide();//提示语默认不显示，当滚动条出现时需要显示

            BottomBg.UpdateLayout();
            contentView.UpdateLayout();
        }

        /// <summary>
        /// Creates an 8x8 icon button whose icon path is RESOURCE_PATH + "LLM/" + icon, attaches
        /// the key and execute handlers, and adds the button to buttonView, so buttonView must
        /// already exist. The out parameter hands the new button back to the caller's field.
        /// </summary>
        private void CreateBasicIcon(out ButtonBasicIcon button, string name, string icon)
        {
            button = new ButtonBasicIcon("C_ButtonBasicIcon_01")
            {
                Name = name,
                UnitSize = new UnitSize(8, 8),
                IconSize = new UnitSize(4, 4),
                Focusable = true,
                IconResourceURL = ResourceManager.RESOURCE_PATH + "LLM/" + icon,
            };

            // Only the app-tab icon gets a theme overlay colour; if the "Icon" element is not an
            // ImageBox, the colour is skipped.
            if (name == "appTabButton")
            {
                ImageBox temp = button.GetElement("Icon") as ImageBox;
                if (temp != null)
                {
                    temp.ThemeOverlayColorChip = "CC_Basic1100"; //get the color from cnSettings theme
                }
            }

            button.KeyEvent += Button_KeyEvent;
            button.Execute += Button_Execute;
            buttonView.Add(button);
        }


        /* override View Method */
        public override void ShowView()
        {
            Logger.Log("");
            FocusManager.Instance.SetCurrentFocusView(buttonView);
            ViewManager.Instance.ttsFinished = false;
            ViewManager.Instance.IsShowLLMQA = true;
            Logger.Log("ttsFinished set false");
            ViewManager.Instance.exitTimerAfterTTS.Stop();
            base.ShowView();
        }

        /// <summary>
        /// Recomputes sizes from QAViewSize and applies the new visible height to the scroll
        /// containers, laying them out from the outer frame inward. It then decides on the bottom
        /// hint from the resulting scrollArea height and finishes with CommonUpdateLayout.
        /// </summary>
        public override void UpdateLayout()
        {
            Logger.Log("");
            // Must run first so that every value read below is the refreshed one.
            QAViewSize.GetInstance().UpdataQAViewSize();

            bgView.LayoutParam.Padding.Bottom = QAViewSize.GetInstance().BGVIEW_PADDING_BOTTOM;

            SCROLL_HEIGHT = QAViewSize.GetInstance().SCROLL_HEIGHT;
            Logger.Log("update SCROLL_HEIGHT" + SCROLL_HEIGHT);


            contentView.UnitSize = QAViewSize.GetInstance().CONTENT_VIEW_UNITSIZE;

            scrollBg.UnitSizeHeight = SCROLL_HEIGHT;
            scrollBase.UnitSizeHeight = SCROLL_HEIGHT;
            scrollArea.UnitSizeHeight = SCROLL_HEIGHT;
            scrollBg.UpdateLayout();
            scrollBase.UpdateLayout();
            scrollView.UpdateLayout();
            scrollArea.UpdateLayout();
            contentView.UpdateLayout();

            // Here the hint is both shown and hidden, whereas UpdateView only ever shows it.
            if (scrollArea.UnitSizeHeight > SCROLL_HEIGHT)
            {
                BottomBg.Show();
            }
            else
            {
                BottomBg.Hide();
            }

            CommonUpdateLayout();
        }

        /* self method define */
        public override void UpdateView()
        {
            Logger.Log("");
            HideQRImage();
            UpdateAnswerText();

            AddHistoryUI();
            UpdataAppTab();

            AnswerBg.ResourceUrl = LLMQAViewPresenter.Instance.cur_QA.answerImgUrl;
            if (LLMQAViewPresenter.Instance.Status == LLMQAViewPresenter.QA_STATUS.START)
            {
                if (TVStatusGetter.Instance.isCurTTS())
                {
                    stopTTSButton.Disabled = false;
                }
                AnswerBg.IsShowAnswerImage(false);
                UpdateUpdateScrollAreaWhenStartNewQA();
                regenerateButton.Disabled = true;
                shareButton.Disabled = true;
                ViewManager.Instance.ttsFinished = false;
                // The chained assignment sets both counts to 0.
                buttonTimesDict["stopTTSButton"] = buttonTimesDict["shareButton"] = 0; //一轮新开始，按钮次数清0
            }
            if (LLMQAViewPresenter.Instance.Status != LLMQAViewPresenter.QA_STATUS.START && LLMQAViewPresenter.Instance.Status != LLMQAViewPresenter.QA_STATUS.HALFWAY)
            {
                shareButton.Disabled = false;

                Logger.Log("realRegenerateTimes" + realRegenerateTimes);
                // Example: after three regenerations realRegenerateTimes is 3, so 3 < 3 fails and
                // the button stays disabled.
                if (realRegenerateTimes < 3)
                {
                    regenerateButton.Disabled = false;
                }
                LLMQAViewPresenter.Instance.isRegenerateFlag = false;

                if (LLMQAViewPresenter.Instance.cur_QA.answerImgUrl != "")
                {
                    AnswerBg.ResourceUrl = LLMQAViewPresenter.Instance.cur_QA.answerImgUrl;
                    AnswerBg.IsShowAnswerImage(true);
                }
                else
                {
                    AnswerBg.IsShowAnswerImage(false);
                }
            }
            int count = scrollArea.UnitSizeHeight;
            Logger.Log(count.ToString());
            // This only shows the hint; hiding it is left to UpdateLayout.
            if (scrollArea.UnitSizeHeight > SCROLL_HEIGHT)
            {
                BottomBg.Show();
            }
            CommonUpdateLayout();
        }
        /// <summary>
        /// When the app tab is needed, the old tooltip is disposed and a new one with the current
        /// app description is attached before the button is shown; otherwise the button is hidden.
        /// </summary>
        private void UpdataAppTab()
        {
            if (AppTabPresenter.Instance.isNeed)
            {
                appTabTooltip.Dispose();
                appTabTooltip = null;
                appTabTooltip = new Tooltip("C_TooltipSingleLine_01", AppTabPresenter.Instance.appTabData.appDescription);
                appTabButton.AttachTooltip(appTabTooltip, Tooltip.ArrowImagePosition.PositionDown);

                appTabButton.Show();
            }
            else
            {
                appTabButton.Hide();
            }
        }
        /// <summary>
        /// A regenerated answer reuses the same question, so its question bubble is hidden. Any
        /// other round is a new question and restarts both regenerate counters. An empty answer is
        /// shown as "..." so the bubble is not blank while waiting.
        /// </summary>
        private void UpdateAnswerText()
        {
            QuestionBg.Title = LLMQAViewPresenter.Instance.cur_QA.question;
            if (LLMQAViewPresenter.Instance.cur_QA.isRegenerate)
            {
                QuestionBg.Hide();

            }
            else
            {
                QuestionBg.Show();
                buttonTimesDict["regenerateButton"] = 0; //新一轮对话，重新生成次数
                realRegenerateTimes = 0;
            }
            QuestionBg.UpdateLayout();

            AnswerBg.Title = LLMQAViewPresenter.Instance.cur_QA.answer == "" ? "..." : LLMQAViewPresenter.Instance.cur_QA.answer;
            Logger.Log("LLMQAViewPresenter.Instance.cur_QA.answer is " + LLMQAViewPresenter.Instance.cur_QA.answer);
            AnswerBg.UpdateLayout();
            contentBase.UpdateLayout();
        }
        /// <summary>
        /// Appends a finished round to HistoryBg and shows the block. The question bubble is
        /// skipped when the presenter's Last_QA is a regeneration, so a regenerated answer sits
        /// under the question it repeats. The answer text width is capped at BUBBLE_UNIT_MAX_WIDTH,
        /// and the image shows only when Last_QA has a non-empty image URL. The regeneration flag
        /// and image come from Last_QA, while the texts come from the parameters.
        /// </summary>
        private void AddQAItem(string question, string answer)
        {
            Logger.Log("AddQAItem " + question);
            HistoryBg.Show();
            if (LLMQAViewPresenter.Instance.Last_QA.isRegenerate == false)
            {
                QuestionItemView newQuestionBg = new QuestionItemView()
                {
                    Title = question
                };

                wm.AddView(HistoryBg, newQuestionBg);
                newQuestionBg.UpdateLayout();
            }
            AnswerItemView newAnswerBg = new AnswerItemView()
            {
                Title = answer
            };
            newAnswerBg.AnswerText.MaximumUnitSize = new UnitSize(QAViewSize.GetInstance().BUBBLE_UNIT_MAX_WIDTH, 0);
            if (LLMQAViewPresenter.Instance.Last_QA.answerImgUrl != "")
            {
                newAnswerBg.ResourceUrl = LLMQAViewPresenter.Instance.Last_QA.answerImgUrl;
                newAnswerBg.IsShowAnswerImage(true);
            }

            wm.AddView(HistoryBg, newAnswerBg);
            newAnswerBg.UpdateLayout();
            HistoryBg.UpdateLayout();
            contentBase.UpdateLayout();
        }

        /// <summary>
        /// Adds the previous round to history only when the presenter's isAdditem flag is set.
        /// </summary>
        private void AddHistoryUI()
        {
            if (LLMQAViewPresenter.Instance.isAdditem)
            {
                AddQAItem(LLMQAViewPresenter.Instance.Last_QA.question, LLMQAViewPresenter.Instance.Last_QA.answer);
            }

        }
        /// <summary>
        /// Shared tail of most updates: restarts the view timer unless a QR popup is open, then
        /// lays out the header, content, bottom hint and background, and finally the base view.
        /// </summary>
        private void CommonUpdateLayout()
        {
            Logger.Log("");
            ResetTimer();
            topArea.UpdateLayout();
            contentBase.UpdateLayout();   //缺少HistoryBg的layout，添加hide后contentBase.UpdateLayout会刷新
            BottomBg.UpdateLayout();
            bgView.UpdateLayout();
            base.UpdateLayout();
        }


        /// <summary>
        /// While the QR popup is visible ResetTime is not called, so the exitTimer stopped in
        /// ShowQRImage stays stopped until HideQRImage clears isShowQR.
        /// </summary>
        private void ResetTimer()
        {
            if (!isShowQR)
            {
                ResetTime();
            }
        }

        /// <summary>
        /// Handles key-down only. Up and Down both stop the auto-scroll timer and pass isRestart
        /// false, so after a manual scroll the content stays where the user put it. Both keys are
        /// consumed even when nothing moves. Example: with SCROLL_HEIGHT 60 and content height 100,
        /// Down steps the offset 0, -8 and on to -40; a Down at -40 gives -48, which
        /// UpdateScrollAreaPositionY clamps back to -40.
        /// </summary>
        private bool KeyEventHandlerForFull(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Log("e.Key.KeyPressedName: " + e.Key.KeyPressedName);
                Logger.Log("scrollAreaLastPositionY: " + scrollAreaLastPositionY + "scrollArea.UnitPositionY: " + scrollArea.UnitPositionY);
                ResetTimer();

                switch (e.Key.KeyPressedName)
                {
                    case "Up":
                        updateScrollAreaPositionYTimer.Stop();
                        if (scrollArea.UnitSizeHeight > SCROLL_HEIGHT && scrollAreaLastPositionY < 0)
                        {
                            // Up moves the content down 8 units and stops at 0; for example, -4
                            // becomes 0 rather than 4.
                            scrollAreaLastPositionY = scrollAreaLastPositionY + 8f >= 0 ?
                                0 : scrollAreaLastPositionY + 8f;
                            UpdateScrollAreaPositionY(false);
                        }

                        return true;
                    case "Down":
                        updateScrollAreaPositionYTimer.Stop();
                        if (scrollArea.UnitSizeHeight > SCROLL_HEIGHT)
                        {
                            scrollAreaLastPositionY = scrollAreaLastPositionY - 8f;
                            UpdateScrollAreaPositionY(false);
                        }

                        return true;
                    default:
                        return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies the changed vconf node from native memory into a VconfKeyNode struct; a non-zero
        /// integer value resets the view timer.
        /// </summary>
        private void OnUpDateVoiceAppState(global::System.IntPtr node, global::System.IntPtr userData)
        {
            Logger.Log("change vconf start.");
            VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            string strKeyNodeName = Vconf.KeynodeGetName(ref keyNode);
            Logger.Log("changed name : " + strKeyNodeName);
            Logger.Log(keyNode.intValue.ToString());

            if (keyNode.intValue != 0)
            {
                ResetTimer();
            }

            Logger.Log("change vconf end.");
        }
        /// <summary>
        /// Passes focus from the row container to a button: the last focused one, or on first entry
        /// the app tab when it is needed and stop TTS otherwise.
        /// </summary>
        private void bottonView_FocusGained(object sender, EventArgs e)
        {
            Logger.Log("bottonView_FocusGained");
            if (lastFocusView == null)
            {
                Logger.Log("lastFocusView == null");
                if (AppTabPresenter.Instance.isNeed)
                {
                    lastFocusView = appTabButton;
                }
                else
                {
                    lastFocusView = stopTTSButton;
                }
            }
            FocusManager.Instance.SetCurrentFocusView(lastFocusView);
        }
        /// <summary>
        /// Records the sender as the last focused view only when the sender is a ButtonBasicIcon.
        /// </summary>
        private void bottonView_FocusLost(object sender, EventArgs e)
        {
            Logger.Log("bottonView_FocusLost");
            ButtonBasicIcon button = sender as ButtonBasicIcon;
            if (button != null && button != null)
            {
                Logger.Log("set lastFocusView");
                lastFocusView = button;
            }
        }

        /// <summary>
        /// Left and Right move focus between buttons, and Return acts like a click; each key-down
        /// calls ResetTimer first. Exceptions are logged, and the key is then reported as not
        /// handled.
        /// </summary>
        private bool Button_KeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            Logger.Log(" [KeyPressedName] : " + e.Key.KeyPressedName + " [KeyState] : " + e.Key.State);
            try
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    ResetTimer();

                    switch (e.Key.KeyPressedName)
                    {
                        case "Right":
                            Tizen.NUI.FocusManager.Instance.MoveFocus(Tizen.NUI.BaseComponents.View.FocusDirection.Right);
                            return true;
                        case "Left":
                            FocusManager.Instance.MoveFocus(Tizen.NUI.BaseComponents.View.FocusDirection.Left);
                            return true;
                        case "Return":
                            var button = source as ButtonBasicIcon;
                            if (button != null)
                            {
                                ClickEvent(button);
                            }
                            return true;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log("error : " + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Execute from a button goes to the same ClickEvent that Return uses.
        /// </summary>
        private void Button_Execute(object sender, Tizen.TV.FLUX.Component.Component.ExecuteEventArgs e)
        {
            Logger.Log("");
            ButtonBasicIcon button = sender as ButtonBasicIcon;
            if (button != null)
            {
                ClickEvent(button);
            }
        }

        /// <summary>
        /// Sends a KPI event with the button's pre-incremented count, so a first click reports 1,
        /// then acts per button. Disabled buttons still reach this method, so each branch checks
        /// Disabled itself and shows a toast instead of acting. Every path ends with
        /// CommonUpdateLayout.
        /// </summary>
        private void ClickEvent(FluxView button)
        {
            Logger.Log("Button ClickEventHandler");

            KPILogger.Instance.SendLLMSelectEventAsync("Q&A view", LLMQAViewPresenter.Instance.cur_QA.question, button.Name, ++buttonTimesDict[button.Name]);
            if (button == stopTTSButton)
            {
                // For a disabled stop button, the toast text depends on whether TVStatusGetter
                // reports TTS as current.
                if (stopTTSButton.Disabled)
                {
                    if (TVStatusGetter.Instance.isCurTTS())
                    {
                        ViewManager.Instance.ShowToastView(TextResources.TextResources.Resources.TV_SID_CHI_BIXBY_CEMAY_THE_BROADCAST_IS_OVER, CommonDefine.toastPopupType.QA, 3000);
                    }
                    else
                    {
                        ViewManager.Instance.ShowToastView(TextResources.TextResources.Resources.TV_SID_GBAR_CBJAN_FEATURE_NOT_AVAIL, CommonDefine.toastPopupType.QA, 3000);
                    }
                }
                else
                {
                    // Stops TTS and locks the button; only UpdateView at the next round start
                    // enables it again, and only while TTS is current.
                    MessagePortManager.Instance.SendStopTTSCmd();
                    stopTTSButton.Disabled = true;
                    ViewManager.Instance.ttsFinished = true;

                }
            }
            else if (button == shareButton)
            {
                if (shareButton.Disabled)
                {
                    //显示toast：正在生成回答，暂不支持分享
                    ViewManager.Instance.ShowToastView(TextResources.TextResources.Resources.TV_SID_AOT_BIXBY_CEAUG_GENERATING_AN_ANSWER_SHARING_IS_NOT_CURRENTLY_AVAILABLE, CommonDefine.toastPopupType.QA, 3000);
                }
                else if (!isShowQR)
                {
                    ShowQRImage();
                }
            }
            else if (button == regenerateButton)
            {
                Logger.Log("realRegenerateTimes " + realRegenerateTimes);
                // The limit is checked before Disabled, so at 3 tries the limit toast wins over
                // the still-generating toast.
                if (realRegenerateTimes >= 3)
                {
                    ViewManager.Instance.ShowToastView(TextResources.TextResources.Resources.TV_SID_HOME_LLM_CEJUL_CONTENT_REGENERATION_LIMIT_EXCEEDED, CommonDefine.toastPopupType.QA, 3000);
                    regenerateButton.Disabled = true;
                }
                else if (regenerateButton.Disabled)
                {
                    //显示toast：正在生成回答，暂不支持重新生成
                    ViewManager.Instance.ShowToastView(TextResources.TextResources.Resources.TV_SID_AOT_BIXBY_CEAUG_GENERATING_AN_ANSWER_REGENERATION_IS_NOT_CURRENTLY_AVAILABLE, CommonDefine.toastPopupType.QA, 3000);
                }
                else
                {
                    // Counts the try, sets the presenter's regenerate and keep-TTS flags, and
                    // locks the button until UpdateView sees the new answer finish. It then sends
                    // the current question again.
                    realRegenerateTimes++;
                    LLMQAViewPresenter.Instance.isRegenerateFlag = true;
                    regenerateButton.Disabled = true;
                    LLMQAViewPresenter.Instance.isNotStopTTSFlag = true;
                    MessagePortManager.Instance.SendRegenerateQA(LLMQAViewPresenter.Instance.cur_QA.question);              //重新生成时LLM看情况是全部替换还是替换当前QA
                }
            }
            // Launches the app described by appTabData, then raises the program-exit event.
            if (button == appTabButton)
            {
                Logger.Log("launch app");
                AppLauncher.LaunchAndroidAPP(AppTabPresenter.Instance.appTabData);
                EventMediator.TriggerEvent(Events.EVENT_EXIT_PROGRAM, null);
            }
            CommonUpdateLayout();
        }

        /// <summary>
        /// Jumps to the bottom of the current content at offset -(content height - SCROLL_HEIGHT);
        /// for example, height 90 with SCROLL_HEIGHT 60 gives -30. It then sets a 2000 ms interval
        /// so the first tick, a 60-unit step, comes soon while the new answer grows.
        /// </summary>
        private void UpdateUpdateScrollAreaWhenStartNewQA()
        {
            //输入新的问题，新框框生成过程中，全部往上移动
            Logger.Log("height " + scrollArea.UnitSizeHeight);
            scrollAreaLastPositionY = -(scrollArea.UnitSizeHeight - SCROLL_HEIGHT);
            Logger.Log("scrollAreaLastPositionY " + scrollAreaLastPositionY);
            updateScrollAreaPositionYTimer.Interval = 2000;
            updateScrollAreaPositionYSecond = true;
            UpdateScrollAreaPositionY();
        }

        /// <summary>
        /// The first tick of a round moves the offset 60 units up, and later ticks move it 8;
        /// UpdateScrollAreaPositionY then clamps and applies it. Returning true keeps the timer
        /// running and restores the 6000 ms interval. Returning false lets the timer stop, either
        /// when content that fits is no longer generating or when the bottom is reached after the
        /// answer is finished.
        /// </summary>
        private bool updateScrollAreaPositionYTimer_Tick(object sender, Timer.TickEventArgs e)
        {
            Logger.Log("");
            if (updateScrollAreaPositionYSecond)
            {
                scrollAreaLastPositionY = scrollAreaLastPositionY - 60f; //一开始能往上移动60
                updateScrollAreaPositionYSecond = false;
            }
            else
            {
                scrollAreaLastPositionY = scrollAreaLastPositionY - 8f;  //再次往上移动8
            }

            if (UpdateScrollAreaPositionY())
            {
                updateScrollAreaPositionYTimer.Interval = updateScrollAreaPositionYTimerInterval;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Content shorter than SCROLL_HEIGHT is not moved, and the timer keeps running only while
        /// status is START or HALFWAY. Otherwise the offset is clamped to the content bottom; for
        /// example, -52 with height 100 and SCROLL_HEIGHT 60 becomes -40. If that clamp happens
        /// once the answer is finished, the timer is stopped and false returned. In other cases the
        /// content moves, the timer restarts only when isRestart is true, and ResetTime is called.
        /// </summary>
        private bool UpdateScrollAreaPositionY(bool isRestart = true)
        {
            Logger.Log("scrollAreaLastPositionY is " + scrollAreaLastPositionY + ", scrollArea.UnitSizeHeight is" + scrollArea.UnitSizeHeight
                + ", SCROLL_HEIGHT" + SCROLL_HEIGHT);
            if (scrollArea.UnitSizeHeight < SCROLL_HEIGHT)   //根框小于Q&A框，不滚动
            {
                Logger.Log("scrollArea.UnitSizeHeight < SCROLL_HEIGHT");
                if (LLMQAViewPresenter.Instance.Status == LLMQAViewPresenter.QA_STATUS.START || LLMQAViewPresenter.Instance.Status == LLMQAViewPresenter.QA_STATUS.HALFWAY)
                {
                    Logger.Log("Status is START or HALFWAY");
                    updateScrollAreaPositionYTimer.Start();
                    ResetTime();
                    return true;
                }
                return false;
            }
            else
            {
                if (scrollAreaLastPositionY < -(scrollArea.UnitSizeHeight - SCROLL_HEIGHT))
                {
                    scrollAreaLastPositionY = -(scrollArea.UnitSizeHeight - SCROLL_HEIGHT);

                    if (LLMQAViewPresenter.Instance.Status != LLMQAViewPresenter.QA_STATUS.START && LLMQAViewPresenter.Instance.Status != LLMQAViewPresenter.QA_STATUS.HALFWAY)
                    {
                        Logger.Log("updateScrollAreaPositionYTimer stop");
                        scrollArea.UnitPositionY = (int)scrollAreaLastPositionY;
                        scrollArea.UpdateLayout();
                        updateScrollAreaPositionYTimer.Stop();
                        return false;
                    }
                }
                scrollArea.UnitPositionY = (int)scrollAreaLastPositionY;
                scrollArea.UpdateLayout();
                scrollView.UpdateLayout();
                if (isRestart)
                {
                    updateScrollAreaPositionYTimer.Start();
                }
                ResetTime();
                return true;
            }
        }

        /// <summary>
        /// Handler for the stop-TTS event; it only disables the stop button.
        /// </summary>
        private void OnUpdateButton(object o)
        {
            Logger.Log("");
            stopTTSButton.Disabled = true;
        }
        /// <summary>
        /// Stops exitTimer and asks LLMShareAdapter for a QR image of the current answer and its
        /// image URL. On failure an error toast is shown and isShowQR stays false. On success the
        /// QR popup opens with HideQRImage as its callback and isShowQR is set.
        /// </summary>
        private void ShowQRImage()
        {
            Logger.Log("");
            exitTimer.Stop();
            if (!LLMShareAdapter.Instance.GetQRImage(LLMQAViewPresenter.Instance.cur_QA.answer, LLMQAViewPresenter.Instance.cur_QA.answerImgUrl))
            {
                ViewManager.Instance.ShowToastView(TextResources.TextResources.Resources.COM_TV_UNABLE_CONNECT_SERVER_TRY_MSG_KR_LFD, CommonDefine.toastPopupType.QRError, 3000);
            }
            else
            {
                CommonPopupView.Instance.ShowQRPopup(HideQRImage);
                isShowQR = true;
            }
        }

        /// <summary>
        /// Closes the popup and returns focus to the share button only when one is open. isShowQR
        /// is cleared in every case, and CommonUpdateLayout then resets the view timer. UpdateView
        /// and Dispose also call this to close any open popup.
        /// </summary>
        public void HideQRImage(int clickedIndex = 0)
        {
            Logger.Log("PopupClickEvent:" + clickedIndex);
            if (isShowQR)
            {
                CommonPopupView.Instance.HidePopup();
                FocusManager.Instance.SetCurrentFocusView(shareButton);
            }
            isShowQR = false;
            CommonUpdateLayout();
        }
        public override void HideView()
        {
            Logger.Log("");
            base.HideView();
        }
        /// <summary>
        /// Tears down in order: closes any QR popup, removes the stop-TTS listener, and resets
        /// scroll and counter state. It then detaches the button, row and bgView handlers, clears
        /// presenter data and disposes the auto-scroll timer. Last, it disposes the base view and
        /// stops watching the vconf key.
        /// </summary>
        public override void Dispose()
        {
            Logger.Log("");
            HideQRImage();
            EventMediator.UnListenEvent(Events.LLM_QA_STOP_TTS, OnUpdateButton);
            scrollAreaLastPositionY = 0;
            buttonTimesDict.Clear();
            realRegenerateTimes = 0;
            foreach (ButtonBasicIcon button in buttonList)
            {
                button.KeyEvent -= Button_KeyEvent;
                button.Execute -= Button_Execute;
            }
            buttonList.Clear();
            buttonView.FocusGained -= bottonView_FocusGained;
            buttonView.FocusLost -= bottonView_FocusLost;

            bgView.KeyEvent -= KeyEventHandlerForFull;

            LLMQAViewPresenter.Instance.ClearData();

            //dispose timer and set null
            CommonFunctions.DisposeTimer(updateScrollAreaPositionYTimer, updateScrollAreaPositionYTimer_Tick);
            updateScrollAreaPositionYTimer = null;

            base.Dispose();

            Vconf.IgnoreKeyChanged("db/voice-app/voice_app_status", OnUpDateVoiceAppState);
        }
        /// <summary>
        /// ClickEvent passes the same string as the view name in its KPI events.
        /// </summary>
        public override string GetViewType()
        {
            return "Q&A view";
        }
    }
}
