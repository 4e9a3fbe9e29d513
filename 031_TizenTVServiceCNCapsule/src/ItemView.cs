/*
 * Defines five item views for a TV capsule screen. There is a focusable list row wrapping a
 * single-line text tile, two pixel-positioned NUI controls that render weekly weather and
 * life-index data from model objects, and two FLUX layouts sized in grid units and filled through
 * SetCustomResource. The two Control-based views create their children lazily inside the Render
 * methods, so running RenderItemView again restyles the existing labels rather than adding new
 * ones. UnloadItem detaches and disposes those children and nulls the fields, so a later
 * RenderItemView builds them again. The FLUX layouts build their whole tree in the constructor and
 * receive their content afterwards through SetCustomResource.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.NUI.Component;
using Newtonsoft.Json;

namespace Tizen.TV.Service.CNCapsule
{

    /// <summary>
    /// List row: a fixed 60x10 unit Flex layout holding one TextTileSingleLine, with focus changes
    /// on the row passed on to that tile.
    /// </summary>
    public class ListItemView : Component
    {
        /// <summary>
        /// Created only on the first CreateListItemView call and reused on later calls.
        /// </summary>
        private Layout bgView;
        /// <summary>
        /// Passed as the first argument when the tile is built, so it must be set before
        /// CreateListItemView runs.
        /// </summary>
        private string listType;

        /// <summary>
        /// Public so callers can reach the tile directly; each CreateListItemView call points it at
        /// a newly built tile.
        /// </summary>
        public TextTileSingleLine TextView;

        public ListItemView(string type)
        {
            Logger.Log("");
            listType = type;
            // Runs after listType is assigned, because the tile is built from that value.
            CreateListItemView();
            Focusable = true;
            // Both handlers cast the sender back to ListItemView, so they act on whichever row
            // raised the event.
            FocusGained += new EventHandler(ListItemView_FocusGained);
            FocusLost += new EventHandler(ListItemView_FocusLost);
        }

        private void ListItemView_FocusGained(object sender, EventArgs e)
        {
            // If the sender is not a ListItemView, the cast gives null and the handler does
            // nothing.
            ListItemView lIV = sender as ListItemView;
            if (lIV != null)
            {
                lIV.TextView.SetFocus();
            }
        }

        private void ListItemView_FocusLost(object sender, EventArgs e)
        {
            Logger.E("e = ");
            ListItemView lIV = sender as ListItemView;
            if (lIV != null)
            {
                lIV.TextView.KillFocus();
            }
        }

        /// <summary>
        /// Each call builds a new TextTileSingleLine, adds it to bgView and repoints TextView at
        /// it. Only bgView is reused.
        /// </summary>
        public void CreateListItemView()
        {
            Logger.Log("CreateListItemView");

            if (bgView == null)
            {
                bgView = new Layout(LayoutTypes.Flex);
                Add(bgView);
            }
            bgView.UnitSize = new UnitSize(60, 10);
            // Fixed resize policies keep the container at exactly the 60x10 units set above. It
            // neither grows to fit its content nor stretches to fill its parent.
            bgView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            bgView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            bgView.Focusable = true;

            TextView = new TextTileSingleLine(listType, true)
            {
                UnitSize = new UnitSize(60, 10),
                Focusable = true,
            };

            bgView.Add(TextView);
            // The tile's layout is updated first and the container's second, after the tile has
            // been added.
            TextView.UpdateLayout();
            bgView.UpdateLayout();
        }

        /// <summary>
        /// Releases the tile and then its container before the base class disposes the row itself.
        /// </summary>
        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            Logger.Log("");
            CommonFunctions.DisposeView(TextView);
            CommonFunctions.DisposeView(bgView);
            base.Dispose(type);
        }
    }

    /// <summary>
    /// Fixed 212x200 pixel card that stacks weekday, date, weather icon and a max/min temperature
    /// line from a WeatherWeekModel.
    /// </summary>
    public class WeatherWeekItemView : Control
    {
        private View bgView;
        private TextLabel week;
        private TextLabel date;
        private ImageView pic;
        private TextLabel temperature;
        /// <summary>
        /// Holds null when the constructor data is not a WeatherWeekModel. The labels are then
        /// styled but keep no text, and the icon gets no URL.
        /// </summary>
        private WeatherWeekModel weatherWeekModel;

        public WeatherWeekItemView(object data = null)
        {
            Logger.Log("");
            // With null data nothing is created. A later public call to RenderItemView still
            // builds the card, but with empty labels.
            if (data == null)
            {
                Logger.E("ItemView data is null!");
                return;
            }
            LoadItem(data);
        }

        private void LoadItem(object data)
        {
            Logger.E("data = " + data);
            // The as cast gives null on a type mismatch instead of throwing, which the Render
            // methods then check.
            weatherWeekModel = data as WeatherWeekModel;
            RenderItemView();
        }

        public void RenderItemView()
        {
            Logger.Log("RenderItemView");
            // RenderBG must run first, because the other Render methods add their children to
            // bgView and would fail on a null bgView.
            RenderBG();
            RenderWeek();
            RenderDate();
            RenderWeatherPic();
            RenderTemperature();
        }

        private void RenderBG()
        {
            Logger.Log("");
            if (null == bgView)
            {
                bgView = new View();
                Add(bgView);
            }
            // Rows inside this box: weekday at y 0, date at y 42, icon at y 92 (50 high),
            // temperature at y 152. The last row ends at 152 + 40 = 192, within the 200 height.
            bgView.Size2D = new Size2D(212, 200);
        }

        private void RenderWeek()
        {
            Logger.Log("");
            if (null == week)
            {
                week = new TextLabel();
                bgView.Add(week);
            }
            // With the TopLeft parent origin, Position counts from bgView's top-left corner.
            week.ParentOrigin = ParentOrigin.TopLeft;
            if(weatherWeekModel != null)
            {
                week.Text = weatherWeekModel.weekday;
            }
            week.Position = new Position(0, 0, 0);
            week.Size2D = new Size2D(212, 40);
            week.PointSize = 29F;
            // Full opacity. The date row uses the same colour at 0.6 alpha, so it renders dimmer
            // than the weekday.
            week.TextColor = Utility.Hex2Color((uint)0xf2f2f2, 1);
            week.FontFamily = "QuavilorOneUI_600";
            week.HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Center;
            week.VerticalAlignment = Tizen.NUI.VerticalAlignment.Center;
            week.MultiLine = false;
        }

        private void RenderDate()
        {
            Logger.Log("");
            if (null == date)
            {
                date = new TextLabel();
                bgView.Add(date);
            }
            date.ParentOrigin = ParentOrigin.TopLeft;
            if(weatherWeekModel != null)
            {
                date.Text = weatherWeekModel.date;
            }
            // Placed 2 pixels below the 40-high weekday row.
            date.Position = new Position(0, 42, 0);
            date.Size2D = new Size2D(212, 40);
            date.PointSize = 25F;
            date.TextColor = Utility.Hex2Color((uint)0xf2f2f2, 0.6f);
            date.FontFamily = "QuavilorOneUI_600";
            date.HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Center;
            date.VerticalAlignment = Tizen.NUI.VerticalAlignment.Center;
            date.MultiLine = false;
        }

        private void RenderWeatherPic()
        {
            Logger.Log("");
            if (null == pic)
            {
                pic = new ImageView();
                bgView.Add(pic);
            }
            pic.Size2D = new Size2D(50, 50);
            // x 81 centres the 50-wide icon in the 212-wide card: (212 - 50) / 2 = 81.
            pic.Position = new Position(81, 92, 0);
            pic.ParentOrigin = ParentOrigin.TopLeft;
            if(weatherWeekModel != null)
            {
                pic.ResourceUrl = weatherWeekModel.image;
            }
        }

        private void RenderTemperature()
        {
            Logger.Log("");
            if (null == temperature)
            {
                temperature = new TextLabel();
                bgView.Add(temperature);
            }
            temperature.ParentOrigin = ParentOrigin.TopLeft;
            if(weatherWeekModel != null)
            {
                // Maximum first, then minimum. For example, 25 and 18 give "25°/ 18°".
                temperature.Text = weatherWeekModel.temperature_max + "°/ " + weatherWeekModel.temperature_min + "°";
            }
            temperature.Position = new Position(0, 152, 0);
            temperature.Size2D = new Size2D(212, 40);
            temperature.PointSize = 29F;
            temperature.TextColor = Utility.Hex2Color((uint)0xf2f2f2, 1);
            temperature.FontFamily = "QuavilorOneUI_600";
            temperature.HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Center;
            temperature.VerticalAlignment = Tizen.NUI.VerticalAlignment.Center;
            temperature.MultiLine = false;
        }

        /// <summary>
        /// Disposes the icon and the three labels before bgView. Each field is set to null, so a
        /// second call does nothing and RenderItemView rebuilds everything. weatherWeekModel is
        /// kept.
        /// </summary>
        public void UnloadItem()
        {
            Logger.E("");
            if (null != pic)
            {
                // The null-conditional skips Remove when the view no longer has a parent.
                pic.GetParent()?.Remove(pic);
                pic.Dispose();
                pic = null;
            }
            if (null != week)
            {
                week.GetParent()?.Remove(week);
                week.Dispose();
                week = null;
            }
            if (null != date)
            {
                date.GetParent()?.Remove(date);
                date.Dispose();
                date = null;
            }
            if (null != temperature)
            {
                temperature.GetParent()?.Remove(temperature);
                temperature.Dispose();
                temperature = null;
            }
            if (null != bgView)
            {
                bgView.GetParent()?.Remove(bgView);
                bgView.Dispose();
                bgView = null;
            }
        }

        public void UpdateItem(LinearBridge bridge, int itemIndex)
        {
        }
    }

    /// <summary>
    /// Fixed 229x230 pixel tile with a background image, a centred icon, a name and a value taken
    /// from a LifeIndexModel.
    /// </summary>
    public class LifeIndexItemView : Control
    {

        private View bgView;
        private View icon;
        private TextLabel value;
        private TextLabel name;
        /// <summary>
        /// Holds null when the constructor data is not a LifeIndexModel. The text and the icon
        /// image are then left unset.
        /// </summary>
        private LifeIndexModel model;
        /// <summary>
        /// With null data nothing is built until RenderItemView is called directly.
        /// </summary>
        public LifeIndexItemView(object data = null)
        {
            Logger.Log("");
            if (data == null)
            {
                Logger.E("ItemView data is null!");
                return;
            }
            LoadItem(data);
        }

        private void LoadItem(object data)
        {
            Logger.E("data = " + data);
            model = data as LifeIndexModel;
            RenderItemView();
        }

        public void RenderItemView()
        {
            Logger.Log("RenderItemView");
            // RenderBG must come first, because icon, name and value are all added to bgView.
            RenderBG();
            RenderIcon();
            RenderName();
            RenderValue();
        }

        private void RenderBG()
        {
            if (null == bgView)
            {
                bgView = new View();
                Add(bgView);
            }
            bgView.Size2D = new Size2D(229, 230);
            // The background image path comes from ResourceManager and does not depend on the
            // model.
            bgView.BackgroundImage = ResourceManager.WEATHER_LIFE_INDEX_BG;
        }

        private void RenderValue()
        {
            if (null == value)
            {
                value = new TextLabel();
                bgView.Add(value);
            }

            if(model != null)
            {
                value.Text = model.value;
            }
            value.Position2D = new Position2D(0, 162);
            value.Size2D = new Size2D(229, 60);
            value.PointSize = 38F;
            value.TextColor = Utility.Hex2Color((uint)0xffffff, 1);
            value.FontFamily = "QuavilorOneUI_600";
            value.HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Center;
            value.VerticalAlignment = Tizen.NUI.VerticalAlignment.Center;
            value.MultiLine = false;
        }

        private void RenderIcon()
        {
            if (null == icon)
            {
                // A plain View rather than an ImageView. The picture is shown through its
                // BackgroundImage.
                icon = new View();
                bgView.Add(icon);
            }
            if(model != null)
            {
                icon.BackgroundImage = model.icon;
            }
            // The 100-wide icon leaves 129 pixels of width, so x 65 places it about centred. Rows
            // follow: icon at y 15, name at y 108, value at y 162.
            icon.Position2D =  new Position2D(65, 15);
            icon.Size2D = new Size2D(100, 89);
        }

        private void RenderName()
        {
            if (null == name)
            {
                name = new TextLabel();
                bgView.Add(name);
            }
            if(model != null)
            {
                name.Text = model.name;
            }
            name.Position2D =  new Position2D(0, 108);
            name.Size2D = new Size2D(229, 60);
            name.PointSize = 26F;
            // The name uses 0.6 alpha against the value's full opacity, so the value stands out.
            name.TextColor = Utility.Hex2Color((uint)0xffffff, 0.6f);
            name.FontFamily = "QuavilorOneUI_600";
            name.HorizontalAlignment = Tizen.NUI.HorizontalAlignment.Center;
            name.VerticalAlignment = Tizen.NUI.VerticalAlignment.Center;
            name.MultiLine = false;
        }

        /// <summary>
        /// Disposes value, icon and name, then bgView, nulling each field. A repeated call does
        /// nothing, and RenderItemView recreates the tree. The model is kept.
        /// </summary>
        public void UnloadItem()
        {
            Logger.E("");
            
            if (null != value)
            {
                value.GetParent()?.Remove(value);
                value.Dispose();
                value = null;
            }
            if (null != icon)
            {
                icon.GetParent()?.Remove(icon);
                icon.Dispose();
                icon = null;
            }
            if (null != name)
            {
                name.GetParent()?.Remove(name);
                name.Dispose();
                name = null;
            }
            if (null != bgView)
            {
                bgView.GetParent()?.Remove(bgView);
                bgView.Dispose();
                bgView = null;
            }
        }

        public void UpdateItem(LinearBridge bridge, int itemIndex)
        {
        }
    }

    /// <summary>
    /// 27x13 unit FLUX card. A 25x2 row holds a small dot icon, and a 25x9 area holds a name/value
    /// text column beside a 9x9 icon.
    /// </summary>
    public class FluxLifeIndexItemView : Layout
    {
        /// <summary>
        /// The padding of 1 on every side leaves 25x11 units. That matches layout1 and layout2
        /// exactly: widths of 25, and heights 2 + 9 = 11.
        /// </summary>
        private static readonly UnitSize BASE_UNITSIZE = new UnitSize(27, 13);

        private static readonly UnitSize LAYOUT_1_UNITSIZE = new UnitSize(25, 2);
        //-icon1_1
        private static readonly UnitSize ICON_1_1_UNITSIZE = new UnitSize(2, 2);

        private static readonly UnitSize LAYOUT_2_UNITSIZE = new UnitSize(25, 9);
        /// <summary>
        /// Its two text boxes of 4 and 5 units high fill its 9 units.
        /// </summary>
        private static readonly UnitSize LAYOUT_2_1_UNITSIZE = new UnitSize(14, 9);
        //--textBox2_1_1
        private static readonly UnitSize TEXTBOX_2_1_1_UNITSIZE = new UnitSize(14, 4);
        //--textBox2_1_2
        private static readonly UnitSize TEXTBOX_2_1_2_UNITSIZE = new UnitSize(14, 5);
        //-icon2_2
        private static readonly UnitSize ICON_2_2_UNITSIZE = new UnitSize(9, 9);

        private Layout layout1;
        //--icon1_1
        private ImageBox icon1_1;

        private Layout layout2;
        private Layout layout2_1;
        //----textBox2_1_1
        private TextBox textBox2_1_1;
        //----textBox2_1_2
        private TextBox textBox2_1_2;
        //--icon2_2
        private ImageBox icon2_2;

        public FluxLifeIndexItemView() : base(LayoutTypes.Linear)
        {
            UnitSize = BASE_UNITSIZE;
            LayoutParam.Padding.Top = 1;
            LayoutParam.Padding.Bottom = 1;
            LayoutParam.Padding.Left = 1;
            LayoutParam.Padding.Right = 1;
            LayoutParam.ItemGap = 0;

            // Theme chip name for the card background; the colour is resolved by the theme.
            ThemeBackgroundColorChip = "CC_Basic110";

            layout1 = new Layout(LayoutTypes.Linear);
            layout1.UnitSize = LAYOUT_1_UNITSIZE;
            (layout1).LayoutParam.ItemGap = 0;
            (layout1).LayoutParam.Align = Aligns.MiddleCenter;
            this.Add(layout1);

            icon1_1 = new ImageBox()
            {
                UnitSize = ICON_1_1_UNITSIZE,
            };
            (layout1).Add(icon1_1);

            // Absolute layout, unlike the Linear ones around it. Its two children, the text column
            // and icon2_2, are not stacked by this layout.
            layout2 = new Layout(LayoutTypes.Absolute);
            layout2.UnitSize = LAYOUT_2_UNITSIZE;
            (layout2).LayoutParam.ItemGap = 0;
            (layout2).LayoutParam.Align = Aligns.MiddleCenter;
            this.Add(layout2);

            layout2_1 = new Layout(LayoutTypes.Linear);
            layout2_1.UnitSize = LAYOUT_2_1_UNITSIZE;
            (layout2_1).LayoutParam.ItemGap = 0;
            (layout2_1).LayoutParam.Padding.Left = 2;
            (layout2).Add(layout2_1);

            // OverflowOption 2 is passed straight to the FLUX TextBox, together with the theme
            // style name and text chip.
            textBox2_1_1 = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = TEXTBOX_2_1_1_UNITSIZE,
                OverflowOption = 2,
                PointSize = Constant.T20,
                TextWeight = "QuavilorOneUI_400",
                ThemeTextColorChip = "CC_Basic180",
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
            };
            (layout2_1).Add(textBox2_1_1);

            // Same style as the name box, but with a larger point size and a different text colour
            // chip.
            textBox2_1_2 = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = TEXTBOX_2_1_2_UNITSIZE,
                OverflowOption = 2,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                ThemeTextColorChip = "CC_Basic1100",
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
            };
            (layout2_1).Add(textBox2_1_2);

            icon2_2 = new ImageBox()
            {
                UnitSize = ICON_2_2_UNITSIZE,
            };
            (layout2).Add(icon2_2);

            // Runs once, after the whole tree has been added.
            this.UpdateLayout();
        }

        //SetIcon
        public void SetCustomResource(string lifeIconUrl, string lifeStyleName, string lifeStyleValue, string dotIconUrl)
        {
            this.icon2_2.ResourceUrl = lifeIconUrl;
            this.textBox2_1_1.Text = lifeStyleName;
            this.textBox2_1_2.Text = lifeStyleValue;
            this.icon1_1.ResourceUrl = dotIconUrl;
        }

        /// <summary>
        /// Releases leaf views before the layouts that contain them, and both before the base
        /// class.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            CommonFunctions.DisposeView(icon2_2);
            CommonFunctions.DisposeView(textBox2_1_1);
            CommonFunctions.DisposeView(textBox2_1_2);
            CommonFunctions.DisposeView(layout2_1);
            CommonFunctions.DisposeView(layout2);
            CommonFunctions.DisposeView(icon1_1);
            CommonFunctions.DisposeView(layout1);
            base.Dispose(type);
        }
    }

    /// <summary>
    /// 54x11 unit FLUX row with five cells: day, weekday, weather icon, low temperature and high
    /// temperature.
    /// </summary>
    public class FluxWeatherWeekItemView : Layout
    {
        /// <summary>
        /// Cell widths 5 + 10 + 11 + 12 + 8 = 46, plus four gaps of 2 units = 8, give the row width
        /// of 54.
        /// </summary>
        private static readonly UnitSize BASE_UNITSIZE = new UnitSize(54, 11);
        //-textBox1
        private static readonly UnitSize TEXTBOX_1_UNITSIZE = new UnitSize(5, 11);
        //-textBox2
        private static readonly UnitSize TEXTBOX_2_UNITSIZE = new UnitSize(10, 11);
        //-imagebox1
        private static readonly UnitSize IMAGEBOX_1_UNITSIZE = new UnitSize(11, 11);
        //-textBox3
        private static readonly UnitSize TEXTBOX_3_UNITSIZE = new UnitSize(12, 11);
        //-textBox4
        private static readonly UnitSize TEXTBOX_4_UNITSIZE = new UnitSize(8, 11);


        private TextBox textBox1;
        private TextBox textBox2;
        private ImageBox imageBox1;
        private TextBox textBox3;
        private TextBox textBox4;
        public FluxWeatherWeekItemView() : base(LayoutTypes.Linear)
        {
            UnitSize = BASE_UNITSIZE;
            // The gap of 2 units is placed between adjacent cells, which is why the cell widths
            // sum to 8 units less than the row.
            LayoutParam.ItemGap = 2;

            textBox1 = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = TEXTBOX_1_UNITSIZE,
                OverflowOption = 2,
                PointSize = Constant.T32,
                TextWeight = "QuavilorOneUI_400",
                ThemeTextColorChip = "CC_Basic1100",
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
            };
            (this).Add(textBox1);



            // Same style as textBox1, but with the CC_Basic180 colour chip.
            textBox2 = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = TEXTBOX_2_UNITSIZE,
                OverflowOption = 2,
                PointSize = Constant.T32,
                TextWeight = "QuavilorOneUI_400",
                ThemeTextColorChip = "CC_Basic180",
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
            };
            (this).Add(textBox2);
            imageBox1 = new ImageBox()
            {
                UnitSize = IMAGEBOX_1_UNITSIZE,
            };
            (this).Add(imageBox1);

            // End alignment pushes the low temperature to the right edge of its cell, next to the
            // high temperature box, whose text is aligned Begin.
            textBox3 = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = TEXTBOX_3_UNITSIZE,
                OverflowOption = 2,
                PointSize = Constant.T32,
                TextWeight = "QuavilorOneUI_400",
                ThemeTextColorChip = "CC_Basic1100",
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.End,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
            };
            this.Add(textBox3);
            textBox4 = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = TEXTBOX_4_UNITSIZE,
                OverflowOption = 2,
                PointSize = Constant.T32,
                TextWeight = "QuavilorOneUI_400",
                ThemeTextColorChip = "CC_Basic1100",
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                VerticalAlign = Tizen.NUI.VerticalAlignment.Center,
            };
            (this).Add(textBox4);
            // Runs once, after all five cells are added.
            this.UpdateLayout();
        }

        //DataSet 
        public void SetCustomResource(string day, string weekday, string weatherIconUrl, string low_temperature, string high_temperature)
        {
            textBox1.Text = day;
            textBox2.Text = weekday;
            imageBox1.ResourceUrl = weatherIconUrl;
            textBox3.Text = low_temperature;
            textBox4.Text = high_temperature;
        }

        /// <summary>
        /// Disposes the cells in reverse of the order they were added, then the row itself.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            CommonFunctions.DisposeView(textBox4);
            CommonFunctions.DisposeView(textBox3);
            CommonFunctions.DisposeView(imageBox1);
            CommonFunctions.DisposeView(textBox2);
            CommonFunctions.DisposeView(textBox1);
            base.Dispose(type);
        }
    }
}
