/*
 * Builds a weather card that shows a single life-index entry taken from the presenter. The
 * constructor loads life-index data through checkException and stops with only a result type set
 * when the location is the default or the fetch failed. On success it sizes the layout for the
 * index-item type and attaches the background to the parent. It then fills in the top area, a
 * location row titled with the presenter's date and weekday, and a nested area holding one index
 * item view.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Logger;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
namespace Tizen.TV.Service.CNCapsule
{
    internal class WeatherIndexItemView: WeatherBaseView
    {
        Layout parentView;
        Layout LifeIndexItemArea;
        Layout LifeIndexItemBg;
        FluxLifeIndexItemView lifeIndexItemView;
        public WeatherIndexItemView(Layout parentView, bool exception = false) : base(parentView)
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
            WeatherBaseUnitSize.GetInstance().UpdataWeatherBaseUnitSize(CommonDefine.WeatherType.WeatherIndexItem);
            CreateBgView(WeatherBaseUnitSize.GetInstance().CONTENT_VIEW_UNITSIZE);
            wm.AddView(parentView, bgView);


            CreateTopArea();
            string subtitle = WeatherViewPresenter.Instance.strDate + "/" + WeatherViewPresenter.Instance.strWeekDay;
            CreateLocationArea(WeatherBaseUnitSize.GetInstance().CONTENT_BG_UNITSIZE, subtitle);
            CreateLifeIndexArea();

            bgView.UpdateLayout();
            parentView.UpdateLayout();
        }

        /// <summary>
        /// There is no date match here, unlike the future-day card; only the fetch result decides,
        /// with DEFAULT_LOCATION giving Invalid_Location and FAILED giving Error.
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

        /// <summary>
        /// Nests a padded outer area inside contentBG and an inner background that GetLifeIndexItem
        /// fills. The inner layout must exist before that call, because the item view is added to
        /// it.
        /// </summary>
        private void CreateLifeIndexArea()
        {
            // weatherArea(FeedbackArea)
            LifeIndexItemArea = new Layout(LayoutTypes.LinearLayout)
            {
                UnitSize = new UnitSize(70, 23), /* height & width */
            };
            LifeIndexItemArea.LayoutParam.Rearrange = RearrangeRules.Vertical;
            LifeIndexItemArea.LayoutParam.Padding.Left = 7;
            LifeIndexItemArea.LayoutParam.Padding.Top = 2;
            wm.AddView(contentBG, LifeIndexItemArea);

            // LifeIndexBg(RecentViewListBg)
            LifeIndexItemBg = new Layout(LayoutTypes.LinearLayout)
            {
                UnitSize = new UnitSize(63, 21), /* height & width */
            };
            LifeIndexItemBg.LayoutParam.Rearrange = RearrangeRules.Vertical;
            wm.AddView(LifeIndexItemArea, LifeIndexItemBg);

            GetLifeIndexItem();
        }
        public void GetLifeIndexItem()
        {
            // The dictionary is the presenter's own object, so the rename below changes the shared
            // record rather than a copy.
            Dictionary<string, string> item = WeatherViewPresenter.Instance.JLifeIndex;
            Logger.Log(item["name"]);
            // Replaces the name "空气污染扩散" with the display name "空气质量" before the item view
            // receives its text.
            if (item["name"] == "空气污染扩散")
            {
                item["name"] = "空气质量";
            }
            lifeIndexItemView = new FluxLifeIndexItemView();
            // Passes the record's icon, name, value and dot icon to the item view in that order.
            lifeIndexItemView.SetCustomResource(item["icon"], item["name"], item["value"], item["dot_icon"]);
            wm.AddView(LifeIndexItemBg, lifeIndexItemView);
        }
        public override void UpdateLayout()
        {
            Logger.Log();
            // Re-applies the index-item sizing after an orientation change, then runs the base
            // layout pass.
            UpdateViewAfterAngleChange(CommonDefine.WeatherType.WeatherIndexItem, false);
            base.UpdateLayout();
        }
        public override void ShowView()
        {
            // Shows the presenter's response text with the card and logs the half-view entry KPI
            // for the current session.
            SetResponse(WeatherViewPresenter.Instance.response, true);
            base.ShowView();
            KPILogger.Instance.SendViewEntryAsync("weather_index_half_view", DataManager.Instance.strKPISessionId);
        }
        public override String GetViewType()
        {
            return "weather_index";
        }
    }
}
