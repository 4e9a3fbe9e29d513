/*
 * Builds the seven-day weather screen along the same path as the today view, reading week data
 * from the WeatherViewPresenter singleton. checkException loads the data first, and the
 * constructor stops with only result set when the location is the default or the load failed.
 * Otherwise it builds a background, a top area, a header showing the first-to-last date range, and
 * a scroll area with one item per day. HideView also hides the response view. Dispose sets
 * ViewManager's exitOnVoiceKey, detaches the content and scroll views, and then disposes the
 * response view and the base.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Logger;

namespace Tizen.TV.Service.CNCapsule
{
    internal class WeatherWeekView : WeatherBaseView
    {
        Layout parentView;
        #region WeatherWeek
        FluxWeatherWeekItemView[] weatherWeekItemView;
        #endregion

        /// <summary>
        /// If the constructor returns early, no view fields are built; the base constructor has
        /// already run.
        /// </summary>
        public WeatherWeekView(Layout parentView, bool exception = false) : base(parentView)
        {
            Logger.Log("");
            if (checkException(exception))
            {
                Logger.Log("");
                return;
            }
            this.parentView = parentView;
            responseView = new ResponseView();
            responseView?.RegisterStopEndTts(StopSendEndTTSEvent);
            WeatherBaseUnitSize.GetInstance().UpdataWeatherBaseUnitSize(CommonDefine.WeatherType.WeatherWeek);
            // With the exception flag set, the presenter's response is replaced by a fixed message
            // about the seven-day range, which ShowView later displays.
            if (exception == true)
            {
                WeatherViewPresenter.Instance.response = "我现在只能为您查询到七天内的天气";
            }
            CreateBgView(WeatherBaseUnitSize.GetInstance().CONTENT_VIEW_UNITSIZE);
            wm.AddView(parentView, bgView);

            bgView.KeyEvent += KeyEventHandlerForFull;
            CreateTopArea();
            CreateLocationArea();
            CreateWeatherWeekScrollArea();
            bgView.UpdateLayout();
            parentView.UpdateLayout();
        }

        /// <summary>
        /// Unlike the today view, the exception flag is not passed on; the week data is loaded the
        /// same way in every case.
        /// </summary>
        private bool checkException(bool exception)
        {
            Logger.Log("");
            WeatherViewPresenter.ResultType dataResult = WeatherViewPresenter.Instance.GetWeatherWeekData();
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

        /// <summary>
        /// The header shows the first and last day's dates joined by a hyphen, e.g. A and G give
        /// A-G, and a one-day list gives A-A. An empty list, a non-dictionary entry (the as cast
        /// yields null) or a thrown exception such as a missing date key leaves the view without a
        /// location header, and the exception is only logged.
        /// </summary>
        private void CreateLocationArea()
        {
            Logger.Log("");
            if (WeatherViewPresenter.Instance.WeekWeather.Count > 0)
            {
                try
                {
                    int dayCount = WeatherViewPresenter.Instance.WeekWeather.Count;
                    Dictionary<string, string> d0 = WeatherViewPresenter.Instance.WeekWeather[0] as Dictionary<string, string>;
                    Dictionary<string, string> d1 = WeatherViewPresenter.Instance.WeekWeather[dayCount - 1] as Dictionary<string, string>;
                    if (d0 != null && d1 != null)
                    {
                        string strforecastDayOfWeek = d0["date"] + "-" + d1["date"];
                        CreateLocationArea(WeatherBaseUnitSize.GetInstance().CONTENT_BG_UNITSIZE, strforecastDayOfWeek);
                    }
                }
                catch (Exception e)
                {
                    Logger.Log(e.ToString());
                }
            }
        }

        private void CreateWeatherWeekScrollArea()
        {
            // The final argument is 2 here, while the today view passes 0.
            AddScrollView(
                WeatherBaseUnitSize.GetInstance().SCROLL_BG_UNITSIZE,
                WeatherBaseUnitSize.GetInstance().SCROLL_AREA_UNITSIZE,
                WeatherBaseUnitSize.GetInstance().SCROLL_HEIGHT,
                2
            );
            RenderWeatherWeekItem();
        }

        /// <summary>
        /// Adds one item per day directly into scrollArea; each entry needs day, weekday, imagel,
        /// temperature_min and temperature_max keys, and the minimum is passed before the maximum,
        /// each with a degree sign appended.
        /// </summary>
        public void RenderWeatherWeekItem()
        {
            Logger.Log("");
            ArrayList future7Weather = WeatherViewPresenter.Instance.WeekWeather;
            weatherWeekItemView = new FluxWeatherWeekItemView[future7Weather.Count];
            int j = 0;
            foreach (Dictionary<string, string> item in future7Weather)
            {
                weatherWeekItemView[j] = new FluxWeatherWeekItemView();
                weatherWeekItemView[j].SetCustomResource(item["day"], item["weekday"], item["imagel"], item["temperature_min"] + "°", item["temperature_max"] + "°");
                wm.AddView(scrollArea, weatherWeekItemView[j]);
                j++;
            }
        }

        /// <summary>
        /// Sets the response text from the presenter before showing the view, then sends the
        /// weather_week_view entry event.
        /// </summary>
        public override void ShowView()
        {
            Logger.Log("");
            SetResponse(WeatherViewPresenter.Instance.response, true);
            base.ShowView();
            KPILogger.Instance.SendViewEntryAsync("weather_week_view", DataManager.Instance.strKPISessionId, null, "", null);
        }

        public override void HandleBtnFromResView(string keyPressedName)
        {
            Logger.Log("");
            // Same Up-key handling as the today view: only in Full orientation, focus moves to the
            // scroll view and its scroll bar is shown.
            if (keyPressedName == "Up" && CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Full)
            {
                FocusManager.Instance.SetCurrentFocusView(scrollView);
                ((View)scrollView.GetElement("ScrollBar"))?.Show();
                scrollView.UpdateLayout();
            }
        }

        public override void UpdateLayout()
        {
            Logger.Log("");
            // Reapplies the WeatherWeek sizing before the base layout pass.
            UpdateViewAfterAngleChange(CommonDefine.WeatherType.WeatherWeek, true);
            base.UpdateLayout();
        }

        public override void HideView()
        {
            Logger.Log("");
            // The response view is hidden first, then the base view.
            responseView?.HideView();
            base.HideView();
        }

        public override void Dispose()
        {
            Logger.Log("");
            // Set before any teardown, so it is applied even when contentView was never created.
            ViewManager.Instance.exitOnVoiceKey = true;
            if (this.contentView != null)
            {
                // The key handler is detached only when contentView exists; children are removed
                // from their parents before contentView is disposed, and the fields are cleared.
                bgView.KeyEvent -= KeyEventHandlerForFull;
                bgView.Remove(contentView);
                if (scrollView != null)
                {
                    contentView.Remove(scrollView);
                    scrollView = null;
                }
                contentView.Dispose();
                contentView = null;
            }
            responseView?.Dispose();
            base.Dispose();
        }

        public override string GetViewType()
        {
            return "weather_week";
        }
    }//end of WeatherWeekView
}//end of namespace
