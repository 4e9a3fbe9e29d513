/*
 * Shows a small rounded info toast beside a search result thumbnail. Init builds a root layout on
 * the window's default layer holding a vertical background layout, and CreateInfoToast adds the
 * inner info layout once, on first use. ShowInfo has ThumbInfoView fill that info layout, picks a
 * narrow or normal width from the second line's width, then computes a position and applies it as
 * the background layout's top and left padding before showing it. Removing any child from the info
 * layout hides the toast, as HideInfo does directly.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.CommonSearch
{
    public class ThumbInfoToastView
    {
        /// <summary>
        /// Static fields initialize in declaration order, so this runs Init before the width and
        /// height fields below are set; Init reads none of them.
        /// </summary>
        public static readonly ThumbInfoToastView Instance = new ThumbInfoToastView();
        public static readonly int NORMAL_WIDTH = CommonDefine.INFO_TOAST_W_MAX;
        public static readonly int SMALL_WIDTH = CommonDefine.INFO_TOAST_W_MIN;
        /// <summary>
        /// Used both as the info layout's fixed height and in GetProperPosition's check for room
        /// below the item.
        /// </summary>
        public static readonly int HEIGHT = 19;
        public static readonly int INFO_LAYOUT_L_R_PADDING = CommonDefine.INFO_TOAST_L_R_PADDING;

        private RootLayout parent;
        private Layout bgLayout;
        /// <summary>
        /// Stays null until the first CreateInfoToast call.
        /// </summary>
        private Layout infolayout;

        public ThumbInfoToastView() 
        {
           Init();
        }
    
        public void Init()
        {                
            parent = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.WIDTH) 
            {
                Name = "InfoToastBgLayout"
            };

            bgLayout = new Layout(LayoutTypes.LinearVertical) 
            {
                Name = "bgLayout",
                LayoutParam = { ExpandWidthToUIArea = true,
                                Align = Aligns.Left,
                                HeightResizePolicy = ResizePolicyTypes.SIZE,
                                WidthResizePolicy = ResizePolicyTypes.SIZE
                              }
            };

            parent.Add(bgLayout);
            FunctionProvider.Instance.UpdateLayout(parent);

        }

        public void CreateInfoToast() 
        {        
            // Repeated ShowInfo calls reuse one layout, so the ChildRemoved handler is attached
            // only once.
            if (infolayout == null) 
            {
                infolayout = new Layout(LayoutTypes.LinearVertical) 
                {
                    Name = "infolayout",
                    UnitCornerRadius = new Vector4(2, 2, 2, 2),
                    UnitSizeHeight = HEIGHT,
                    UnitSizeWidth = NORMAL_WIDTH,
                    LayoutParam = 
                    {
                        Align = Aligns.Left,
                        HeightResizePolicy = ResizePolicyTypes.FIXED,
                        WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT,
                        Padding = {                                    
                            Left = INFO_LAYOUT_L_R_PADDING,
                            Right = INFO_LAYOUT_L_R_PADDING,
                        }
                    },
                    ThemeBackgroundColorChip = "CC_Home_BG_Hovering_Home",
                };
                // Unlike bgLayout, the info layout keeps the width it is given instead of
                // stretching to the UI area.
                infolayout.LayoutParam.ExpandWidthToUIArea = false;

                infolayout.ChildRemoved += Infolayout_ChildRemoved;

                bgLayout.Add(infolayout);
                FunctionProvider.Instance.UpdateLayout(bgLayout);
            }
        }

        /// <summary>
        /// Any child removed from the info layout hides the whole background layout, and with it
        /// the toast.
        /// </summary>
        private void Infolayout_ChildRemoved(object sender, View.ChildRemovedEventArgs e)
        {
            SearchLogger.Log("");
            if (bgLayout != null) 
            {
                bgLayout.Hide();
            }
        }

        public void ShowInfo(Vector2 itemPosition, BaseModel itemData, int itemWidth) 
        {             
            CreateInfoToast();
                       
            SearchLogger.Log("title :　" + itemData.title);
            ThumbInfoView.Instance.ShowInfoView(ThumbInfoView.InfoViewType.TOAST, infolayout, itemData);

            // The narrow width is used only if the second line fits inside it after both side
            // paddings. For example, with a narrow width of 40 and padding of 2, a line of 36 or
            // less gets the narrow width.
            if (ThumbInfoView.Instance.GetSecondLineWidth() <= (SMALL_WIDTH - INFO_LAYOUT_L_R_PADDING * 2))
            {
                infolayout.UnitSizeWidth = SMALL_WIDTH;
            }
            else
            {
                infolayout.UnitSizeWidth = NORMAL_WIDTH;
            }
            // The width must be set before GetProperPosition, whose partly-off-screen branch reads
            // infolayout.UnitSizeWidth.
            FunctionProvider.Instance.UpdateLayout(infolayout);

            var position = this.GetProperPosition(itemPosition, itemWidth);
            SearchLogger.Log("position.x " + position.X + ", position.y " + position.Y);

            // This window position is only logged and does not affect placement.
            UnitPosition windowPosition = TVWindow.GetWindowUnitPosition(Window.Instance);
            SearchLogger.Log("windowPosition.Y :　" + windowPosition.Y);
            
            // The toast is placed by padding bgLayout inside the root layout, so both layouts are
            // updated afterwards.
            bgLayout.LayoutParam.Padding.Top = position.Y;           
            bgLayout.LayoutParam.Padding.Left = position.X;
            bgLayout.Show();
            FunctionProvider.Instance.UpdateLayout(parent);
            FunctionProvider.Instance.UpdateLayout(bgLayout);
        }

        public void HideInfo() 
        {
            SearchLogger.Log("");
            bgLayout.Hide();
        }

        /// <summary>
        /// Converts the item's pixel position to units and places the toast 2 units below the item.
        /// It then adjusts for the bottom edge, reversed OSD, the IME area and the right edge, and
        /// clamps the result to a minimum of 4.
        /// </summary>
        private UnitPosition GetProperPosition(Vector2 itemPosition, int itemWidth) 
        {
            var isFull = true;   
            UnitPosition p;
            int tileY = DisplayMetrics.Instance.PixelToUnit((int)itemPosition.Y);
            int itemStartPosition = DisplayMetrics.Instance.PixelToUnit((int)itemPosition.X);            
            int tileX = itemStartPosition;

            SearchLogger.Log("itemStartPosition => " + itemStartPosition);
            SearchLogger.Log("tileX :　" + tileX);
            SearchLogger.Log("tileY :　" + tileY);
            
            p = new UnitPosition(tileX, (tileY + CommonDefine.RESULT_ITEM_UNIT_H + 2));
            SearchLogger.Log("position.X :　" + p.X);
            SearchLogger.Log("position.Y :　" + p.Y);
            SearchLogger.Log("CommonDefine.SCREEN_H:　" + CommonDefine.SCREEN_H);
            SearchLogger.Log("CommonDefine.SCREEN_W:　" + CommonDefine.SCREEN_W);
            SearchLogger.Log("this.UnitSizeWidth :　" + NORMAL_WIDTH);
            SearchLogger.Log("itemWidth:　" + itemWidth);

            // If there is no room below, the toast goes above the item so that its bottom sits 2
            // units above the item's top.
            if (p.Y + HEIGHT > CommonDefine.SCREEN_H) 
            {
                p.Y = tileY - 2 - HEIGHT;
            }

            if (FunctionProvider.Instance.IsOSDReversed() == false) 
            {
                // The item counts as not full when its right edge plus a 4-unit margin passes the
                // screen width.
                if (itemStartPosition + itemWidth  + 4> CommonDefine.SCREEN_W) {
                    isFull = false;
                }                
            } 
            else 
            {
                if (itemStartPosition < 0) 
                {   
                    isFull = false;
                }

                // Mirrors X for a reversed OSD. For example, with p.X 100 and itemWidth 50, X
                // becomes SCREEN_W - 150.
                if (p.X < 0) 
                {
                    p.X = CommonDefine.SCREEN_W + p.X;
                } 
                else 
                {
                    p.X = CommonDefine.SCREEN_W - p.X - itemWidth;
                }
                SearchLogger.Log("OSDReversed position.X =>　" + p.X);
            }

            SearchLogger.Log("item show isFull:　" + isFull);
            
            // Moves the toast 4 units to the right of the IME area when the IME would cover it.
            if (StateMachine.EntryViewState.currentIMEAreaWidth > p.X) 
            {
                SearchLogger.Log("ime area width => " + StateMachine.EntryViewState.currentIMEAreaWidth + " | position.X => " + p.X);
                SearchLogger.Log("IME overlaps with the information window, reset the position !!!");
                p.X = StateMachine.EntryViewState.currentIMEAreaWidth + 4;
            }
            
            // Shifts the toast left so its right edge lines up with the item's right edge. For
            // example, with p.X 900, NORMAL_WIDTH 100 and itemWidth 60, X becomes 860. A not-full
            // item shifts by the whole NORMAL_WIDTH.
            if (p.X + NORMAL_WIDTH + 4 > CommonDefine.SCREEN_W) {

                itemWidth = isFull ? itemWidth : 0;
                p.X = p.X - (NORMAL_WIDTH - itemWidth);
            }

            // For a not-full item, this overrides the earlier steps and pins the toast 4 units
            // from the right screen edge at its current width.
            if (!isFull) 
            {
                p.X = CommonDefine.SCREEN_W - infolayout.UnitSizeWidth - 4;
            }

            // Keeps the toast at least 4 units from the left edge.
            if (p.X <= 0) {
                p.X = 4;
            }
            SearchLogger.Log("position.Y :　" + p.Y);
            SearchLogger.Log("position.X :　" + p.X); 
            
            return p;
        }
    }
}
