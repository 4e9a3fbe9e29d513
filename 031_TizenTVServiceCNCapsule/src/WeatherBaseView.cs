/*
 * Builds the weather panel as nested layouts: bgView holds contentView, which holds contentBase.
 * contentBase holds topArea with the company name and contentBG. contentBG holds locationArea with
 * the location and date, and scrollBg with scrollBase, scrollView and scrollArea. The create
 * methods depend on each other's fields. CreateBgView must run first, because topArea and
 * contentBG are added into contentBase, and CreateLocationArea must run before AddScrollView,
 * which adds into contentBG. Sizes come from the WeatherBaseUnitSize singleton and are refreshed
 * by UpdateViewAfterAngleChange. A repeated Down key at an unchanged scroll position moves focus
 * to responseView, and Dispose detaches the layouts from inner to outer.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using View = Tizen.NUI.BaseComponents.View;
using System;
using System.Collections.Generic;
using Layout = Tizen.TV.FLUX.Component.Layout;
using static Tizen.TV.Service.CNCapsule.CommonDefine;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.CNCapsule
{
    class WeatherBaseView : BaseView
    {
        Layout parentView = null;
        protected Layout bgView = null;
        protected Layout contentView = null;
        protected Layout contentBase = null;
        protected Layout topArea = null;
        protected TextBox cpName = null;
        protected Layout contentBG = null;
        protected Layout locationArea = null;
        protected TextBox locationText = null;
        protected TextBox dataText = null;
        protected Layout scrollBg = null;
        protected Layout scrollBase = null;
        protected CustomizedScrollView scrollView = null;
        protected Layout scrollArea = null;

        /// <summary>
        /// The scrollArea PositionY recorded at the previous Down key press. Comparing it with the
        /// current position tells whether the last Down still scrolled the content. Dispose resets
        /// it to 0.
        /// </summary>
        float scrollAreaLastPositionY = 0;

        public WeatherBaseView(Layout parentView)
        {
            Logger.Log("");

            this.parentView = parentView;
        }

        /// <summary>
        /// bgView fills its parent and pins contentView to the bottom-left, inset by the
        /// singleton's paddings. contentView keeps the fixed bgSize, and contentBase fills its
        /// width and takes its height from its children.
        /// </summary>
        protected virtual void CreateBgView(UnitSize bgSize)
        {
            bgView = new Layout(LayoutTypes.Flex) { Name = "bgView" };
            bgView.LayoutParam.Padding.Left = WeatherBaseUnitSize.GetInstance().BGVIEW_LEFT_PADDING;
            bgView.LayoutParam.Padding.Bottom = WeatherBaseUnitSize.GetInstance().BGVIEW_BOTTOM_PADDING;
            bgView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            bgView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            bgView.LayoutParam.Align = Aligns.Left | Aligns.Bottom;

            contentView = new Layout(LayoutTypes.Flex) { Name = "contentView" };
            contentView.UnitSize = bgSize;
            contentView.BackgroundImage = ResourceManager.PANNEL_BG;
            contentView.LayoutParam.ItemGap = 0;
            contentView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UnitSize;
            contentView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UnitSize;
            bgView.Add(contentView);

            contentBase = new Layout(LayoutTypes.Flex) { Name = "contentBase" };
            contentBase.LayoutParam.ItemGap = 0;
            contentBase.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildrenPlusPadding;
            contentBase.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            contentView.Add(contentBase);

            // Layouts are updated from the inner one outward, so each parent measures children
            // that are already laid out.
            contentBase.UpdateLayout();
            contentView.UpdateLayout();
            bgView.UpdateLayout();
        }

        protected virtual void CreateTopArea()
        {
            // A fixed height of 9 units with a top padding of 3. Its height accounts for the
            // 9-unit difference between the content view and content background sizes.
            topArea = new Layout(LayoutTypes.Linear) { Name = "topArea", UnitSizeHeight = 9 };
            topArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            topArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UnitSize;
            topArea.LayoutParam.Padding.Top = 3;
            topArea.LayoutParam.Align = Aligns.VerticalCenter;
            topArea.LayoutParam.ItemGap = 0;
            wm.AddView(contentBase, topArea);

            cpName = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = WeatherBaseUnitSize.GetInstance().CP_TEXT_UNITSIZE,
                MultiLine = false,
                PointSize = Constant.T20,
                TextWeight = "QuavilorOneUI_400",
                ThemeTextColorChip = "CC_Basic150",
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.End,
                Text = Strings.CP_NAME_CHINA_WEATHER
            };
            cpName.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UnitSize;
            cpName.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UnitSize;
            wm.AddView(topArea, cpName);
        }

        /// <summary>
        /// contentSize sets contentBG's starting size, but its height then follows its children.
        /// The location text is read once from WeatherViewPresenter here, so later changes to
        /// strLocation do not reach this TextBox.
        /// </summary>
        protected virtual void CreateLocationArea(UnitSize contentSize, string datatext)
        {
            contentBG = new Layout(LayoutTypes.Flex) { Name = "contentBG", UnitSize = contentSize };
            contentBG.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildrenPlusPadding;
            contentBG.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            contentBG.LayoutParam.ItemGap = 0;
            contentBG.LayoutParam.Align = Aligns.VerticalCenter | Aligns.HorizontalCenter;
            wm.AddView(contentBase, contentBG);

            locationArea = new Layout(LayoutTypes.Flex) { Name = "locationArea", UnitSize = WeatherBaseUnitSize.GetInstance().LOCATION_AREA_UNITSIZE };
            locationArea.LayoutParam.ItemGap = 0;
            locationArea.LayoutParam.Align = Aligns.VerticalCenter | Aligns.HorizontalCenter;
            wm.AddView(contentBG, locationArea);

            locationText = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = WeatherBaseUnitSize.GetInstance().LOCATION_TEXT_UNITSIZE,
                OverflowOption = 2,
                PointSize = Constant.T32,
                TextWeight = "QuavilorOneUI_400",
                ThemeTextColorChip = "CC_Basic1100",
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                Text = WeatherViewPresenter.Instance.strLocation
            };
            wm.AddView(locationArea, locationText);

            // Shows the datatext argument in a smaller, dimmer style under the location.
            dataText = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = WeatherBaseUnitSize.GetInstance().DATE_TEXT_UNITSIZE,
                OverflowOption = 2,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                ThemeTextColorChip = "CC_Basic180",
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center
            };
            dataText.Text = datatext;
            wm.AddView(locationArea, dataText);
        }


        /// <summary>
        /// scrollBase is an absolute layout fixed at scrollHeight units, and scrollView fills it.
        /// scrollArea has its own size, its height grows with its children and itemGap spaces them.
        /// When scrollArea is taller than the viewport, scrolling moves its PositionY, which the
        /// key handler watches.
        /// </summary>
        protected virtual void AddScrollView(UnitSize scrollBgSize, UnitSize scrollAreaSize, int scrollHeight, int itemGap)
        {
            scrollBg = new Layout(LayoutTypes.Flex);
            scrollBg.UnitSize = scrollBgSize;
            // Extents take start, end, top and bottom in that order, so this adds 2 at the bottom
            // only. That is the gap between the scroll background and scroll area sizes.
            scrollBg.Padding = new Extents(0, 0, 0, 2);
            scrollBg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UnitSize;
            scrollBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UnitSize;
            wm.AddView(contentBG, scrollBg);

            scrollBase = new Layout(LayoutTypes.Absolute);
            scrollBase.UnitSizeHeight = scrollHeight;
            scrollBase.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UnitSize;
            scrollBase.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            wm.AddView(scrollBg, scrollBase);

            scrollView = new CustomizedScrollView();
            scrollView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
            scrollView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            wm.AddView(scrollBase, scrollView);

            scrollArea = new Layout(LayoutTypes.Flex);
            // Focusable lets the scroll view receive key focus for scrolling.
            scrollView.Focusable = true;
            scrollArea.UnitSize = scrollAreaSize;
            scrollArea.LayoutParam.Align = Aligns.VerticalCenter | Aligns.HorizontalCenter;
            scrollArea.LayoutParam.ItemGap = itemGap;
            scrollArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildrenPlusPadding;
            wm.AddView(scrollView, scrollArea);
        }

        /// <summary>
        /// The singleton is updated first so that the fields read below hold the values for the
        /// current orientation. With isScrollShow false, only the bottom padding changes, and the
        /// content and scroll sizes keep their old values. With true, scrollBg, scrollBase and
        /// scrollArea must already exist from AddScrollView.
        /// </summary>
        protected virtual void UpdateViewAfterAngleChange( WeatherType weatherType, bool isScrollShow = true)
        {
            Logger.Log("");

            WeatherBaseUnitSize.GetInstance().UpdataWeatherBaseUnitSize(weatherType);
            bgView.LayoutParam.Padding.Bottom = WeatherBaseUnitSize.GetInstance().BGVIEW_BOTTOM_PADDING;

            responseView?.SetFocus();

            if(isScrollShow)
            {
                contentView.UnitSize = WeatherBaseUnitSize.GetInstance().CONTENT_VIEW_UNITSIZE;
                contentBG.UnitSize = WeatherBaseUnitSize.GetInstance().CONTENT_BG_UNITSIZE;
                scrollBg.UnitSize = WeatherBaseUnitSize.GetInstance().SCROLL_BG_UNITSIZE;
                scrollBase.UnitSizeHeight = WeatherBaseUnitSize.GetInstance().SCROLL_HEIGHT;
                scrollArea.UnitSize = WeatherBaseUnitSize.GetInstance().SCROLL_AREA_UNITSIZE;
                // As in CreateBgView, the inner layouts update before their parents, and the view
                // itself updates last.
                scrollArea.UpdateLayout();
                scrollBase.UpdateLayout();
                scrollBg.UpdateLayout();
            }

            contentBG.UpdateLayout();
            bgView.UpdateLayout();

            UpdateLayout();
        }

        public override void ShowView()
        {
            Logger.Log("");
            bgView?.Show();
            base.ShowView();
        }

        /// <summary>
        /// Handles only key presses, and every press resets the timer through ResetTime. Up and
        /// Down are consumed by returning true. Other keys and all key releases return false, so
        /// they are handled elsewhere.
        /// </summary>
        protected bool KeyEventHandlerForFull(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Log("e.Key.KeyPressedName: " + e.Key.KeyPressedName);
                ResetTime();
                switch (e.Key.KeyPressedName)
                {
                    case "Up":
                    {
                        return true;
                    }
                    case "Down":
                    {
                        // Example: the first Down finds 0 recorded and only stores PositionY, say
                        // -40. If the next Down still sees -40, the scroll did not move, so focus
                        // goes to responseView. Because 0 is excluded, a scrollArea still at
                        // PositionY 0 never triggers this hand-off.
                        if (scrollAreaLastPositionY != 0 && scrollAreaLastPositionY == scrollArea.PositionY && responseView != null)
                        {
                            responseView.SetFocus();
                        }
                        scrollAreaLastPositionY = scrollArea.PositionY;
                        return true;
                    }
                    default:
                    {
                        break;
                    }
                }
            }
            return false;
        }

        
        public override void HideView()
        {
            Logger.Log("");
            bgView?.Hide();
            base.HideView();
        }

        public override void Dispose()
        {
            Logger.Log("");
            // Resets the position so a later key handler starts fresh.
            scrollAreaLastPositionY = 0;

            // Children are detached before the layouts that contain them, from cpName and topArea
            // out to contentView.
            Remove(cpName);
            Remove(topArea);
            Remove(locationText);
            Remove(dataText);
            Remove(locationArea);
            Remove(scrollArea);
            Remove(scrollView);
            Remove(scrollBase);
            Remove(scrollBg);
            Remove(contentBG);
            Remove(contentBase);
            Remove(contentView);

            responseView?.Dispose();

            base.Dispose();
        }

        /// <summary>
        /// Hides the layout, detaches it from its parent if it has one, then disposes it. A null
        /// argument is skipped, so Dispose also works when only some create methods have run.
        /// </summary>
        void Remove(Layout layout)
        {
            if (layout != null)
            {
                layout.Hide();
                layout.GetParent()?.Remove(layout);
                layout.Dispose();
                layout = null;
            }
        }

        void Remove(View view)
        {
            if (view != null)
            {
                view.Hide();
                view.GetParent()?.Remove(view);
                view.Dispose();
                view = null;
            }
        }

        /// <summary>
        /// Raises the exit-program event with no payload before the base exit runs.
        /// </summary>
        public override void Exit()
        {
            EventMediator.TriggerEvent(Events.EVENT_EXIT_PROGRAM,null);
            base.Exit();
        }
    }
}
