/*
 * Holds one shared set of layout sizes, in layout units, for the weather panels and switches them
 * by weather type and by screen orientation. WeatherBaseView reads these fields when it builds its
 * panel and calls UpdataWeatherBaseUnitSize before it reads them again in
 * UpdateViewAfterAngleChange. Nothing stores the orientation: each call reads UI.ORIENTATION at
 * that moment, so the values reflect the orientation at the last call.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.Service.CNCapsule.CommonDefine;
namespace Tizen.TV.Service.CNCapsule
{
    class WeatherBaseUnitSize
    {
        /// <summary>
        /// Created on the first GetInstance call. After that every caller reads and changes the
        /// same fields, so sizes set for one weather type are what the next reader sees.
        /// </summary>
        private static WeatherBaseUnitSize m_Instance = null;

        public static WeatherBaseUnitSize GetInstance()
        {
            if(m_Instance == null)
            {
                m_Instance = new WeatherBaseUnitSize();
            }
            return m_Instance;
        }

        /// <summary>
        /// The starting values equal the landscape values of the WeatherWeek case. Only the bottom
        /// padding ever changes: it is 49 in portrait and 19 in landscape. The left padding keeps
        /// its value of 4.
        /// </summary>
        public int BGVIEW_BOTTOM_PADDING = 19;
        public int BGVIEW_LEFT_PADDING = 4;

        /// <summary>
        /// The update method never reassigns the company-name, location and date sizes, so they
        /// stay the same for every type and orientation.
        /// </summary>
        public UnitSize CP_TEXT_UNITSIZE = new UnitSize(56, 6);

        public UnitSize LOCATION_AREA_UNITSIZE = new UnitSize(70, 13);
        public UnitSize LOCATION_TEXT_UNITSIZE = new UnitSize(56, 7);
        public UnitSize DATE_TEXT_UNITSIZE = new UnitSize(56, 5);


        /// <summary>
        /// In every case in this file, the content view's second value is 9 more than the content
        /// background's (105 vs 96, 156 vs 147). That 9 equals the UnitSizeHeight of topArea in
        /// WeatherBaseView.CreateTopArea.
        /// </summary>
        public UnitSize CONTENT_VIEW_UNITSIZE = new UnitSize(70, 105);
        public UnitSize CONTENT_BG_UNITSIZE = new UnitSize(70, 96);

        /// <summary>
        /// The scroll background's second value is always 2 more than the scroll area's. That
        /// matches the bottom padding of 2 that AddScrollView gives scrollBg. SCROLL_HEIGHT repeats
        /// the scroll area's second value.
        /// </summary>
        public UnitSize SCROLL_BG_UNITSIZE = new UnitSize(70, 81);
        public UnitSize SCROLL_AREA_UNITSIZE = new UnitSize(70, 79);
        public int SCROLL_HEIGHT = 79;

        /// <summary>
        /// Overwrites the shared fields for the given type. The caller must read the fields
        /// afterwards to apply the new values to views.
        /// </summary>
        public void UpdataWeatherBaseUnitSize(WeatherType weatherType)
        {
            switch(weatherType)
            {
                 case WeatherType.WeatherWeek:
                    // In portrait each list type has a taller panel and a bottom padding of 49,
                    // for example WeatherWeek grows from 105 to 119.
                    if(UI.ORIENTATION == Orientation.Portrait)
                    {
                        BGVIEW_BOTTOM_PADDING = 49;
                        CONTENT_VIEW_UNITSIZE = new UnitSize(70, 119);
                        CONTENT_BG_UNITSIZE = new UnitSize(70, 110);
                        SCROLL_BG_UNITSIZE = new UnitSize(70, 97);
                        SCROLL_AREA_UNITSIZE = new UnitSize(70, 95);
                        SCROLL_HEIGHT = 95;
                    }
                    else
                    {
                        BGVIEW_BOTTOM_PADDING = 19;
                        CONTENT_VIEW_UNITSIZE = new UnitSize(70, 105);
                        CONTENT_BG_UNITSIZE = new UnitSize(70, 96);
                        SCROLL_BG_UNITSIZE = new UnitSize(70, 81);
                        SCROLL_AREA_UNITSIZE = new UnitSize(70, 79);
                        SCROLL_HEIGHT = 79;
                    }
                    break;


                // In landscape, Today uses a scroll height of 81, two more than Week's 79, while
                // the content view stays at 105.
                case WeatherType.WeatherToday:
                   if(UI.ORIENTATION == Orientation.Portrait)
                    {
                        BGVIEW_BOTTOM_PADDING = 49;
                        CONTENT_VIEW_UNITSIZE = new UnitSize(70, 156);
                        CONTENT_BG_UNITSIZE = new UnitSize(70, 147);
                        SCROLL_BG_UNITSIZE = new UnitSize(70, 134);
                        SCROLL_AREA_UNITSIZE = new UnitSize(70, 132);
                        SCROLL_HEIGHT = 132;
                    }
                    else
                    {
                        BGVIEW_BOTTOM_PADDING = 19;
                        CONTENT_VIEW_UNITSIZE = new UnitSize(70, 105);
                        CONTENT_BG_UNITSIZE = new UnitSize(70, 96);
                        SCROLL_BG_UNITSIZE = new UnitSize(70, 83);
                        SCROLL_AREA_UNITSIZE = new UnitSize(70, 81);
                        SCROLL_HEIGHT = 81;
                    }
                    break;

                case WeatherType.WeatherIndex:
                    if(UI.ORIENTATION == Orientation.Portrait)
                    {
                        BGVIEW_BOTTOM_PADDING = 49;
                        CONTENT_VIEW_UNITSIZE = new UnitSize(70, 118);
                        CONTENT_BG_UNITSIZE = new UnitSize(70, 109);
                        SCROLL_BG_UNITSIZE = new UnitSize(70, 96);
                        SCROLL_AREA_UNITSIZE = new UnitSize(70, 94);
                        SCROLL_HEIGHT = 94;
                    }
                    else
                    {
                        BGVIEW_BOTTOM_PADDING = 19;
                        CONTENT_VIEW_UNITSIZE = new UnitSize(70, 105);
                        CONTENT_BG_UNITSIZE = new UnitSize(70, 96);
                        SCROLL_BG_UNITSIZE = new UnitSize(70, 83);
                        SCROLL_AREA_UNITSIZE = new UnitSize(70, 81);
                        SCROLL_HEIGHT = 81;
                    }
                    break;

                // Future and Moment share one branch. It sets only the content sizes and the
                // padding. The scroll fields keep whatever an earlier call or the defaults left in
                // them.
                case WeatherType.WeatherFuture:
                case WeatherType.WeatherMoment:
                    CONTENT_VIEW_UNITSIZE = new UnitSize(70, 49);
                    CONTENT_BG_UNITSIZE = new UnitSize(70, 40);
                    if(UI.ORIENTATION == Orientation.Portrait)
                    {
                        BGVIEW_BOTTOM_PADDING = 49;
                    }
                    else
                    {
                        BGVIEW_BOTTOM_PADDING = 19;
                    }
                    break;

                // Like the Future branch, this branch leaves every scroll field untouched.
                case WeatherType.WeatherIndexItem:
                    CONTENT_VIEW_UNITSIZE = new UnitSize(70, 45);
                    CONTENT_BG_UNITSIZE = new UnitSize(70, 36);
                    if(UI.ORIENTATION == Orientation.Portrait)
                    {
                        BGVIEW_BOTTOM_PADDING = 49;
                    }
                    else
                    {
                        BGVIEW_BOTTOM_PADDING = 19;
                    }
                    break;

                // A type with no case leaves every field as it was.
                default:
                    break;
            }


        }
    }
}
