/*
 * Builds a partial no-result overlay: a padded root layout holding a frame layout, which contains
 * a background image and a bottom-aligned row with a message text box. Each UpdateLayout call
 * either creates and starts one timeout timer or assigns its Interval again. When the timer ticks,
 * it is torn down and COMMONSEARCH_EXIT is triggered. ResetText updates the message and speaks it
 * with the typed keyword. Explicit Dispose stops the timer and disposes the views from the
 * innermost outward.
 */
using Tizen.NUI;
using TextResources = SearchTextResources.TextResources;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX.Component.Extension;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Component for no result.
    /// </summary>
    internal class SearchNoResultPartial : Component
    {
        private static readonly int TEXT_H = 20;
        private static readonly int TEXT_W = 119;
        private Layout rootLayout = null;
        private Layout frameLayout = null;
        private ImageBox backgroundImage = null;
        private Layout bgLayout = null;
        private TextBox text = null;

        /// <summary>
        /// Created lazily on the first UpdateLayout. Null means no timeout is pending, either
        /// because none was started or because it has already fired or been disposed.
        /// </summary>
        private Tizen.NUI.Timer partialTimeoutTimer = null;

        public SearchNoResultPartial() : base()
        {
            SearchLogger.Log("---start---");

            rootLayout = new Layout(LayoutTypes.LinearLayout)
            {
                Name = "noResultSLayout"
            };
            rootLayout.LayoutParam.Align = Aligns.HTop;
            rootLayout.LayoutParam.Padding.Top = 39;
            rootLayout.LayoutParam.Padding.Left = 6;
            rootLayout.LayoutParam.Padding.Right = 9;
            Add(rootLayout);

            frameLayout = new Layout(LayoutTypes.FrameLayout)
            {
                Name = "PR_framelayout"
            };
            frameLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            frameLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            rootLayout.Add(frameLayout);

            // The image and bgLayout are both children of frameLayout, and the image is added
            // first.
            backgroundImage = new ImageBox()
            {
                ResourceUrl = ResourceManager.GetSearchPartialBG()
            };
            backgroundImage.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            backgroundImage.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            backgroundImage.AutoTransparencyEnabled = true;
            frameLayout.Add(backgroundImage);

            bgLayout = new Layout(LayoutTypes.LinearLayout)
            {
                Name = "noResultBgLayout",
                UnitSizeHeight = 24
            };
            bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChild;
            // VBottom places the text row at the bottom of the frame, and FitToChild lets its
            // height follow the text box.
            bgLayout.LayoutParam.Align = Aligns.VBottom;
            frameLayout.Add(bgLayout);

            text = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "noResultText",
                UnitSizeWidth = TEXT_W,
                UnitSizeHeight = TEXT_H,
                MultiLine = true,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                ThemeTextColorChip = "CC_Basic180",
                OverflowOption = 2
            };
            bgLayout.Add(text);

            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// Only the first call creates a timer. Later calls just assign the same
        /// PARTIAL_DEFAULT_TIMEOUT to Interval, so two UpdateLayout calls still leave exactly one
        /// timer and one Tick handler.
        /// </summary>
        public override void UpdateLayout()
        {
            SearchLogger.Log("---start---");

            if (partialTimeoutTimer == null)
            {
                SearchLogger.Log("create partialTimeoutTimer for " + CommonDefine.PARTIAL_DEFAULT_TIMEOUT + "ms");
                partialTimeoutTimer = new Timer(CommonDefine.PARTIAL_DEFAULT_TIMEOUT);
                partialTimeoutTimer.Tick += PartialTimeoutTimerTick;
                partialTimeoutTimer.Start();
            }
            else
            {
                SearchLogger.Log("reset partialTimeoutTimer to " + CommonDefine.PARTIAL_DEFAULT_TIMEOUT + "ms");
                partialTimeoutTimer.Interval = CommonDefine.PARTIAL_DEFAULT_TIMEOUT;
            }

            rootLayout.UnitSize = UnitSize;

            rootLayout.UpdateLayout();
        }

        /// <summary>
        /// The message and voice guide are built the same way as in SearchNoResult. The spoken text
        /// is read back from the text box, then followed by the label and the keyword.
        /// </summary>
        public void ResetText(string textStr)
        {
            text.Text = textStr;
            string speakingTextStr = text.Text;
            speakingTextStr += " " + TextResources.Resources.TV_SID_TEXT_BOX + ", ";
            speakingTextStr += StateMachine.EntryViewState.inputKeyword;
            FunctionProvider.Instance.VoiceGuide(speakingTextStr, false);
        }

        /// <summary>
        /// Repeat calls return at once. In an explicit dispose, the timer is stopped and unhooked
        /// before disposal so that its Tick can no longer trigger exit, and the field is cleared.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }

            SearchLogger.Log("---start---");
            if (type == DisposeTypes.Explicit)
            {
                //release your own managed resources here.
                if (partialTimeoutTimer != null)
                {
                    partialTimeoutTimer.Stop();
                    partialTimeoutTimer.Tick -= PartialTimeoutTimerTick;
                    partialTimeoutTimer.Dispose();
                    partialTimeoutTimer = null;
                }

                // Views are released from the innermost outward: text, row, image, frame, and
                // finally the root.
                text.Unparent();
                text.Dispose();

                bgLayout.Unparent();
                bgLayout.Dispose();

                backgroundImage.Unparent();
                backgroundImage.Dispose();

                frameLayout.Unparent();
                frameLayout.Dispose();

                rootLayout.Unparent();
                rootLayout.Dispose();
            }

            base.Dispose(type);
            SearchLogger.Log("---end---");
        }

        /// <summary>
        /// The timer is torn down exactly as in Dispose before COMMONSEARCH_EXIT is triggered.
        /// Returning false tells the NUI timer not to tick again.
        /// </summary>
        private bool PartialTimeoutTimerTick(object source, Timer.TickEventArgs e)
        {
            SearchLogger.Log("partialTimeoutTimer is timeout for " + CommonDefine.PARTIAL_DEFAULT_TIMEOUT + "ms, searchall going to exit.");
            if (partialTimeoutTimer != null)
            {
                partialTimeoutTimer.Stop();
                partialTimeoutTimer.Tick -= PartialTimeoutTimerTick;
                partialTimeoutTimer.Dispose();
                partialTimeoutTimer = null;
            }
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT);
            return false;
        }
    }
}
