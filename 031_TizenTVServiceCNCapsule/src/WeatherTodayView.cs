/*
 * Builds the today-weather screen from data held in the WeatherViewPresenter singleton. The
 * constructor first asks the presenter to load today's data and stops early, with only the result
 * set, when the location is the default or the load failed. Otherwise it creates the response
 * view, sizes the layout for WeatherToday, and builds a background, a top area, a location header
 * and a scroll area. The scroll area is then filled with a temperature row, an air-quality row, a
 * divider line, a two-row index panel and an hourly forecast strip. The key handler attached to
 * the background in the constructor is detached again in Dispose.
 */
using System.Collections;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// Relies on base members wm, bgView, scrollArea, scrollView, responseView and result, which
    /// the base class and its helpers set up.
    /// </summary>
    internal class WeatherTodayView : WeatherBaseView
    {
        Layout parentView;
        TextBox cityName;
        TextBox date;

        Layout mainIcon;
        Layout pm25IndicatorIcon;

        #region UnitsizeArea
        Layout locationAndDateArea;
        Layout weatherStatusArea;
        Layout weatherStatusBg;
        Layout airQualityArea;
        Layout forecastDayArea;
        Layout HLineBase;
        Layout Hline;

        Layout indexArea;
        Layout indexUpArea;
        Layout indexDownArea;
        Layout weatherTodayAndForecastArea;
        #endregion

        #region IndexViewHolderArea
        /// <summary>
        /// Sized to the full index list, but only entries with a non-empty value are stored, so
        /// trailing slots can remain null.
        /// </summary>
        Layout[] indexValueArea;

        #endregion

        #region textView 
        TextBox temperature;
        TextBox temperatureRange;
        TextBox pm25Title;
        TextBox pm25Desc;
        TextBox pm25Value;
        /// <summary>
        /// One item view per hourly entry from the presenter, in list order.
        /// </summary>
        WeatherTodayItemView[] forecastLinearView;
        #endregion

        /// <summary>
        /// The base constructor runs first; if checkException reports a problem, the constructor
        /// returns with only result set and none of this class's view fields built.
        /// </summary>
        public WeatherTodayView(Layout parentView, bool exception = false) : base(parentView)
        {
            Logger.Log("");
            if (checkException(exception))
            {
                return;
            }
            this.parentView = parentView;
            responseView = new ResponseView();
            responseView?.RegisterStopEndTts(StopSendEndTTSEvent);
            // Must run before any Create call, because CreateBgView, CreateLocationArea and
            // AddScrollView read the unit sizes it prepares for WeatherToday.
            WeatherBaseUnitSize.GetInstance().UpdataWeatherBaseUnitSize(CommonDefine.WeatherType.WeatherToday);

            CreateBgView(WeatherBaseUnitSize.GetInstance().CONTENT_VIEW_UNITSIZE);
            wm.AddView(parentView, bgView);

            bgView.KeyEvent += KeyEventHandlerForFull;
            CreateTopArea();

            // The header text joins the presenter's date and weekday with a slash, e.g. date D and
            // weekday W give D/W.
            string forecastDayOfWeek = WeatherViewPresenter.Instance.strDate + "/" + WeatherViewPresenter.Instance.strWeekDay;
            CreateLocationArea(WeatherBaseUnitSize.GetInstance().CONTENT_BG_UNITSIZE, forecastDayOfWeek);

            CreateWeatherTodayScrollArea();

            // Layout is refreshed once, after every child has been attached, first on the
            // background and then on the parent.
            bgView.UpdateLayout();
            parentView.UpdateLayout();
        }

        /// <summary>
        /// Loads today's data into the presenter as a side effect and passes the exception flag
        /// through; DEFAULT_LOCATION maps to Invalid_Location, FAILED maps to Error, and any other
        /// outcome returns false so construction continues.
        /// </summary>
        private bool checkException(bool exception)
        {
            Logger.Log("");
            WeatherViewPresenter.ResultType dataResult = WeatherViewPresenter.Instance.GetWeatherTodayData(exception);
            if (dataResult == WeatherViewPresenter.ResultType.DEFAULT_LOCATION)
            {
                result = CommonDefine.ViewResultType.Invalid_Location;
                return true;
            }
            if (dataResult == WeatherViewPresenter.ResultType.FAILED)
            {
                result = CommonDefine.ViewResultType.Error;
                return true;
            }
            return false;
        }

        private void CreateWeatherTodayScrollArea()
        {
            // The final argument is 0 here, while the week view passes 2.
            AddScrollView(
                WeatherBaseUnitSize.GetInstance().SCROLL_BG_UNITSIZE,
                WeatherBaseUnitSize.GetInstance().SCROLL_AREA_UNITSIZE,
                WeatherBaseUnitSize.GetInstance().SCROLL_HEIGHT,
                0
            );

            // Must follow AddScrollView, because every row below is added into scrollArea.
            RenderWeatherTodayItem();
        }

        /// <summary>
        /// Rows are added to scrollArea in this call order, and the index panel and forecast strip
        /// fill themselves from presenter lists as they are created.
        /// </summary>
        private void RenderWeatherTodayItem()
        {
            CreateTemperature();
            CreateAirQuality();

            CreateUpHline();
            CreateIndexPanel();
            CreateForecastDay();
        }

        private void CreateTemperature()
        {
            // Outer row of 70x15 units with padding of 6 on the left and 1 at the top; it holds a
            // 64x14 inner row that carries the icon and the two texts.
            weatherStatusArea = new Layout(LayoutTypes.ROW)
            {
                Name = "weatherStatusArea",
                UnitSize = new UnitSize(70, 15)
            };
            weatherStatusArea.LayoutParam.Padding.Left = 6;
            weatherStatusArea.LayoutParam.Padding.Top = 1;

            weatherStatusArea.LayoutParam.Rearrange = RearrangeRules.REASSIGN_SIZE;
            wm.AddView(scrollArea, weatherStatusArea);

            weatherStatusBg = new Layout(LayoutTypes.ROW)
            {
                UnitSize = new UnitSize(64, 14)
            };
            weatherStatusBg.LayoutParam.Rearrange = RearrangeRules.REASSIGN_SIZE;
            weatherStatusBg.LayoutParam.Align = Aligns.VCENTER;
            weatherStatusBg.LayoutParam.ItemGap = 2;
            wm.AddView(weatherStatusArea, weatherStatusBg);

            // The icon is picked by WeatherCommon from the presenter's image URL string.
            mainIcon = WeatherCommon.GetMainIcon(WeatherViewPresenter.Instance.strImageUrl);

            temperature = new TextBox("C_TextBoxSingleLine_01")
            {
                Text = WeatherViewPresenter.Instance.strTemperatureNow + "°",
                UnitSize = new UnitSize(15, 13),
                ThemeTextColorChip = "CC_Basic1100",
                TextWeight = "QuavilorOneUI_400",
                MultiLine = false,
                PointSize = 72,
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Begin
            };

            temperatureRange = new TextBox("C_TextBoxSingleLine_01")
            {
                Text = WeatherViewPresenter.Instance.strTemperatureMax + "°/" + WeatherViewPresenter.Instance.strTemperatureMin + "°",
                UnitSize = new UnitSize(22, 12),
                ThemeTextColorChip = "CC_Basic160",
                TextWeight = "QuavilorOneUI_400",
                MultiLine = false,
                PointSize = 32,
                VerticalAlign = VerticalAlignment.Bottom,
                HorizontalAlign = HorizontalAlignment.Begin
            };
            // Children are attached in the order icon, current temperature, range.
            wm.AddView(weatherStatusBg, mainIcon);
            wm.AddView(weatherStatusBg, temperature);
            wm.AddView(weatherStatusBg, temperatureRange);
        }

        private void CreateAirQuality()
        {
            // Row of 70x9 units holding the PM2.5 title, indicator icon, description and value,
            // aligned to the bottom with a gap of 2.
            airQualityArea = new Layout(LayoutTypes.ROW)
            {
                Name = "airQualityArea",
                UnitSize = new UnitSize(70, 9)
            };
            airQualityArea.LayoutParam.ItemGap = 2;
            airQualityArea.LayoutParam.Align = Aligns.BOTTOM;
            airQualityArea.LayoutParam.Rearrange = RearrangeRules.REASSIGN_SIZE;

            pm25Title = new TextBox("C_TextBoxSingleLine_01")
            {
                Text = WeatherViewPresenter.Instance.strPM25Title,
                UnitSize = new UnitSize(17, 9),
                ThemeTextColorChip = "CC_Basic1100",
                TextWeight = "QuavilorOneUI_400",
                MultiLine = false,
                PointSize = 24,
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Begin
            };
            // The indicator icon is picked by WeatherCommon from the presenter's PM2.5 icon
            // string.
            pm25IndicatorIcon = WeatherCommon.GetIndicatorIcon(WeatherViewPresenter.Instance.strPM25Icon);
            pm25Desc = new TextBox("C_TextBoxSingleLine_01")
            {
                Text = WeatherViewPresenter.Instance.strPM25Desc,
                UnitSize = new UnitSize(14, 9),
                ThemeTextColorChip = "CC_Basic1100",
                TextWeight = "QuavilorOneUI_400",
                MultiLine = false,
                PointSize = 24,
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Begin
            };
            pm25Value = new TextBox("C_TextBoxSingleLine_01")
            {
                Text = WeatherViewPresenter.Instance.strPM25Value,
                UnitSize = new UnitSize(15, 9),
                ThemeTextColorChip = "CC_Basic1100",
                TextWeight = "QuavilorOneUI_400",
                MultiLine = false,
                PointSize = 24,
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Begin
            };
            wm.AddView(scrollArea, airQualityArea);
            wm.AddView(airQualityArea, pm25Title);
            wm.AddView(airQualityArea, pm25IndicatorIcon);
            wm.AddView(airQualityArea, pm25Desc);
            wm.AddView(airQualityArea, pm25Value);
        }

        private void CreateUpHline()
        {
            // Absolute container 70x4 units high that holds the shared horizontal line; the line
            // is set to fill its parent's width.
            HLineBase = new Layout(LayoutTypes.ABSOLUTE)
            {
                Name = "HLineBase",
                UnitSize = new UnitSize(70, 4)
            };
            HLineBase.LayoutParam.Align = Aligns.TOP;
            Hline = WeatherCommon.GetHorizontalLine();
            Hline.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;

            wm.AddView(scrollArea, HLineBase);
            wm.AddView(HLineBase, Hline);
        }

        private void CreateIndexPanel()
        {
            // Panel 27 units high split into an upper row of 12 and a lower row of 13, both 70
            // wide.
            indexArea = new Layout(LayoutTypes.ABSOLUTE)
            {
                UnitSize = new UnitSize(70, 27)
            };
            indexArea.LayoutParam.ItemGap = 2;
            wm.AddView(scrollArea, indexArea);

            indexUpArea = new Layout(LayoutTypes.ROW)
            {
                UnitSize = new UnitSize(70, 12)
            };
            indexUpArea.LayoutParam.Align = Aligns.BOTTOM;
            indexUpArea.LayoutParam.ItemGap = 2;
            wm.AddView(indexArea, indexUpArea);

            indexDownArea = new Layout(LayoutTypes.ROW)
            {
                UnitSize = new UnitSize(70, 13)
            };
            indexDownArea.LayoutParam.Align = Aligns.TOP;
            indexDownArea.LayoutParam.ItemGap = 2;
            wm.AddView(indexArea, indexDownArea);

            // Runs after both rows are attached, because RenderIndexView adds items into
            // indexUpArea and indexDownArea.
            RenderIndexView();
        }

        /// <summary>
        /// Each list entry must be a Dictionary&lt;string, string&gt; with value, sign and name
        /// keys; a different element type makes the foreach cast throw, and a missing key throws
        /// KeyNotFoundException.
        /// </summary>
        private void RenderIndexView()
        {
            Logger.Log("");
            ArrayList indexList = WeatherViewPresenter.Instance.WeatherIndex;
            indexValueArea = new Layout[indexList.Count];

            int j = 0;
            foreach (Dictionary<string, string> item in indexList)
            {
                // Entries with an empty value are skipped without advancing j, so the shown items
                // stay packed. For example, with five entries where the second is empty, entries
                // 1, 3 and 4 fill the upper row, entry 5 goes to the lower row, and slot 4 stays
                // null.
                if (item["value"] == "")
                    continue;
                // The label shows value and sign joined, e.g. 60 and % give 60%, with the name as
                // the caption.
                indexValueArea[j] = WeatherCommon.indexLayout(item["value"] + item["sign"], item["name"]);
                // The first three shown items go to the upper row and every later one goes to the
                // lower row.
                if (j < 3)
                {
                    wm.AddView(indexUpArea, indexValueArea[j]);
                }
                else
                {
                    wm.AddView(indexDownArea, indexValueArea[j]);
                }
                j++;
            }
            // Both rows are laid out again after filling so the new items are placed.
            indexUpArea.UpdateLayout();
            indexDownArea.UpdateLayout();
        }

        private void CreateForecastDay()
        {
            forecastDayArea = new Layout(LayoutTypes.ABSOLUTE)
            {
                UnitSize = new UnitSize(70, 28)
            };
            forecastDayArea.LayoutParam.Align = Aligns.BOTTOM;
            forecastDayArea.LayoutParam.ItemGap = 2;
            forecastDayArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_NATURAL_SIZE_AND_KEEP_ASPECT_RATIO;
            wm.AddView(scrollArea, forecastDayArea);

            RenderForecastLinearView();
        }

        /// <summary>
        /// Allocates a new array on each call and adds one item per hourly entry to
        /// forecastDayArea; entries need time, image and temperature keys, and the temperature gets
        /// a degree sign appended.
        /// </summary>
        public void RenderForecastLinearView()
        {
            Logger.Log("");
            ArrayList future24Weather = WeatherViewPresenter.Instance.Future24HWeather;
            forecastLinearView = new WeatherTodayItemView[future24Weather.Count];

            int i = 0;
            foreach (Dictionary<string, string> item in future24Weather)
            {
                Logger.Log(item["time"]);
                forecastLinearView[i] = new WeatherTodayItemView();
                forecastLinearView[i].SetCustomResource(item["time"], item["image"], item["temperature"] + "°");
                wm.AddView(forecastDayArea, forecastLinearView[i]);
                ++i;
            }
        }

        /// <summary>
        /// Reapplies the WeatherToday sizing through UpdateViewAfterAngleChange before the base
        /// layout pass.
        /// </summary>
        public override void UpdateLayout()
        {
            UpdateViewAfterAngleChange(CommonDefine.WeatherType.WeatherToday, true);
            base.UpdateLayout();
        }

        public override void ShowView()
        {
            // The response text is taken from the presenter before the base view is shown; after
            // that a view-entry event is sent with the session id from DataManager.
            SetResponse(WeatherViewPresenter.Instance.response, true);
            base.ShowView();
            KPILogger.Instance.SendViewEntryAsync("weather_today_half_view", DataManager.Instance.strKPISessionId, null, "", null);
        }

        public override string GetViewType()
        {
            return "weather_today";
        }

        public override void HandleBtnFromResView(string keyPressedName)
        {
            Logger.Log("");
            // Acts only on the Up key in Full orientation: focus moves to the scroll view, its
            // ScrollBar element is shown if one is found, and the scroll view is laid out again.
            if (keyPressedName == "Up" && CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Full)
            {
                FocusManager.Instance.SetCurrentFocusView(scrollView);
                ((View)scrollView.GetElement("ScrollBar"))?.Show();
                scrollView.UpdateLayout();
            }
        }

        /// <summary>
        /// The null check covers the constructor's early-return path, where CreateBgView and the
        /// subscription are not reached in this class.
        /// </summary>
        public override void Dispose()
        {
            if (bgView != null)
            {
                bgView.KeyEvent -= KeyEventHandlerForFull;
            }
            base.Dispose();
        }
    }//end of WeatherTodayView
}//end of namespace
