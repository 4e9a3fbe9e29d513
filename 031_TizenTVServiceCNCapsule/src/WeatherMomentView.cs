/*
 * Builds the weather card for a special moment, showing the moment's name and its value text from
 * the presenter. The constructor checks the special-moment fetch result first and stops with only
 * a result type set when the location is the default or the fetch failed. Otherwise it sizes the
 * layout for the moment type and attaches the background to the parent. It then adds the top area,
 * a location row with the presenter's date and weekday, and a vertical area holding two text
 * boxes.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
namespace Tizen.TV.Service.CNCapsule
{
    internal class WeatherMomentView: WeatherBaseView
    {
        private Layout parentView;
        Layout weatherArea;
        Layout weatherBg;
        TextBox momentName;
        TextBox momentTime;
        public WeatherMomentView(Layout parentView, bool exception = false) : base(parentView)
        {
            Logger.Log();
            if (checkException(exception))
            {
                return;
            }

            this.parentView = parentView;

            //Create response view
            responseView = new ResponseView();
            responseView?.RegisterStopEndTts(StopSendEndTTSEvent);

            //Init weather content view unitsize
            WeatherBaseUnitSize.GetInstance().UpdataWeatherBaseUnitSize(CommonDefine.WeatherType.WeatherMoment);
            CreateBgView(WeatherBaseUnitSize.GetInstance().CONTENT_VIEW_UNITSIZE);
            wm.AddView(parentView, bgView);


            CreateTopArea();
            string subtitle = WeatherViewPresenter.Instance.strDate + "/" + WeatherViewPresenter.Instance.strWeekDay;
            CreateLocationArea(WeatherBaseUnitSize.GetInstance().CONTENT_BG_UNITSIZE, subtitle);
            CreateWeatherArea();

            bgView.UpdateLayout();
            parentView.UpdateLayout();
        }
        bool checkException(bool exception)
        {
            Logger.Log();
            // Only the presenter's special-moment fetch result decides: DEFAULT_LOCATION maps to
            // Invalid_Location, FAILED maps to Error, and anything else lets the card be built.
            WeatherViewPresenter.ResultType rs = WeatherViewPresenter.Instance.GetWeatherSpecialMomentData();
            if (rs == WeatherViewPresenter.ResultType.DEFAULT_LOCATION)
            {
                result = CommonDefine.ViewResultType.Invalid_Location;
                return true;
            }
            else if (rs == WeatherViewPresenter.ResultType.FAILED)
            {
                result = CommonDefine.ViewResultType.Error;
                return true;
            }

            return false;
        }
        /// <summary>
        /// Uses the same two-level layout as the future-day card, but with padding of 7 and 4, an
        /// inner size of 63 by 23 and an item gap of 1.
        /// </summary>
        void CreateWeatherArea()
        {
            //weatherArea(FeedbackArea)
            weatherArea = new Layout(LayoutTypes.LinearLayout)
            {
                UnitSize = new UnitSize(70, 27), /* height & width */
            };
            weatherArea.LayoutParam.Rearrange = RearrangeRules.Vertical;
            weatherArea.LayoutParam.Padding.Left = 7;
            weatherArea.LayoutParam.Padding.Top = 4;
            wm.AddView(contentBG, weatherArea);

            // weatherBg(AppIconListBg)
            weatherBg = new Layout(LayoutTypes.LinearLayout)
            {
                UnitSize = new UnitSize(63, 23), /* height & width */
            };
            weatherBg.LayoutParam.Rearrange = RearrangeRules.Vertical;
            weatherBg.LayoutParam.Align = Aligns.Center;
            weatherBg.LayoutParam.ItemGap = 1;
            wm.AddView(weatherArea, weatherBg);

            // Moment name
            momentName = new TextBox("C_TextBoxSingleLine_01")
            {
                Text = WeatherViewPresenter.Instance.strSpecialName,
                UnitSize = new UnitSize(15, 13), /* height & width */
                ThemeTextColorChip = "CC_Basic1100",
                TextWeight = "QuavilorOneUI_400",
                MultiLine = false,
                PointSize = 40,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
            };
            // momentTime
            momentTime = new TextBox("C_TextBoxSingleLine_01")
            {
                Text = WeatherViewPresenter.Instance.strSpecialValue,
                UnitSize = new UnitSize(40, 13), /* height & width */
                ThemeTextColorChip = "CC_Basic1100",
                TextWeight = "QuavilorOneUI_600",
                MultiLine = false,
                PointSize = 72,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
            };
            // The name is added before the value, so it comes first in the vertical arrangement.
            // The name uses point size 40 and weight 400, and the value uses 72 and 600.
            wm.AddView(weatherBg, momentName);
            wm.AddView(weatherBg, momentTime);



        }
        public override void UpdateLayout()
        {
            // Unlike the other weather cards, this one refreshes the parent and background layouts
            // itself after re-applying the moment sizing, and then runs the base pass.
            UpdateViewAfterAngleChange(CommonDefine.WeatherType.WeatherMoment, false);
            parentView.UpdateLayout();
            bgView.UpdateLayout();
            base.UpdateLayout();
        }
        public override void ShowView()
        {
            // Shows the presenter's response with the card, then logs the special-moment view
            // entry for the current KPI session.
            SetResponse(WeatherViewPresenter.Instance.response, true);
            base.ShowView();
            KPILogger.Instance.SendViewEntryAsync("weather_special_moment_view", DataManager.Instance.strKPISessionId);
        }
        public override String GetViewType()
        {
            return "weather_special_moment";
        }
    }
}
