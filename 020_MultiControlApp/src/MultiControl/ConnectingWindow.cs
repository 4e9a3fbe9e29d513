/*
 * Shows a transparent popup at a screen edge while a connection to another device is being set up.
 * It places and sizes the window, then stacks three full-width plates in one container: ripple
 * rings, a moving arrow, and a device icon beside a message bubble with a cancel button. The
 * container slides in, and when the slide-in finishes the code runs connectAction, starts the
 * ripple, blink and arrow animations, and arms a five-second timer. The timer collapses the bubble
 * into the icon, and clicking the icon expands it again and re-arms the timer. Pressing cancel
 * raises DoCancel. Hide(Action) slides the container out, hides the window, runs the action and
 * clears the static inUse flag that TestAndSetInUse claims.
 */
using MultiControlApp.Common;
using MultiControlApp.Util;
using System;
using System.Threading;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.NUI;
using Tizen.TV.UIFW.UIConfig;

namespace MultiControlApp.MultiControl
{
    /// <summary>
    /// The constructor makes the window transparent. Most sizes here are display units converted
    /// through DisplayMetrics; ring sizes, radii, margins and the window size and position are in
    /// pixels.
    /// </summary>
    internal class ConnectingWindow : Window
    {
        /// <summary>
        /// Delay in milliseconds before the shrink timer collapses the message bubble into the
        /// icon. The timer is started again each time the bubble finishes expanding.
        /// </summary>
        private const uint timeout = 5000; // 5 seconds

        private const int iconPixelSize = 56;
        private const int widthUnitSize = 144;
        private const int heightUnitSize = 31;
        private const int textMinUnitWidth = 46;
        private const int textMaxUnitWidth = 58;
        private const int textUnitHeight = 7;
        /// <summary>
        /// Corner radius of the message bubble in hundredths of a unit. CreateMessageLayout
        /// converts 438 units to pixels and divides by 100, which keeps a 4.38-unit radius that
        /// whole units alone cannot express.
        /// </summary>
        private const int messageCornerRadiusX100 = 438;
        private const int messageMarginUnitWidth = 15;
        /// <summary>
        /// Height of the message bubble, its text box and the cancel button; the cancel button also
        /// uses it as its width.
        /// </summary>
        private const int messageUnitHeight = 9;
        private const uint hexColorWhite = 0xFFFFFF;
        private const uint hexColorBlue = 0xFF;
        /// <summary>
        /// Duration in milliseconds of the slide-in, slide-out, shrink and expand animations.
        /// </summary>
        private const int slideAnimationDuration = 650;
        /// <summary>
        /// Duration in milliseconds of each ripple ring's grow-and-fade.
        /// </summary>
        private const int rippleAnimationDuration = 2000;
        private const float containerCornerRadius = 14;
        private const int unitPadding = 1;
        private const int arrowUnitSize = 5;

        private readonly MCResourceManager resourceManager;
        private Layout deviceIconBaseLayout;
        private Layout containerLayout;
        private Layout messageLayout;
        private Layout iconRipple1Layout;
        private Layout iconRipple2Layout;
        private Layout blinkLayout;
        private Layout arrowIconLayout;
        private Layout dummyArrowLayout;
        private Layout rippleLayout;
        private Layout rippleLeftLayout;
        private Layout rippleRightLayout;
        private Layout popupLayout;
        private Layout arrowBaseLayout;
        private Layout baseLayout;
        private ButtonBasicIcon cancelButton;
        private FluxAnimation inAnimation;
        private FluxAnimation rippleAnimation;
        private FluxAnimation blinkAnimation;
        private FluxAnimation arrowAnimation;
        private FluxAnimation outAnimation;
        private FluxAnimation iconModeAnimation;
        private FluxAnimation messageModeAnimation;
        /// <summary>
        /// Screen edge the popup belongs to. Left and Right mirror child order, alignment and
        /// animation direction throughout; the slide switches throw for any other value.
        /// </summary>
        private readonly AreaDirection connectingDirection;
        /// <summary>
        /// Window position in pixels, computed by SetWindowDimension.
        /// </summary>
        private int positionX;
        private int positionY;
        /// <summary>
        /// Width of the message bubble in units. The default 61 is the 46-unit minimum text width
        /// plus the 15-unit margin; it becomes 58 + 15 = 73 when the text would wrap too tall.
        /// </summary>
        private int messageUnitWidth = 61;
        private readonly int windowMargin;
        /// <summary>
        /// Window size in pixels (144 by 31 units). The container, every plate and both input
        /// regions are laid out inside it.
        /// </summary>
        private readonly int windowWidth = DisplayMetrics.Instance.UnitToPixel(widthUnitSize);
        private readonly int windowHeight = DisplayMetrics.Instance.UnitToPixel(heightUnitSize);
        private readonly int windowUnitMargin = 12;
        /// <summary>
        /// Screen size with the longer side as the width, so placement is the same whatever
        /// orientation the profile reports.
        /// </summary>
        private readonly int landscapeWidth;
        private readonly int landscapeHeight;
        /// <summary>
        /// Home width and x of the bubble and x of the icon, captured in CreateAnimations after
        /// layout. SetIconMode and SetMessageMode compute all their moves from these values.
        /// </summary>
        private int messageLayoutUnitWidth;
        private int messageLayoutUnitPositionX;
        private int iconUnitPositionX;
        /// <summary>
        /// The ripple ring is 168 pixels and the highlight ring 104 pixels. The unit sizes are
        /// their PixelToUnit conversions, and each radius is half the pixel size, which rounds the
        /// square layouts into circles.
        /// </summary>
        private int rippleRingUnitSize;
        private int rippleRingRadius;
        private int highlightRingSize;
        private int highlightRingRadius;
        private int highlightRingUnitSize;
        private int innerPadding;
        private int innerUnitSize;
        private int innerRadius;
        /// <summary>
        /// Input regions in window pixels. One is the icon-only strip used while shrunk; the other
        /// is the wider area used while the message is shown. SetInputRegion switches between them.
        /// </summary>
        private Rectangle iconModeRegion;
        private Rectangle messageModeRegion;
        private readonly DeviceType deviceType;
        private readonly string deviceName;
        /// <summary>
        /// Triggers SetIconMode once per Start after timeout milliseconds. It is started when the
        /// slide-in or the expand animation finishes, and stopped by Hide.
        /// </summary>
        private Tizen.NUI.Timer shrinkTimer;

        /// <summary>
        /// Raised when the cancel button enters a pressed state; exceptions from handlers are
        /// caught and logged.
        /// </summary>
        public event RequestCancelConnecting DoCancel;
        /// <summary>
        /// Read only when the slide-in animation finishes, before the ripple animations start, not
        /// during construction.
        /// </summary>
        public Action connectAction;
        /// <summary>
        /// Action passed to Hide(Action). It is kept until the slide-out finishes and runs after
        /// the window is hidden.
        /// </summary>
        private Action hideAction;

        /// <summary>
        /// Process-wide flag shared by every instance: 1 while a window is claimed. TestAndSetInUse
        /// sets it, and only the slide-out animation's Finished handler sets it back to 0.
        /// </summary>
        private static int inUse = 0;
        /// <summary>
        /// True from the end of the shrink animation until the end of the expand animation. The
        /// icon button expands the message only while it is true.
        /// </summary>
        private bool shrinked = false;

        /// <summary>
        /// Atomically sets inUse to 1 and returns the previous value, so 0 means this caller
        /// claimed the flag and 1 means a window already holds it. When two callers race, only the
        /// first exchange reads 0.
        /// </summary>
        public static int TestAndSetInUse()
        {
            return Interlocked.Exchange(ref inUse, 1);
        }

        /// <summary>
        /// Order matters. The landscape size must exist before SetWindowDimension places the
        /// window, and the layouts must exist before CreateAnimations records their positions. The
        /// timer is created before Show plays the slide-in whose handler starts it.
        /// </summary>
        public ConnectingWindow(DeviceType type, string name, AreaDirection direction, int x, int y) : base(null, false)
        {
            Logger.Start();
            resourceManager = MCResourceManager.Instance;
            // Loads the color chip and preset tables before any component with theme colors is
            // created, such as the cancel button with its preset.
            ColorChipTable.Instance.UpdateColorChipTable(resourceManager.ResourcePath + "/color-chip.json");
            ColorPresetManager.UpdateColorPresetTable(resourceManager.ResourcePath + "/color-preset.json");

            landscapeWidth = DeviceProfile.Instance.ScreenWidth;
            landscapeHeight = DeviceProfile.Instance.ScreenHeight;
            // Swaps the values so the width is the longer side; a reported 1080 by 1920 becomes
            // 1920 by 1080.
            if (landscapeHeight > landscapeWidth)
            {
                int tmp = landscapeHeight;
                landscapeHeight = landscapeWidth;
                landscapeWidth = tmp;
            }

            windowMargin = DisplayMetrics.Instance.UnitToPixel(windowUnitMargin);

            deviceType = type;
            deviceName = name;
            connectingDirection = direction;
            // The window title carries the direction, for example GestureIcon_Left.
            SetTransparency(true);
            SetAcceptFocus(true);
            Title = "GestureIcon_" + direction;
            BackgroundColor = Color.Transparent;

            // For Left and Right only y is used to place the window; for Top and Bottom only x is
            // used.
            SetWindowDimension(x, y);

            // Failures while building layouts or animations are logged rather than thrown. For Top
            // or Bottom, CreateInAnimation's direction switch throws and lands here.
            try
            {
                CreateLayouts();
                CreateAnimations();
            }
            catch (Exception e)
            {
                Logger.Error(e.ToString());
            }

            // ShrinkTimer_Tick stops the timer on its first tick, so each Start produces at most
            // one shrink.
            shrinkTimer = new Tizen.NUI.Timer(timeout);
            shrinkTimer.Tick += new EventHandlerWithReturnType<object, Tizen.NUI.Timer.TickEventArgs, bool>(ShrinkTimer_Tick);

            Show();

            Logger.End();
        }

        /// <summary>
        /// Computes the shared ring sizes and the two input regions, then builds the three
        /// full-size plates and stacks them in containerLayout.
        /// </summary>
        private void CreateLayouts()
        {
            // Shared values, Touch Area(Window Width/Height) == Highlight Ring Size
            int rippleRingSize = 168;
            rippleRingUnitSize = DisplayMetrics.Instance.PixelToUnit(rippleRingSize);
            // Radii are half the pixel size: 168 >> 1 = 84 and 104 >> 1 = 52.
            rippleRingRadius = rippleRingSize >> 1;
            highlightRingSize = 104;
            highlightRingRadius = highlightRingSize >> 1;
            highlightRingUnitSize = DisplayMetrics.Instance.PixelToUnit(highlightRingSize);
            innerPadding = 2;
            innerUnitSize = 9;
            // Inner circle radius in pixels: half of 9 units after conversion.
            innerRadius = DisplayMetrics.Instance.UnitToPixel(innerUnitSize) >> 1;
            // The icon-mode region spans the arrow, the highlight ring and one unit of padding. It
            // sits at x 0 for Left or against the right side otherwise, centred vertically on the
            // 104-pixel ring; a 248-pixel window height gives y = (248 − 104) >> 1 = 72.
            int popupWindowWidth = DisplayMetrics.Instance.UnitToPixel(arrowUnitSize + highlightRingUnitSize + unitPadding);
            int popupWindowX = connectingDirection == AreaDirection.Left ? 0 : windowWidth - popupWindowWidth;
            int popupWindowY = (windowHeight - highlightRingSize) >> 1;
            int windowMargin = DisplayMetrics.Instance.UnitToPixel(windowUnitMargin);
            iconModeRegion = new Rectangle(popupWindowX, popupWindowY, popupWindowWidth, highlightRingSize);
            // The message-mode region is the window width minus windowMargin, leaving out the
            // margin on the side away from the edge: x 0 for Left, x windowMargin otherwise.
            int msgPopupWindowX = connectingDirection == AreaDirection.Left ? 0 : windowMargin;
            messageModeRegion = new Rectangle(msgPopupWindowX, popupWindowY, windowWidth - windowMargin, highlightRingSize);

            // Order matters here. CreatePopupLayout creates arrowIconLayout, which
            // CreateArrowBaseLayout then adds, and all three read the ring sizes set above.
            CreatePopupLayout();
            CreateArrowBaseLayout();
            CreateBaseLayout();

            // Layer layout holding the ripple plate, arrow plate and popup plate in that order.
            // Each plate is 144 by 31 units, and the −31 gap is minus a plate's height.
            containerLayout = new Layout(LayoutTypes.LayerLayout)
            {
                Name = "ContainerL",
                UnitSizeWidth = widthUnitSize,
                UnitSizeHeight = heightUnitSize,
                BackgroundColor = Color.Transparent,
                LayoutParam = CreateLayoutParam(-1*heightUnitSize)
            };
            containerLayout.Add(baseLayout);
            containerLayout.Add(arrowBaseLayout);
            containerLayout.Add(popupLayout);
            containerLayout.UpdateLayout();
            Add(containerLayout);
        }

        /// <summary>
        /// Full-size plate that carries only the arrow, placed first for Left and last for Right,
        /// with the margin filling the rest. Other directions add nothing.
        /// </summary>
        private void CreateArrowBaseLayout()
        {
            arrowBaseLayout = new Layout(LayoutTypes.FlowLayout)
            {
                Name = "ArrowPlate",
                UnitSizeWidth = widthUnitSize,
                UnitSizeHeight = heightUnitSize,
                BackgroundColor = Color.Transparent,
                LayoutParam = CreateLayoutParam()
            };

            // The full width less 6, giving 138 units beside the arrow.
            int marginTotalWidth = widthUnitSize-6;
            Layout arrowMarginLayout = CreateLayout("ArrowMarginL", marginTotalWidth, heightUnitSize);

            switch (connectingDirection)
            {
                case AreaDirection.Left:
                    arrowBaseLayout.Add(arrowIconLayout);
                    arrowBaseLayout.Add(arrowMarginLayout);
                    break;
                case AreaDirection.Right:
                    arrowBaseLayout.Add(arrowMarginLayout);
                    arrowBaseLayout.Add(arrowIconLayout);
                    break;
                default:
                    break;
            }

            arrowBaseLayout.UpdateLayout();
        }

        /// <summary>
        /// Full-size plate with the visible content. For Left the order is dummy arrow, device
        /// icon, message, margin; Right mirrors it, so the icon is always next to the screen edge.
        /// </summary>
        private void CreatePopupLayout()
        {
            popupLayout = new Layout(LayoutTypes.FlowLayout)
            {
                Name = "I_UIPlate",
                UnitSizeWidth = widthUnitSize,
                UnitSizeHeight = heightUnitSize,
                BackgroundColor = Color.Transparent,
                Opacity = 1,
                LayoutParam = CreateLayoutParam()
            };

            // 12-unit spacer on the side away from the edge, the same width as the strip left out
            // of messageModeRegion.
            Layout marginLayout = CreateLayout("MarginL", windowUnitMargin, heightUnitSize);
            CreateArrowIonLayout();
            CreateDeviceIconLayout();
            CreateMessageLayout();

            // Assemble layouts

            switch(connectingDirection)
            {
                case AreaDirection.Left:
                    // The invisible dummy reserves the same 5-unit slot that arrowBaseLayout gives
                    // the real arrow.
                    popupLayout.Add(dummyArrowLayout);
                    popupLayout.Add(deviceIconBaseLayout);
                    popupLayout.Add(messageLayout);
                    popupLayout.Add(marginLayout);
                    break;
                case AreaDirection.Right:
                    popupLayout.Add(marginLayout);
                    popupLayout.Add(messageLayout);
                    popupLayout.Add(deviceIconBaseLayout);
                    popupLayout.Add(dummyArrowLayout);
                    break;
                default:
                    break;
            }

            popupLayout.UpdateLayout();
        }

        /// <summary>
        /// Full-size plate that places the ripple rings between two margin layouts; the two margins
        /// swap sides for Right.
        /// </summary>
        private void CreateBaseLayout()
        {

            baseLayout = new Layout(LayoutTypes.FlowLayout)
            {
                Name = "I_UIBasePlate",
                UnitSizeWidth = widthUnitSize,
                UnitSizeHeight = heightUnitSize,
                BackgroundColor = Color.Transparent,
                LayoutParam = CreateLayoutParam(),
            };

            CreateRippleLayout();

            switch(connectingDirection)
            {
                case AreaDirection.Left:
                    baseLayout.Add(rippleLeftLayout);
                    baseLayout.Add(rippleLayout);
                    baseLayout.Add(rippleRightLayout);
                    break;
                case AreaDirection.Right:
                    baseLayout.Add(rippleRightLayout);
                    baseLayout.Add(rippleLayout);
                    baseLayout.Add(rippleLeftLayout);
                    break;
                default:
                    break;
            }

            baseLayout.UpdateLayout();
        }

        /*
           Dimensions of each componenet are set in viewport(landscape) units.
        */

        private void CreateRippleLayout()
        {
            // Two translucent circles the size of the ripple ring, with alpha 0.4 and 0.8. Both
            // start at scale 0 below, and OnInAnimationFinished grows and fades them.
            iconRipple1Layout = new Layout(LayoutTypes.LayerLayout)
            {
                Name = "IconRipple1L",
                UnitSize = new UnitSize(rippleRingUnitSize, rippleRingUnitSize),
                BackgroundColor = Utility.Hex2Color(0xFAFAFA, 0.4f),
                LayoutParam = CreateLayoutParam(0),
                CornerRadius = new Vector4(rippleRingRadius, rippleRingRadius, rippleRingRadius, rippleRingRadius)
            };

            iconRipple2Layout = new Layout(LayoutTypes.LayerLayout)
            {
                Name = "IconRipple2L",
                UnitSize = new UnitSize(rippleRingUnitSize, rippleRingUnitSize),
                BackgroundColor = Utility.Hex2Color(0xFAFAFA, 0.8f),
                LayoutParam = CreateLayoutParam(0),
                CornerRadius = new Vector4(rippleRingRadius, rippleRingRadius, rippleRingRadius, rippleRingRadius)
            };

            // Holder for both rings; its gap is minus the ring size.
            rippleLayout = new Layout(LayoutTypes.LayerLayout)
            {
                Name = "AnimationPlate",
                UnitSize = new UnitSize(rippleRingUnitSize, rippleRingUnitSize),
                BackgroundColor = Color.Transparent,
                LayoutParam = CreateLayoutParam(-1*rippleRingUnitSize)
            };

            rippleLayout.Add(iconRipple2Layout);
            rippleLayout.Add(iconRipple1Layout);
            rippleLayout.UpdateLayout();

            // Zero x and y scale keep the rings invisible until the ripple animation grows them
            // toward 1.5.
            Vector3 scale = new Vector3(0, 0, 1.0f);
            iconRipple1Layout.Scale = scale;
            iconRipple2Layout.Scale = scale;
            iconRipple2Layout.Opacity = 1;
            iconRipple2Layout.Opacity = 1;

            // The margins make the three children fill 140 of the 144 units: left + ring + right =
            // 144 − 4. With a 13-unit highlight ring and a 21-unit ripple ring, left = 5 + 6 − 10
            // = 1 and right = 144 − (1 + 21 + 4) = 118.
            int rippleMargin =  5 + (highlightRingUnitSize >> 1) - (rippleRingUnitSize >> 1); // Blank Area from Ripple Left & Right to Toast Layout Border...
            rippleLeftLayout = CreateLayout("LeftMarginL", rippleMargin, heightUnitSize);
            int topMargin = widthUnitSize - (rippleMargin + rippleRingUnitSize + 4);
            rippleRightLayout = CreateLayout("RightMarginL", topMargin, heightUnitSize);
        }

        private void CreateArrowIonLayout()
        {
            // Wrapper sized to its image, starting fully transparent; the arrow fades in after the
            // slide-in.
            arrowIconLayout = new Layout(LayoutTypes.LayerLayout)
            {
                Name = "ArrowIconL",
                BackgroundColor = Color.Transparent,
                Opacity = .0f,
                CellVerticalAlignment = VerticalAlignmentType.Center,
                LayoutParam = new FluxLayoutParam()
                {
                    WidthResizePolicy = ResizePolicyTypes.UseNaturalSize,
                    HeightResizePolicy = ResizePolicyTypes.UseNaturalSize
                }
            };

            // Turns the arrow image half a turn about the z axis for the Right edge, so it mirrors
            // the Left one.
            Radian angle = new Radian(connectingDirection == AreaDirection.Right ? (float)Math.PI : .0f);
            // The element name is tagged with this window's hash code.
            ImageBox eachArrowIcon = new ImageBox()
            {
                Name = "arrowIcon_" + GetHashCode(),
                ResourceUrl = MCResourceManager.Instance.GetArrowImagePath(),
                UnitSize = new UnitSize(arrowUnitSize, arrowUnitSize),
                Opacity = 1,
                Orientation = new Rotation(angle, new Vector3(.0f, .0f, 1.0f)),
            };
            arrowIconLayout.Add(eachArrowIcon);

            // Invisible arrow-sized placeholder that popupLayout uses in place of the real arrow.
            dummyArrowLayout = new Layout(LayoutTypes.LayerLayout)
            {
                Name = "DummyArrowL",
                UnitSize = new UnitSize(arrowUnitSize, arrowUnitSize),
                BackgroundColor = Color.Transparent,
                Opacity = .0f
            };
        }

        /// <summary>
        /// Builds the device icon: a highlight circle holding the blink circle and a dark inner
        /// circle with the device image. A transparent round button of the same 104-pixel size lies
        /// over it.
        /// </summary>
        private void CreateDeviceIconLayout()
        {
            // Create device layout

            Layout iconLayout = new Layout(LayoutTypes.LayerLayout)
            {
                Name = "DeviceIconL",
                UnitSize = new UnitSize(highlightRingUnitSize, highlightRingUnitSize),
                BackgroundColor = Utility.Hex2Color(0x76E8FC, 1),
                LayoutParam = CreateLayoutParam(-1 * highlightRingUnitSize),
                CornerRadius = new Vector4(highlightRingRadius, highlightRingRadius, highlightRingRadius, highlightRingRadius)
            };

            // Starts at 0.4 opacity; the looping blink animation raises it to 1.0.
            blinkLayout = new Layout(LayoutTypes.LayerLayout)
            {
                Name = "BlinkL",
                UnitSize = new UnitSize(highlightRingUnitSize, highlightRingUnitSize),
                BackgroundColor = Utility.Hex2Color(0x0381FE, 1),
                Opacity = .4f,
                LayoutParam = CreateLayoutParam(0),
                CornerRadius = new Vector4(highlightRingRadius, highlightRingRadius, highlightRingRadius, highlightRingRadius)
            };

            Layout outerBackgro = new Layout(LayoutTypes.LayerLayout)
            {
                Name = "DeviceIconOuterL",
                UnitSize = new UnitSize(highlightRingUnitSize, highlightRingUnitSize),
                BackgroundColor = Color.Transparent,
                LayoutParam = CreateLayoutParam(0),
                CornerRadius = new Vector4(highlightRingRadius, highlightRingRadius, highlightRingRadius, highlightRingRadius)
            };

            Layout innerCircle = new Layout(LayoutTypes.LayerLayout)
            {
                Name = "DeviceIconInnerL",
                UnitSize = new UnitSize(innerUnitSize, innerUnitSize),
                BackgroundColor = Utility.Hex2Color(0x3A3A3D, .9f),
                LayoutParam = CreateLayoutParam(0),
                CornerRadius = new Vector4(innerRadius, innerRadius, innerRadius, innerRadius)
            };

            // Image chosen by deviceType, inset by 2 units of padding inside the 9-unit circle.
            ImageBox iconImage = new ImageBox()
            {
                Name = "deviceIcon_" + GetHashCode(),
                ResourceUrl = MCResourceManager.Instance.GetConnectionIconPath(deviceType),
                UnitSize = new UnitSize(innerUnitSize, innerUnitSize),
                UnitPadding = (ushort)innerPadding,
            };

            innerCircle.Add(iconImage);
            outerBackgro.Add(innerCircle);
            // Sized in pixels (104), while its siblings use highlightRingUnitSize, the PixelToUnit
            // conversion of the same value.
            Button button = new Button()
            {
                Name = "deviceiconbutton_" + GetHashCode(),
                Size = new Size(highlightRingSize, highlightRingSize),
                BackgroundColor = Color.Transparent,
                CornerRadius = new Vector4(highlightRingRadius, highlightRingRadius, highlightRingRadius, highlightRingRadius),
            };
            // Clicks act only while shrunk, where they start the expand back to message mode; in
            // message mode they do nothing.
            button.ClickedEvent += (s, e) =>
            {
                if (shrinked) SetMessageMode();
            };

            iconLayout.Add(blinkLayout);
            iconLayout.Add(outerBackgro);
            iconLayout.UpdateLayout();

            // Border layout that holds both the visual circles and the click button.
            deviceIconBaseLayout = new Layout(LayoutTypes.BorderLayout)
            {
                Name = "IconBaseL",
                UnitSize = new UnitSize(highlightRingUnitSize, highlightRingUnitSize),
                BackgroundColor = Color.Transparent,
                LayoutParam = CreateLayoutParam(0),
            };

            deviceIconBaseLayout.Add(iconLayout);
            deviceIconBaseLayout.Add(button);
            deviceIconBaseLayout.UpdateLayout();
        }

        /// <summary>
        /// Builds the message bubble: a small left margin, the connecting text, and a cancel area
        /// holding a divider and the cancel button. It widens the text when it would wrap too tall.
        /// </summary>
        private void CreateMessageLayout()
        {
            Layout lhsMarginLayout = CreateLayout("MsgLeftL", 3, 9);

            // Text built from the device name, starting at the 46-unit minimum width.
            TextBox textBox = new TextBox("C_TextBoxMultiLine_01")
            {
                Text = OSDTextHelper.ConnectingToMouseAndKeyboardText(deviceName),
                BackgroundColor = Color.Transparent,
                UnitSizeHeight = messageUnitHeight,
                UnitSizeWidth = textMinUnitWidth,
                UnitPadding = unitPadding,
                PointSize = Constant.T20,
                DrawMode = DrawModeType.Overlay2D,
                OverflowOption = 3
            };

            // Measures the text height at the minimum width. If it exceeds 7 units, the text box
            // widens to 58 units and the bubble to 58 + 15 = 73; otherwise the bubble stays 61.
            float widthForHeight = textBox.GetHeightForWidth(DisplayMetrics.Instance.UnitToPixel(textMinUnitWidth));
            if (widthForHeight > DisplayMetrics.Instance.UnitToPixel(textUnitHeight))
            {
                textBox.UnitSizeWidth = textMaxUnitWidth;
                messageUnitWidth = textMaxUnitWidth + messageMarginUnitWidth;
            }

            textBox.UpdateLayout();

            // If 438 units convert to 3504 pixels, the radius is 35 pixels.
            int cornerRadius = DisplayMetrics.Instance.UnitToPixel(messageCornerRadiusX100) / 100;

            messageLayout = new Layout(LayoutTypes.FlowLayout)
            {
                Name = "messageL",
                UnitSizeHeight = messageUnitHeight,
                UnitSizeWidth = messageUnitWidth,
                BackgroundColor = Utility.Hex2Color(0x5A5A5D, 1),
                Opacity = 0.9f,
                CornerRadius = new Vector4(cornerRadius, cornerRadius, cornerRadius, cornerRadius),
                LayoutParam = new FluxLayoutParam()
                {
                    Align = Aligns.CenterLeft,
                    HeightResizePolicy = ResizePolicyTypes.UseNaturalSize
                }
            };

            // 9-unit area for the divider and the cancel button; its gap is minus the bubble
            // height.
            Layout cancelButtonRhsMarginLayout = new Layout(LayoutTypes.LayerLayout)
            {
                UnitSizeHeight = messageUnitHeight,
                UnitSizeWidth = 9,
                BackgroundColor = Color.Transparent,
                LayoutParam = new FluxLayoutParam()
                {
                    Align = Aligns.Center,
                    ItemGap = -1 * messageUnitHeight
                }
            };

            Layout cancelButtonContainer = new Layout(LayoutTypes.LayerLayout)
            {
                UnitSizeHeight = messageUnitHeight,
                UnitSizeWidth = 9,
                BackgroundColor = Color.Transparent,
                LayoutParam = new FluxLayoutParam()
                {
                    Align = Aligns.CenterLeft,
                    ItemGap = (int)0
                }
            };

            ImageBox dividerImage = new ImageBox()
            {
                ResourceUrl = MCResourceManager.Instance.GetDividerImagePath(),
                UnitSizeHeight = arrowUnitSize,
                UnitSizeWidth = 1,
                BackgroundColor = Color.Transparent
            };
            cancelButtonContainer.Add(dividerImage);

            // Half the button's pixel height, so the corner radius matches half its side.
            int cancelCornerRadius = DisplayMetrics.Instance.UnitToPixel(messageUnitHeight) >> 1;
            cancelButton = new ButtonBasicIcon("C_ButtonBasicIcon_01")
            {
                Name = "deviceCancel_" + GetHashCode(),
                IconResourceURL = MCResourceManager.Instance.GetCloseButtonIconPath(),
                UnitSizeHeight = messageUnitHeight,
                UnitSizeWidth = messageUnitHeight,
                CornerRadius = new Vector4(cancelCornerRadius, cancelCornerRadius, cancelCornerRadius, cancelCornerRadius)
            };
            // Transparent plane color preset for the button background; the stroke is hidden below
            // when the Background element is a UIPlate.
            cancelButton.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Custom_BTN_Transparent";
            // Cancellation follows state changes, handled in CancelButtonStateChanged.
            cancelButton.StateChanged += CancelButtonStateChanged;
            if (cancelButton.GetElement("Background") is UIPlate plate)
            {
                plate.BackgroundStrokeColorVisible = false;
            }

            cancelButtonRhsMarginLayout.Add(cancelButtonContainer);
            cancelButtonRhsMarginLayout.Add(cancelButton);
            cancelButtonRhsMarginLayout.UpdateLayout();

            messageLayout.Add(lhsMarginLayout);
            messageLayout.Add(textBox);
            messageLayout.Add(cancelButtonRhsMarginLayout);
            messageLayout.UpdateLayout();
        }

        /// <summary>
        /// Records the laid-out home positions and width that the shrink and expand moves depend
        /// on, then creates every animation. It must run after CreateLayouts and its UpdateLayout
        /// calls.
        /// </summary>
        private void CreateAnimations()
        {
            // Used only in the debug log below.
            int currentX = DisplayMetrics.Instance.PixelToUnit(WindowPosition.X);

            messageLayoutUnitWidth = messageUnitWidth;
            // UnitPositionX as placed by the flow layouts. SetIconMode resets the bubble to this
            // x, and SetMessageMode returns it here.
            messageLayoutUnitPositionX = messageLayout.UnitPositionX;
            iconUnitPositionX = deviceIconBaseLayout.UnitPositionX;

            Logger.Debug($"ux: win {currentX} containerL {containerLayout.UnitPositionX} iconL {deviceIconBaseLayout.UnitPositionX} msgL {messageLayout.UnitPositionX}");
            Logger.Debug($"uw: iconL {deviceIconBaseLayout.UnitSizeWidth} msgL {messageLayout.UnitSizeWidth}");
            Logger.Debug($"msgL.ux {messageLayoutUnitPositionX} msgL.uw {messageLayoutUnitWidth} icoL.ux {iconUnitPositionX}");

            CreateRippleAnimation();
            CreateInAnimation();
            CreateOutAnimation();
            CreateIconModeAnimation();
            CreateMessageModeAnimation();
        }

        /// <summary>
        /// Slide-in: puts the container one full window width off screen on its edge side, then
        /// moves it back by the same amount.
        /// </summary>
        private void CreateInAnimation()
        {
            inAnimation = new FluxAnimation(slideAnimationDuration);
            {
                inAnimation.DefaultAlphaFunction = new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseOutBack);
                inAnimation.EndAction = Animation.EndActions.Discard;
            }

            inAnimation.Finished += OnInAnimationFinished;

            int srcPositionX;
            switch (connectingDirection)
            {
                case AreaDirection.Left:
                    // Left starts at −144 and moves by +144; Right starts at +144 and moves by
                    // −144. Both end at 0.
                    srcPositionX = -widthUnitSize;
                    break;
                case AreaDirection.Right:
                    srcPositionX = widthUnitSize;
                    break;
                // Only Left and Right have a slide; any other direction throws here, and the
                // constructor's catch logs it.
                default:
                    throw new InvalidCastException("Not AreaDirection");
            }
            containerLayout.UnitPositionX = srcPositionX;

            // The values of 'AnimateBy' are cumulative.
            inAnimation.Clear();
            inAnimation.AnimateBy(containerLayout, "UnitPositionX", -srcPositionX, 0, slideAnimationDuration, null);  // Animate position to 0
        }

        /// <summary>
        /// Plays the slide-in; the sequence continues in OnInAnimationFinished.
        /// </summary>
        public void Show()
        {
            inAnimation.Play();
        }

        /// <summary>
        /// Runs after the slide-in. It calls connectAction, sets up and plays the ripple, blink and
        /// arrow animations, then starts the shrink timer. An exception is logged, and the timer is
        /// not started on that path.
        /// </summary>
        private void OnInAnimationFinished(object sender, EventArgs e)
        {
            try
            {
                connectAction?.Invoke();

                // Each ring grows from scale 0 to 1.5 while fading to 0 over 2000 ms. The second
                // ring starts 350 ms later, so the two pulses are staggered.
                Vector3 maxScale = new Vector3(1.5f, 1.5f, 1);
                if (rippleAnimation != null)
                {
                    rippleAnimation.Clear();
                    rippleAnimation.AnimateTo(iconRipple1Layout, "scale", maxScale, 0, rippleAnimationDuration, null);
                    rippleAnimation.AnimateTo(iconRipple1Layout, "Opacity", 0.0f, 0, rippleAnimationDuration, null);
                    rippleAnimation.AnimateTo(iconRipple2Layout, "scale", maxScale, 350, rippleAnimationDuration, null);
                    rippleAnimation.AnimateTo(iconRipple2Layout, "Opacity", 0.0f, 350, rippleAnimationDuration, null);

                    blinkAnimation.Clear();
                    // Raises blinkLayout from 0.4 to full opacity over 1000 ms, starting at 700
                    // ms; the blink animation loops.
                    blinkAnimation.AnimateTo(blinkLayout, "Opacity", 1.0f, 700, 1000, null);

                    int mvArrowIconDirection;
                    switch (connectingDirection)
                    {
                        case AreaDirection.Left:
                            mvArrowIconDirection = +1;
                            break;
                        case AreaDirection.Right:
                            mvArrowIconDirection = -1;
                            break;
                        default:
                            mvArrowIconDirection = 0;
                            break;
                    }

                    // The arrow is first offset one arrow width away from the edge: right for
                    // Left, left for Right. It fades in within 200 ms, then from 450 ms slides
                    // back to its laid-out x over 750 ms. A 5-unit arrow on the Left starts at x +
                    // 5 and moves by −5.
                    arrowIconLayout.UnitPositionX += arrowIconLayout.UnitSizeWidth * mvArrowIconDirection;
                    arrowAnimation.Clear();
                    arrowAnimation.AnimateTo(arrowIconLayout, "Opacity", 1.0f, 0, 200, null);
                    arrowAnimation.AnimateBy(arrowIconLayout, "UnitPositionX", -mvArrowIconDirection * arrowIconLayout.UnitSizeWidth, 450, 750, null);

                    blinkAnimation.Play();
                    rippleAnimation.Play();
                    arrowAnimation.Play();
                }

                // Starts the five-second countdown to the shrink.
                shrinkTimer?.Start();
            }
            catch (Exception ex)
            {
                Logger.Error($"ripple {rippleAnimation} blink {blinkAnimation} arrow {arrowAnimation} : {ex}");
                return;
            }
        }

        /// <summary>
        /// Ripple runs 2000 ms, blink loops every 1000 ms, and the arrow animation lasts 1000 ms
        /// and plays once per slide-in.
        /// </summary>
        private void CreateRippleAnimation()
        {
            rippleAnimation = new FluxAnimation(rippleAnimationDuration);
            blinkAnimation = new FluxAnimation(1000) { Looping = true };
            arrowAnimation = new FluxAnimation(1000);
        }

        /// <summary>
        /// Slide-out with ease-in; its Finished handler ends the window's visible life.
        /// </summary>
        private void CreateOutAnimation()
        {
            outAnimation = new FluxAnimation(slideAnimationDuration);
            outAnimation.DefaultAlphaFunction = new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseIn);
            outAnimation.EndAction = Animation.EndActions.Discard;
            outAnimation.Finished += (s, e) =>
            {
                Logger.Debug("Hide ConnectingWindow");
                // This is the base window's parameterless Hide, not Hide(Action). Afterwards the
                // stored action runs and inUse returns to 0, so another window can be claimed.
                Hide();

                hideAction?.Invoke();

                Interlocked.Exchange(ref inUse, 0);
            };
        }

        /// <summary>
        /// Play a closing animation and hide the window when the animation finished.
        /// </summary>
        public void Hide(Action action)
        {
            // Stops the countdown so no shrink starts during the slide-out.
            shrinkTimer?.Stop();

            hideAction = action;

            int dstPositionX;
            switch (connectingDirection)
            {
                case AreaDirection.Left:
                    dstPositionX = -widthUnitSize;
                    break;
                case AreaDirection.Right:
                    dstPositionX = widthUnitSize;
                    break;
                default:
                    throw new InvalidCastException("Not AreaDirection");
            }

            // reset layout position before out animation
            if (containerLayout != null)
            {
                // Sets x to 0 before a relative move, so the end position is one window width off
                // screen: −144 for Left, +144 for Right.
                containerLayout.UnitPositionX = 0;
                
                if (outAnimation != null)
                {
                    outAnimation.Clear();
                    outAnimation.AnimateBy(containerLayout, "UnitPositionX", dstPositionX, 0, slideAnimationDuration, null);
                    outAnimation.Play();
                }
            }
        }

        /// <summary>
        /// Positions the window one unit from its edge. For Left and Right, y is centred on the
        /// given y; for Top and Bottom, x is clamped so the window stays within the landscape
        /// width.
        /// </summary>
        private void SetWindowDimension(int x, int y)
        {
            int unitToPixel = DisplayMetrics.Instance.UnitToPixel(1);
            Logger.Debug($"lw {landscapeWidth} lh {landscapeHeight} ww {windowWidth} wh {windowHeight}");
            switch (connectingDirection)
            {
                case AreaDirection.Left:
                    positionX = unitToPixel;
                    positionY = y - (windowHeight >> 1);
                    break;
                case AreaDirection.Right:
                    positionX = landscapeWidth - unitToPixel - windowWidth;
                    positionY = y - (windowHeight >> 1);
                    break;
                case AreaDirection.Top:
                    // With a 1920-pixel landscape width, a 1152-pixel window and x = 1000: 1000 +
                    // 1152 > 1920, so x becomes 1920 − 1152 = 768.
                    positionX = x + windowWidth > landscapeWidth ? landscapeWidth - windowWidth : x;
                    positionY = unitToPixel;
                    break;
                case AreaDirection.Bottom:
                    positionX = x + windowWidth > landscapeWidth ? landscapeWidth - windowWidth : x;
                    positionY = landscapeHeight - unitToPixel - windowHeight;
                    break;
                default:
                    // Throws for any direction other than the four edges.
                    throw new InvalidOperationException("invalid direction");
            }

            WindowPosition = new Position2D(positionX, positionY);
            WindowSize = new Size2D(windowWidth, windowHeight);
            Logger.Debug($"x {WindowPosition.X} y {WindowPosition.Y} w {WindowSize.Width} h {WindowSize.Height}");
        }

        /// <summary>
        /// Raises DoCancel once per press: only when the new state name ends in Pressed and differs
        /// from the previous one, so a repeated Pressed report does not cancel twice. Handler
        /// exceptions are logged at info level.
        /// </summary>
        private void CancelButtonStateChanged(object sender, Component.StateChangedEventArgs args)
        {
            Logger.Debug("button " + args.PreviousState + " -> " + args.CurrentState);
            if (args.CurrentState.EndsWith("Pressed") && ! args.CurrentState.Equals(args.PreviousState))
            {
                try
                {
                    DoCancel?.Invoke();
                }
                catch (Exception ex)
                {
                    Logger.Info("Exception on cancellation: " + ex);
                }
            }
        }

        /// <summary>
        /// Logs the button's state transition.
        /// </summary>
        private void CancelButton_StateChangedEvent(object sender, Button.StatesChangeEventArgs e)
        {
            Logger.Debug($"button {e.PreviousState} -> {e.CurrentState}");
        }

        /// <summary>
        /// Logs the click and raises DoCancel, logging any handler exception.
        /// </summary>
        private void CancelButton_ClickedEvent(object sender, Button.ClickEventArgs e)
        {
            Logger.Debug($"clicked {e.EventKey} {(sender as Button)?.StateEnable} {(sender as Button)?.CurrentState}");
            try
            {
                DoCancel?.Invoke();
            }
            catch (Exception ex)
            {
                Logger.Info("Exception on cancellation: " + ex);
            }
        }

        /// <summary>
        /// Stops the timer before switching, so the bubble shrinks once per Start.
        /// </summary>
        private bool ShrinkTimer_Tick(object source, Tizen.NUI.Timer.TickEventArgs e)
        {
            shrinkTimer?.Stop();
            SetIconMode();
            return true;
        }

        /// <summary>
        /// Shrink animation. When it finishes, it narrows the input region to the icon strip, hides
        /// the bubble and sets shrinked, which enables the icon button.
        /// </summary>
        private void CreateIconModeAnimation()
        {
            iconModeAnimation = new FluxAnimation(slideAnimationDuration);
            iconModeAnimation.DefaultAlphaFunction = new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseIn);
            iconModeAnimation.Finished += (s, e) =>
            {
                Logger.Debug($"Icon mode animation finished. x {messageLayout.UnitPositionX}");
                SetInputRegion(iconModeRegion); // iconModeRegion
                messageLayout?.Hide();
                shrinked = true;
            };
        }

        /// <summary>
        /// Collapses the bubble toward the icon. It resets the bubble to its home x, then over 650
        /// ms shrinks ScaleX to 0 and moves it by mv, fading it out from 325 ms. Errors are logged,
        /// not thrown.
        /// </summary>
        private void SetIconMode()
        {
            try
            {
                messageLayout.UnitPositionX = messageLayoutUnitPositionX;

                // Geometric configuration of animation
                int mv = connectingDirection == AreaDirection.Left
                       ? -messageLayoutUnitPositionX + iconUnitPositionX - (messageLayoutUnitWidth >> 1)
                       : (messageLayoutUnitWidth >> 1) + DisplayMetrics.Instance.PixelToUnit(iconPixelSize);

                Logger.Debug($"to Icon mode x {messageLayout.UnitPositionX} -> {iconUnitPositionX + DisplayMetrics.Instance.PixelToUnit(iconPixelSize)} by {mv}");

                // Left example: bubble at x 20, icon at x 5 and width 61 give mv = −20 + 5 − 30 =
                // −45, ending at x −25. For Right, mv is half the width plus the icon size in
                // units, e.g. 30 + 7 = 37 if 56 pixels are 7 units.
                iconModeAnimation.Clear();
                iconModeAnimation.AnimateTo(messageLayout, "Opacity", 0, 325, slideAnimationDuration);
                iconModeAnimation.AnimateTo(messageLayout, "ScaleX", 0, 0, slideAnimationDuration);
                iconModeAnimation.AnimateBy(messageLayout, "UnitPositionX", mv, 0, slideAnimationDuration, null);
                iconModeAnimation.Play();
            }
            catch
            {
                Logger.Error($"msgL {messageLayout} iconAni {iconModeAnimation}");
            }
        }

        /// <summary>
        /// Expand animation. When it finishes, it shows the bubble, relays out the container,
        /// clears shrinked and restarts the shrink timer.
        /// </summary>
        private void CreateMessageModeAnimation()
        {
            messageModeAnimation = new FluxAnimation(slideAnimationDuration);
            {
                messageModeAnimation.DefaultAlphaFunction = new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseOutBack);
            }

            messageModeAnimation.Finished += (s, e) =>
            {
                Logger.Debug($"Message mode animation finished. x {messageLayout.UnitPositionX}");
                messageLayout?.Show();
                containerLayout?.UpdateLayout();
                shrinked = false;
                shrinkTimer?.Start();
            };
        }

        /// <summary>
        /// Reverses SetIconMode. It widens the input region first, places the bubble at the
        /// collapsed x, then animates it back to its home x while restoring ScaleX and opacity.
        /// </summary>
        private void SetMessageMode()
        {
            SetInputRegion(messageModeRegion); // messageModeRegion

            int mvFrom = connectingDirection == AreaDirection.Left
                       ? iconUnitPositionX - (messageLayoutUnitWidth >> 1)
                       : iconUnitPositionX - (messageLayoutUnitWidth >> 1) + DisplayMetrics.Instance.PixelToUnit(iconPixelSize);

            // Left example: icon at x 5 and width 61 give mvFrom = 5 − 30 = −25, and mvBy = 20 −
            // (−25) = 45 for a home x of 20. This is the reverse of the shrink example.
            messageLayout.UnitPositionX = mvFrom;
            int mvBy = messageLayoutUnitPositionX - mvFrom;

            Logger.Debug($"to Message mode. x {mvFrom} -> {messageLayoutUnitPositionX} by {mvBy}");
            messageModeAnimation.Clear();
            messageModeAnimation.AnimateTo(messageLayout, "Opacity", 1, 0, 325);
            messageModeAnimation.AnimateTo(messageLayout, "ScaleX", 1, 0, slideAnimationDuration);
            messageModeAnimation.AnimateBy(messageLayout, "UnitPositionX", mvBy, 0, slideAnimationDuration, null);
            // Shown before playing so the growth is visible; opacity reaches 1 within 325 ms.
            messageLayout?.Show();
            messageModeAnimation.Play();
        }

        /// <summary>
        /// Disposes the connecting window.
        /// </summary>
        /// <param name="disposing">Value indicating whether it is disposing.</param>
        protected override void Dispose(bool disposing)
        {
            Logger.Start($"{Title} {(disposing ? "disposing" : string.Empty)} {(Disposed ? "Disposed" : string.Empty)}");

            // Managed cleanup runs only when disposing. The timer goes first so no tick can reach
            // SetIconMode, then the ripple, blink, arrow, message-mode and icon-mode animations,
            // then the view tree under containerLayout.
            if (disposing)
            {
                shrinkTimer?.Dispose();
                shrinkTimer = null;
                
                // The null check on rippleAnimation guards the three animations created together
                // in CreateRippleAnimation.
                if(rippleAnimation != null)
                {
                    rippleAnimation.Dispose();
                    blinkAnimation.Dispose();
                    arrowAnimation.Dispose();
                    messageModeAnimation?.Dispose();
                    iconModeAnimation?.Dispose();

                    rippleAnimation = null;
                    blinkAnimation = null;
                    arrowAnimation = null;
                    messageModeAnimation = null;
                    iconModeAnimation = null;
                }

                // dispose UIView objects, but don't dispose 'resourceManager'
                try
                {
                    // Failures here are logged so base.Dispose still runs.
                    UtilHelper.DisposeViewChain(containerLayout);
                    containerLayout = null;
                }
                catch (Exception e)
                {
                    Logger.Error("whild disposing view chain: " + e);
                }

                base.Dispose(disposing);
            }

            Logger.End($"{Title}");
        }

        /// <summary>
        /// Plain spacer layout of the given unit size; a null color means transparent.
        /// </summary>
        static Layout CreateLayout(string name, int width, int height, Color bgColor = null)
        {
            Layout lo = new Layout()
            {
                Name = name,
                BackgroundColor = bgColor == null ? Color.Transparent : bgColor,
                UnitSizeWidth = width,
                UnitSizeHeight = height
            };
            return lo;
        }

        /// <summary>
        /// Centre-aligned parameter with the given item gap; callers pass 0 or minus a child's
        /// size.
        /// </summary>
        static FluxLayoutParam CreateLayoutParam(int gap = 0)
        {
            return new FluxLayoutParam()
            {
                Align = Aligns.Center,
                ItemGap = gap
            };
        }

        /// <summary>
        /// Alignment for the full-size plates: centre-left for Left, centre-right for Right,
        /// top-centre for Top, bottom-centre for Bottom. Any other value throws.
        /// </summary>
        FluxLayoutParam CreateLayoutParam()
        {
            FluxLayoutParam fparam = new FluxLayoutParam();
            Aligns align;

            switch (connectingDirection)
            {
                case AreaDirection.Left:
                    align = Aligns.CenterLeft;
                    break;
                case AreaDirection.Right:
                    align = Aligns.CenterRight;
                    break;
                case AreaDirection.Top:
                    align = Aligns.TopCenter;
                    break;
                case AreaDirection.Bottom:
                    align = Aligns.BottomCenter;
                    break;
                default:
                    throw new InvalidOperationException("invalid direction");
            }

            fparam.Align = align;
            return fparam;
        }
    }
}
