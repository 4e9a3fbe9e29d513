/*
 * Builds a scrolling weather card that lists every life index from the presenter, two to a row.
 * The constructor loads life-index data and stops with only a result type set when the location is
 * the default or the fetch failed. On success it sizes the layout for the index type and adds the
 * background, top area and location row. It then creates a scroll area and fills it with row
 * layouts of item views. The background's key handler is hooked up here and removed in Dispose,
 * and an Up key from the response view can move focus into the list.
 */
using Tizen.TV.Logger;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using System;
using System.Collections;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;

namespace Tizen.TV.Service.CNCapsule
{
    internal class WeatherIndexView : WeatherBaseView
    {
        Layout parentView;
        Layout[] lifeIndexRowItemView;
        FluxLifeIndexItemView[] lifeIndexItemView;
        public WeatherIndexView(Layout parentView, bool exception = false) : base(parentView)
        {
            Logger.Log();
            if (checkException())
            {
                return;
            }
            this.parentView = parentView;

            //Create response view
            responseView = new ResponseView();
            responseView?.RegisterStopEndTts(StopSendEndTTSEvent);

            //Init weather content view unitsize
            WeatherBaseUnitSize.GetInstance().UpdataWeatherBaseUnitSize(CommonDefine.WeatherType.WeatherIndex);
            CreateBgView(WeatherBaseUnitSize.GetInstance().CONTENT_VIEW_UNITSIZE);
            wm.AddView(parentView, bgView);
            // Subscribed here and removed again in Dispose.
            bgView.KeyEvent += KeyEventHandlerForFull;

            CreateTopArea();
            string subtitle = WeatherViewPresenter.Instance.strDate + "/" + WeatherViewPresenter.Instance.strWeekDay;
            CreateLocationArea(WeatherBaseUnitSize.GetInstance().CONTENT_BG_UNITSIZE, subtitle);
            CreateLifeIndexArea();

            bgView.UpdateLayout();
            parentView.UpdateLayout();
        }

        /// <summary>
        /// Only the fetch result decides; DEFAULT_LOCATION gives Invalid_Location and FAILED gives
        /// Error.
        /// </summary>
        bool checkException()
        {
            Logger.Log();
            WeatherViewPresenter.ResultType rs = WeatherViewPresenter.Instance.GetLifeIndexData();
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

        private void CreateLifeIndexArea()
        {
            // Creates scrollArea and scrollView with the index-type unit sizes.
            // RenderLifeIndexItem adds rows into scrollArea, so this call must come first.
            AddScrollView(WeatherBaseUnitSize.GetInstance().SCROLL_BG_UNITSIZE, WeatherBaseUnitSize.GetInstance().SCROLL_AREA_UNITSIZE, WeatherBaseUnitSize.GetInstance().SCROLL_HEIGHT, 2);

            RenderLifeIndexItem();
        }

        public void RenderLifeIndexItem()
        {
            Logger.Log();
            // A null list leaves the scroll area empty and both arrays unset.
            ArrayList item = WeatherViewPresenter.Instance.LifeIndex;
            if (item != null)
            {
                lifeIndexItemView = new FluxLifeIndexItemView[item.Count];
                // Two items per row, rounded up, so 5 items give (5 + 1) / 2 = 3 rows.
                lifeIndexRowItemView = new Layout[(item.Count + 1) / 2];
                int i = 0; int rowIndex = -1;
                foreach (var v in item)
                {
                    // A new row starts at each even index. With 5 items, i = 0, 2 and 4 open rows
                    // 0, 1 and 2, and the last row holds one item.
                    if (i % 2 == 0)
                    {
                        rowIndex++;
                        Logger.Log("create lifeIndexRowItemView");
                        lifeIndexRowItemView[rowIndex] = WeatherCommon.GetLifeStyleRowAreaLayout();
                        wm.AddView(scrollArea, lifeIndexRowItemView[rowIndex]);
                    }
                    var lifeIndex = (Dictionary<string, string>)v;
                    lifeIndexItemView[i] = new FluxLifeIndexItemView();
                    // A missing key in one record is logged, and that item view is still added
                    // without its custom resource, so the rest of the list still renders. The
                    // rename writes into the presenter's shared record.
                    try
                    {
                        if (lifeIndex["name"] == "空气污染扩散")
                        {
                            lifeIndex["name"] = "空气质量";
                        }
                        lifeIndexItemView[i].SetCustomResource(lifeIndex["icon"], lifeIndex["name"], lifeIndex["value"], lifeIndex["dot_icon"]);
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(ex.ToString());
                    }

                    wm.AddView(lifeIndexRowItemView[rowIndex], lifeIndexItemView[i]);
                    i++;
                }
            }
            Logger.Log();
        }
        public override void UpdateLayout()
        {
            Logger.Log();
            UpdateViewAfterAngleChange(CommonDefine.WeatherType.WeatherIndex, true);
            base.UpdateLayout();
        }
        public override void ShowView()
        {
            SetResponse(WeatherViewPresenter.Instance.response, true);
            base.ShowView();
            KPILogger.Instance.SendViewEntryAsync("weather_index_half_view", DataManager.Instance.strKPISessionId);
        }
        public override String GetViewType()
        {
            return "weather_index";
        }
        public override void HandleBtnFromResView(string keyPressedName)
        {
            Logger.Log();
            // Acts only on the Up key when ORIENTATION is 0: it focuses the scroll view and shows
            // its scroll bar. Other keys and orientations are ignored.
            if(keyPressedName == "Up" && (int)CommonDefine.UI.ORIENTATION == 0)
            {
                FocusManager.Instance.SetCurrentFocusView(scrollView);
                scrollView.GetElement("ScrollBar")?.Show();
                scrollView.UpdateLayout();
            }
        }
        public override void Dispose()
        {
            // Unhooks the handler added in the constructor before the base releases the views.
            bgView.KeyEvent -= KeyEventHandlerForFull;
            base.Dispose();
        }
    }
}
