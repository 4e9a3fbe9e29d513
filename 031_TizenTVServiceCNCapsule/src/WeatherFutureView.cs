/*
 * Builds the weather card for a single queried future day. The constructor first asks the
 * presenter for week data and picks the day that matches the query date. If that step fails, it
 * only records a result type and returns, so no views are built. Otherwise it sizes the layout for
 * the future-day type and adds the background to the parent. It then adds the top area, a location
 * row whose subtitle is the full date and weekday, and a weather area that holds the day's icon
 * and temperature range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
namespace Tizen.TV.Service.CNCapsule
{
    internal class WeatherFutureView: WeatherBaseView
    {
        private Layout parentView;
        Layout weatherArea;
        Layout weatherBg;
        Layout mainIcon;
        TextBox temperature;

        /// <summary>
        /// Day record chosen by checkException; the constructor reads its weekday key for the
        /// subtitle, so it must be filled before the location area is built.
        /// </summary>
        Dictionary<string, string> itemFuture;
        string weekDay;
        string image;
        string tMax;
        string tMin;
        string weatherDesc;

        public WeatherFutureView(Layout parentView, bool exception = false) : base(parentView)
        {
            Logger.Log("");
            // This must run before any view is built, because it loads itemFuture and the day
            // fields that later steps read. On failure it sets result so the caller can tell why
            // this card has no content.
            if (checkException(exception))
            {
                return;
            }

            this.parentView = parentView;

            //Create response view
            responseView = new ResponseView();
            responseView?.RegisterStopEndTts(StopSendEndTTSEvent);

            //Init weather content view unitsize
            WeatherBaseUnitSize.GetInstance().UpdataWeatherBaseUnitSize(CommonDefine.WeatherType.WeatherFuture);
            CreateBgView(WeatherBaseUnitSize.GetInstance().CONTENT_VIEW_UNITSIZE);
            wm.AddView(parentView, bgView);


            CreateTopArea();
            // Joins the presenter's full date for the query date with the matched day's weekday,
            // separated by a slash.
            string subtitle = WeatherViewPresenter.Instance.GetFullDate(WeatherViewPresenter.Instance.strQueryDate) + "/" + itemFuture["weekday"];
            CreateLocationArea(WeatherBaseUnitSize.GetInstance().CONTENT_BG_UNITSIZE, subtitle);
            CreateWeatherArea();

            bgView.UpdateLayout();
            parentView.UpdateLayout();
        }
        bool checkException(bool exception)
        {
            Logger.Log();
            // A default-location result maps to Invalid_Location and a failed fetch maps to Error;
            // any other result goes on to the date search below.
            WeatherViewPresenter.ResultType rs = WeatherViewPresenter.Instance.GetWeatherFutureData();
            if (rs == WeatherViewPresenter.ResultType.DEFAULT_LOCATION)
            {
                result = CommonDefine.ViewResultType.Invalid_Location;
                return true;
            }
            else if(rs == WeatherViewPresenter.ResultType.FAILED)
            {
                result = CommonDefine.ViewResultType.Error;
                return true;
            }

            ArrayList items = WeatherViewPresenter.Instance.WeekWeather;
            Logger.Log("items size " + items.Count);
            bool found = false;
            foreach (Dictionary<string, string> item in items)
            {
                // Compares the query date, in the presenter's formatted form, with each day's date
                // string; the first equal entry wins and the loop stops. If no day in the week
                // list matches, found stays false and the result is Invalid_Date.
                if(WeatherViewPresenter.Instance.GetFormateDate(WeatherViewPresenter.Instance.strQueryDate) == item["date"])
                {
                    itemFuture = item;
                    weekDay = item["weekday"];
                    image = item["imagel"];
                    tMax = item["temperature_max"];
                    tMin = item["temperature_min"];
                    weatherDesc = item["weather_phrase"];
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                result = CommonDefine.ViewResultType.Invalid_Date;
                return true;
            }
            return false;
        }
        void CreateWeatherArea()
        {
            //weatherArea(FeedbackArea)
            weatherArea = new Layout(LayoutTypes.LinearLayout)
            {
                UnitSize = new UnitSize(70, 27), /* height & width */
            };
            weatherArea.LayoutParam.Rearrange = RearrangeRules.Vertical;
            weatherArea.LayoutParam.Padding.Left = 6;
            weatherArea.LayoutParam.Padding.Top = 3;
            // The outer area sits inside contentBG, which the location-area step creates, so
            // CreateLocationArea has to run before this method.
            wm.AddView(contentBG, weatherArea);

            // weatherBg(AppIconListBg)
            weatherBg = new Layout(LayoutTypes.LinearLayout)
            {
                UnitSize = new UnitSize(64, 24), /* height & width */
            };
            weatherBg.LayoutParam.Rearrange = RearrangeRules.Vertical;
            weatherBg.LayoutParam.Align = Aligns.Center;
            weatherBg.LayoutParam.ItemGap = 2;
            wm.AddView(weatherArea, weatherBg);

            // weather id -image
            mainIcon = WeatherCommon.GetMainIcon(image);
            // weatherLocationIcon -temperature
            temperature = new TextBox("C_TextBoxSingleLine_01")
            {
                Text = tMax + "°~"+tMin +"°",
                UnitSize = new UnitSize(37, 13), /* height & width */
                ThemeTextColorChip = "CC_Basic1100",
                TextWeight = "QuavilorOneUI_400",
                MultiLine = false,
                PointSize = 72,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
            };
            // The icon is added before the temperature text, so it comes first in the vertical
            // arrangement. The text reads max then min, so a max of 30 and a min of 22 give
            // "30°~22°".
            wm.AddView(weatherBg, mainIcon);
            wm.AddView(weatherBg, temperature);



        }
        public override void UpdateLayout()
        {
            // Re-applies the future-day sizing after an orientation change, before the base layout
            // pass.
            UpdateViewAfterAngleChange(CommonDefine.WeatherType.WeatherFuture, false);
            base.UpdateLayout();
        }
        public override void ShowView()
        {
            // Hands the presenter's response to the response view before the base shows the card,
            // then logs a view-entry KPI for the current session.
            SetResponse(WeatherViewPresenter.Instance.response, true);
            base.ShowView();
            KPILogger.Instance.SendViewEntryAsync("weather_future_view", DataManager.Instance.strKPISessionId);
        }
        public override String GetViewType()
        {
            return "weather_future";
        }
    }
}
