/*
 * Base view for a panel that sits half-height at the bottom of the screen and can expand to full
 * height. It holds a top strip with an arrow and a CP name, a scroll area with top and bottom
 * shadows, and paged scrolling state in curPage and pageCount. A subclass builds bgView with
 * AddBgLayout, calls CreateBgView to add the top strip and prepare the expand animation, and may
 * add content through AddScrollView. SlideUp and SlideDown switch between the two heights and
 * start or stop exitTimer. Expanded, curPage and pageCount decide which shadows ShadowControl
 * shows, which keys KeyEventHandlerForFull consumes, and whether Up expands or Back exits.
 */
using System;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.TV.NUI.Component;
using DeviceOrientation = Tizen.TV.Service.CNCapsule.CommonDefine.Orientation;

namespace Tizen.TV.Service.CNCapsule
{
    class ExpandableBaseView : BaseView
    {
        protected Layout bgView;
        protected Layout halfBgImageView;
        protected Layout fullBgImageView;
        protected Layout upBtn;       // 위 화살표 아이콘
        protected FluxAnimation bgViewAnimation;
        protected int bgFullY;
        protected int f;
        protected int bgHalfLandscapeY;
        protected int bgHalfPortraitY;

        private Layout parentView;

        public bool Expanded;       // 확장 여부
        protected View scrollableView;
        /// <summary>
        /// ScrollUp and ScrollDown keep it between 0 and pageCount - 1. SlideUp and OnRotate reset
        /// it to 0.
        /// </summary>
        protected int curPage;      // 현재 화면에 표현되고 있는 페이지 index
        protected int pageCount;    // 총 페이지 개수
        protected int scrollStep;
        /// <summary>
        /// Starts true and is cleared by KeyEventHandlerForFull whenever it handles Up or Down.
        /// </summary>
        protected bool IsOverKeyEventForFull = true;

        /// <summary>
        /// When false, IsExpandOnKeyPressed never asks for expansion.
        /// </summary>
        public bool enableExpand { get; set; }

        /// <summary>
        /// Zero selects the default landscape padding of 45 for the CP name. Any other value is
        /// used for both its left and right padding.
        /// </summary>
        protected int cpInfoRightPad;

        // ScrollBar
        protected Tizen.TV.NUI.ScrollBar scrollBar;

        // 스크롤 그림자
        protected Layout shadowUp;
        protected Layout shadowDown;

        // scroll 유무
        protected bool isScrollable;

        // 스크롤 영역, 그림자 영역
        protected Layout scrollBase;
        protected Layout shadowBase;
        protected Layout shadowFiller;

        protected CustomizedScrollView scrollView;
        protected Layout topArea;
        Layout topAreaLeftPad;

        protected Layout topBtnBase;
        protected Layout cpNameBase;
        protected TextBox cpName;
        protected Layout cpLogo;

        protected Layout contentArea;
        protected Layout contentBg;
        protected Layout contentBase;

        /// <summary>
        /// Expansion and scrolling start enabled; everything visual is built later by AddBgLayout,
        /// CreateBgView and AddScrollView.
        /// </summary>
        public ExpandableBaseView(Layout parentView)
        {
            Logger.Log();
            this.parentView = parentView;
            enableExpand = true;
            isScrollable = true;
            cpInfoRightPad = 0;
        }

        /// <summary>
        /// Creates bgView only and does not attach it anywhere. It must run before CreateBgView,
        /// which animates bgView and adds the top strip into it.
        /// </summary>
        virtual protected void AddBgLayout(int halfH)
        {
            bgView = new Layout(LayoutTypes.None)
            {
                UnitSizeHeight = halfH
            };
            bgView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            bgView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParentConstraint;
            bgView.LayoutParam.Align = Aligns.Top;
            bgView.LayoutParam.ItemGap = 0;
        }

        /// <summary>
        /// Stores halfH in f and builds the expand animation and the top strip. The animation
        /// captures bgView, halfBgImageView and bgFullY as they are at this call, so they are set
        /// first. cpInfoRightPad is read here through AddTopArea, so it must be set before this
        /// call to take effect.
        /// </summary>
        virtual protected void CreateBgView(int halfH)
        {
            Logger.Log();
            f = halfH;

            // Y of the half panel is the screen extent minus halfH. Rotation swaps width and
            // height, so each orientation takes the other dimension: with a height of 100 units
            // and halfH 40, landscape gets 60.
            if (CommonDefine.UI.ORIENTATION == DeviceOrientation.Landscape)
            {
                bgHalfLandscapeY = CommonDefine.UI.SCREEN_HEIGHT_UNIT - halfH;
                bgHalfPortraitY = CommonDefine.UI.SCREEN_WIDTH_UNIT - halfH;
            }
            else
            {
                bgHalfLandscapeY = CommonDefine.UI.SCREEN_WIDTH_UNIT - halfH;
                bgHalfPortraitY = CommonDefine.UI.SCREEN_HEIGHT_UNIT - halfH;
            }

            // The full background is a shared instance from ViewManager. It starts invisible and
            // is lowered to the bottom so it sits beneath the panel contents.
            fullBgImageView = ViewManager.Instance.fullBg;
            fullBgImageView.Opacity = 0;
            fullBgImageView.LowerToBottom();

            // One animation moves bgView up to bgFullY while cross-fading the half background out
            // and the full background in. Its Finished handler updates the shadows once the panel
            // is in place.
            bgViewAnimation = new FluxAnimation(333);
            bgViewAnimation.AnimateTo(bgView, "UnitPositionY", bgFullY, CommonFunctions.animationFunction);
            bgViewAnimation.AnimateTo(halfBgImageView, "Opacity", 0.0f, CommonFunctions.animationFunction);
            bgViewAnimation.AnimateTo(fullBgImageView, "Opacity", 1.0f, CommonFunctions.animationFunction);

            bgViewAnimation.Finished += BgViewAnimationFinished;

            AddTopArea();
        }

        /// <summary>
        /// Stacks the arrow row (8 units) above the CP name row (7 units) in a vertical topArea of
        /// 8 + 7 = 15 units, all inside bgView.
        /// </summary>
        private void AddTopArea()
        {
            topArea = new Layout()
            {
                Name = "topArea",
            };
            topArea.LayoutParam.Rearrange = RearrangeRules.Vertical;
            topArea.UnitSizeHeight = 15;
            topArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParentConstraint;
            topArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            topArea.LayoutParam.ItemGap = 0;
            wm.AddView(bgView, topArea);

            // 확장 화살표 버튼
            topBtnBase = new Layout()
            {
                Name = "topBtnBase",
                UnitSizeHeight = 8
            };
            topBtnBase.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParentConstraint;
            topBtnBase.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            topBtnBase.LayoutParam.Align = Aligns.HCenter;
            wm.AddView(topArea, topBtnBase);
            upBtn = new Layout()
            {
                UnitSizeWidth = 4,
                UnitSizeHeight = 4,
                BackgroundImage = ResourceManager.ICON_ARROW_FULLQUE,
                Focusable = false
            };
            wm.AddView(topBtnBase, upBtn);
            
            // CP 이름
            cpNameBase = new Layout()
            {
                UnitSizeHeight = 7
            };
            cpNameBase.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParentConstraint;
            cpNameBase.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            cpNameBase.LayoutParam.Align = Aligns.VCenter;
            cpNameBase.LayoutParam.ItemGap = 0;
            // The same padding rule is applied again in OnRotate, so both must change together.
            if (CommonDefine.UI.ORIENTATION == DeviceOrientation.Landscape)
            {
                cpNameBase.LayoutParam.Padding.Left = cpInfoRightPad == 0 ? 45 : cpInfoRightPad;
                cpNameBase.LayoutParam.Padding.Right = cpInfoRightPad == 0 ? 45 : cpInfoRightPad;
            }
            else
            {
                cpNameBase.LayoutParam.Padding.Left = 10;
                cpNameBase.LayoutParam.Padding.Right = 10;
            }

            wm.AddView(topArea, cpNameBase);
            cpName = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(149, 5),
                MultiLine = false,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                TextColor = new Color(0.95f, 0.95f, 0.95f, 0.6f),
            };
            cpName.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParentConstraint;
            cpName.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            cpName.VerticalAlign = VerticalAlignment.Center;
            cpName.HorizontalAlign = Tizen.NUI.HorizontalAlignment.End;
            wm.AddView(cpNameBase, cpName);

            topArea.UpdateLayout();
        }

        /// <summary>
        /// Puts the scroll view and a shadow overlay into one Border layout of scrollHeight units
        /// under parent. The caller's scrollingView becomes the scrolled content.
        /// </summary>
        virtual protected void AddScrollView(Layout parent, Layout scrollingView, int scrollHeight)
        {
            // ScrollView를 담을 영역
            scrollBase = new Layout(LayoutTypes.Border)
            {
                UnitSizeHeight = scrollHeight
            };
            scrollBase.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParentConstraint;
            scrollBase.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            wm.AddView(parent, scrollBase);

            // ScrollView
            scrollView = new CustomizedScrollView()
            {
                // 왜인지 아래 코드 없으면 Scroll동작하지 않는다.
                LayoutParam =
                {
                    HeightResizePolicy = ResizePolicyTypes.FillToParent,
                    WidthResizePolicy = ResizePolicyTypes.FillToParent
                }
            };
            wm.AddView(scrollBase, scrollView);

            // 그림자
            shadowBase = new Layout();
            shadowBase.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            shadowBase.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            wm.AddView(scrollBase, shadowBase);

            shadowUp = new Layout()
            {
                BackgroundImage = ResourceManager.SHADOW_UP,
                UnitSizeHeight = 4,
            };
            shadowUp.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillByFillRatio;
            shadowUp.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            shadowUp.LayoutParam.Align = Aligns.Top;
            wm.AddView(shadowBase, shadowUp);

            shadowFiller = new Layout();
            shadowFiller.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParentRatio;
            shadowFiller.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            wm.AddView(shadowBase, shadowFiller);

            shadowDown = new Layout()
            {
                BackgroundImage = ResourceManager.SHADOW_DOWN,
                UnitSizeHeight = 4,
            };
            shadowDown.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillByFillRatio;
            shadowDown.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            shadowDown.LayoutParam.Align = Aligns.Bottom;
            wm.AddView(shadowBase, shadowDown);

            // Added last, after scrollBase and the overlay exist.
            wm.AddView(scrollView, scrollingView);
        }

        /// <summary>
        /// Reapplies the orientation-dependent CP name padding and returns to page 0. The shadows
        /// are then updated to match page 0.
        /// </summary>
        protected void OnRotate()
        {
            // 페이지 초기화
            curPage = 0;

            if (CommonDefine.UI.ORIENTATION == DeviceOrientation.Landscape)
            {
                cpNameBase.LayoutParam.Padding.Left = cpInfoRightPad == 0 ? 45 : cpInfoRightPad;
                cpNameBase.LayoutParam.Padding.Right = cpInfoRightPad == 0 ? 45 : cpInfoRightPad;
            }
            else
            {
                cpNameBase.LayoutParam.Padding.Left = 10;
                cpNameBase.LayoutParam.Padding.Right = 10;
            }

            cpNameBase.UpdateLayout();

            // 그림자
            ShadowControl();
        }

        /// <summary>
        /// Both shadows start hidden and stay hidden while collapsed. When expanded, the up shadow
        /// shows unless on the first page and the down shadow shows unless on the last. With
        /// pageCount 3: page 0 shows down only, page 1 both, page 2 up only. With one page, neither
        /// shows.
        /// </summary>
        private void ShadowControl()
        {
            // This check covers views that never called AddScrollView, where both shadows are
            // null.
            if (shadowUp == null || shadowDown == null)
            {
                Logger.Log("shadowUp is null");
            }
            else
            {
                shadowUp.Hide();
                shadowDown.Hide();

                if (!Expanded)
                {
                    return;
                }

                if (curPage != 0)
                {
                    shadowUp.Show();
                }
                else
                {
                    shadowUp.Hide();
                }

                if (curPage != pageCount - 1)
                {
                    shadowDown.Show();
                }
                else
                {
                    shadowDown.Hide();
                }
                shadowBase.UpdateLayout();
            }
        }

        /// <summary>
        /// Only moves curPage back one page and refreshes the shadows. Returns false on page 0 with
        /// nothing changed.
        /// </summary>
        protected bool ScrollUp()
        {
            if (curPage != 0)
            {
                curPage--;
                ShadowControl();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Advances only while a next page exists, so with pageCount 3 it stops at page 2 and
        /// returns false.
        /// </summary>
        protected bool ScrollDown()
        {
            if (curPage + 1 < pageCount)
            {
                curPage++;
                ShadowControl();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Opens the full-height state and stops exitTimer. With animation, the shadows are updated
        /// when the animation finishes. Without it, the animation's end state is applied at once
        /// and the shadows are updated here.
        /// </summary>
        virtual protected void SlideUp(bool isUseAni = true)
        {
            Logger.Log();
            // Set before the animation starts, so BgViewAnimationFinished sees the expanded state
            // when it calls ShadowControl.
            Expanded = true;
            this.curPage = 0;
            exitTimer.Stop();

            upBtn.Hide();
            fullBgImageView.Show();
            if (isUseAni)
            {
                bgViewAnimation.Play();
            }
            else
            {
                bgView.UnitPositionY = bgFullY;
                fullBgImageView.Opacity = 1f;
                halfBgImageView.Opacity = 0f;
                ShadowControl();
            }
        }

        /// <summary>
        /// Runs only when the expand animation ends, which is when the shadows must match the newly
        /// expanded page state.
        /// </summary>
        virtual protected void BgViewAnimationFinished(object sender, EventArgs e)
        {
            ShadowControl();
            Logger.Log();
        }

        /// <summary>
        /// False both while the animation runs and when CreateBgView was never called.
        /// </summary>
        public bool IsBgViewAnimationFinished()
        {
            if (bgViewAnimation != null && bgViewAnimation.State == Animation.States.Stopped)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Collapses without animation: the content scrolls back to the top, the half position for
        /// the current orientation is set, the backgrounds swap opacity at once, and exitTimer
        /// restarts. Expanded is cleared first, so ShadowControl hides both shadows.
        /// </summary>
        virtual public void SlideDown()
        {
            Logger.Log();
            Expanded = false;

            if (isScrollable)
            {
                Logger.Log("isScrollable");
                // scroll 초기화
                scrollableView.PositionY = 0;

                // 그림자
                ShadowControl();
            }

            if (CommonDefine.UI.ORIENTATION == DeviceOrientation.Landscape)
            {
                bgView.UnitPositionY = bgHalfLandscapeY;
            }
            else
            {
                bgView.UnitPositionY = bgHalfPortraitY;
            }

            bgView.UpdateLayout();
            // 종료 타이머 시작
            exitTimer.Start();

            {
                // Instant swap, the reverse of the fades in bgViewAnimation.
                fullBgImageView.Opacity = 0.0f;
                halfBgImageView.Opacity = 1.0f;
            }

            upBtn.Show();
            topArea.UpdateLayout();
        }

        /// <summary>
        /// Always shows the panel collapsed; clearing Expanded first makes ShadowControl hide both
        /// shadows.
        /// </summary>
        override public void ShowView()
        {
            Logger.Log();
            this.Expanded = false;

            if (isScrollable)
            {
                ShadowControl();
            }

            bgView?.Show();
            base.ShowView();
        }

        // 확장을 하지 않을 때
        public void DisableExpand()
        {
            // Also hides the arrow, since Up no longer expands the panel.
            Logger.Log();
            enableExpand = false;
            upBtn.Hide();
        }

        /// <summary>
        /// Only while collapsed does this trigger the exit-program event and return true. When
        /// expanded it returns false and does nothing, leaving the key to the caller.
        /// </summary>
        public bool IsExitProgram()
        {
            if (!Expanded)
            {
                EventMediator.TriggerEvent(Events.EVENT_EXIT_PROGRAM, null);
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only for an Up key while expansion is enabled and the panel is collapsed.
        /// </summary>
        public bool IsExpandOnKeyPressed(string keyPressedName)
        {
            if (keyPressedName != "Up")
            {
                return false;
            }

            if (!enableExpand)
            {
                return false;
            }

            // Already expanded: Up moves focus into the scroll view when there is more than one
            // page to scroll, but never asks to expand again.
            if (Expanded)
            {
                if (pageCount > 1)
                {
                    FocusManager.Instance.SetCurrentFocusView(scrollView);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Handles only key-down events. Up and Down are consumed even when no page change happens;
        /// other keys and key-up return false.
        /// </summary>
        protected bool KeyEventHandlerForFull(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Log("e.Key.KeyPressedName: " + e.Key.KeyPressedName);
                switch (e.Key.KeyPressedName)
                {
                    case "Up":
                        IsOverKeyEventForFull = false;
                        ScrollUp();
                        return true;
                    case "Down":
                        IsOverKeyEventForFull = false;
                        // On the last page, Down moves focus to responseView if one exists,
                        // letting focus leave the scroll area.
                        if (!ScrollDown())
                        {
                            responseView?.SetFocus();
                        }
                        return true;
                    default:
                        break;
                }
            }
            return false;
        }

        override public void HideView()
        {
            Logger.Log();
            bgView?.Hide();
            // GenericManager로 view를 생성하지 않고 singleton을 사용하여 singleton 객체를 사용하는 view들이 종료시 bgView가 hide되는 현상조정
            if (fullBgImageView != null && halfBgImageView != null)
            {
                // The full background is shared, so it is reset here, both in color and opacity,
                // before the next view that uses it.
                fullBgImageView.BackgroundColor = new Color(0.067f, 0.173f, 0.271f, 0.98f);
                fullBgImageView.Opacity = 0;
                halfBgImageView.Opacity = 0;
            }
            base.HideView();
        }

        /// <summary>
        /// The animation is stopped and unsubscribed before being disposed. It is then set to null
        /// so a second Dispose skips this block.
        /// </summary>
        override public void Dispose()
        {
            Logger.Log();

            if (bgViewAnimation != null)
            {
                bgViewAnimation.Stop();
                bgViewAnimation.Finished -= BgViewAnimationFinished;
                bgViewAnimation.Dispose();
                bgViewAnimation = null;
            }

            base.Dispose();
        }
    }
}
