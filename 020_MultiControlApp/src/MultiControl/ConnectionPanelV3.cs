/*
 * Shows a transparent, non-focusable window along one screen edge holding a thin bar and a round
 * device icon; they slide in from the edge, then slide back out while fading, after which the
 * window destroys itself. The constructor first rewrites the crossArea field into landscape
 * coordinates for the current rotation (Init, then RotationTransform). MakePanel then sizes and
 * places the window (CaculateWindowSize), builds the container, bar, icon and spacer layouts,
 * records where layout put them, and prepares both animations. Show starts the in-animation; its
 * Finished handler composes and plays the out-animation, whose Finished handler calls Destroy.
 * originalDirection, taken before rotation, drives layout orientation and sliding, while the
 * rotated or LayoutManager direction drives window placement.
 */
using System;
using System.Linq;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.NUI;
using Tizen.NUI.BaseComponents;
using MultiControlApp.Common;
using MultiControlApp.ExternEvent;
using MultiControlApp.Util;

namespace MultiControlApp.MultiControl
{
    internal class ConnectionPanelV3 : Window
    {
        /// <summary>
        /// Edge segment with start, end, direction and deviceID; the rotate methods overwrite its
        /// fields in place, so after construction it holds landscape coordinates.
        /// </summary>
        private CrossArea crossArea;
        /// <summary>
        /// Captured before RotationTransform changes crossArea.direction; it picks the container
        /// orientation, alignment, child order, part sizes and slide direction.
        /// </summary>
        private readonly AreaDirection originalDirection;
        private readonly DeviceType deviceType;
        private int unitContainerWidth;
        private int unitContainerHeight;
        private readonly int iconUnitWidth;

        private readonly int additionalSizeForIcon;
        /// <summary>
        /// Pixel size of panelUnitThickness, which is barUnitThickness (2) plus one, so 3 units;
        /// the 2-unit bar sits inside this 3-unit slot.
        /// </summary>
        private readonly int panelThickness;
        private readonly int panelUnitThickness;
        private readonly int barUnitThickness;
        /// <summary>
        /// maxWidth and maxHeight keep the profile's reported size as given; landscapeWidth and
        /// landscapeHeight hold the same two values ordered so width is the longer side.
        /// </summary>
        private int maxWidth;
        private int maxHeight;
        private int landscapeWidth;
        private int landscapeHeight;

        /// <summary>
        /// Window position and size in pixels; panelInfo holds the content size at origin 0,0, with
        /// width and height swapped when the screen is rotated.
        /// </summary>
        private Rectangle windowInfo;
        private Rectangle panelInfo;

        Layout containerLayout;
        Layout barLayout;
        Layout deviceIconLayout;
        Layout dummyLayout;

        ImageBox bar;
        ImageBox deviceIcon;

        FluxAnimation containerInAnimation;
        FluxAnimation containerOutAnimation;

        /// <summary>
        /// Each slide-in step is given start 0 and 500 as its timing values while the whole
        /// in-animation runs 1500; the out fade is given start 150 within a 400 run.
        /// </summary>
        private readonly int containerInDuration = 1500;
        private readonly int containerInPauseTime = 500;
        private readonly int containerInStartTime = 0;
        private readonly int containerOutStartTime = 150;
        private readonly int containerOutDuration = 400;

        private readonly int inUnitMargin = 1;
        /// <summary>
        /// Resting positions of the bar and icon layouts, read after the container has been laid
        /// out; they are the slide-in targets and the starting points reset before the slide-out.
        /// </summary>
        private int barUnitPosX;
        private int barUnitPosY;
        private int iconUnitPosX;
        private int iconUnitPosY;

        private readonly MCResourceManager resourceManager;
        private int offset;

        /// <summary>
        /// The readonly sizes are set before Init and MakePanel because CaculateWindowSize and the
        /// layout builders read them; Init must also run before MakePanel, since window placement
        /// uses the rotated crossArea and the landscape sizes.
        /// </summary>
        public ConnectionPanelV3(DeviceType deviceType, CrossArea crossArea) : base((Rectangle)null, false)
        {
            this.crossArea = crossArea;
            this.originalDirection = crossArea.direction;
            this.deviceType = deviceType;
            this.resourceManager = MCResourceManager.Instance;
            this.iconUnitWidth = 9;
            // One unit of margin plus the 9-unit icon, in pixels; for example, if UnitToPixel gave
            // 4 for 1 and 36 for 9, this is 40.
            this.additionalSizeForIcon = DisplayMetrics.Instance.UnitToPixel(1) + DisplayMetrics.Instance.UnitToPixel(this.iconUnitWidth);
            this.barUnitThickness = 2;
            this.panelUnitThickness = this.barUnitThickness + 1;
            this.panelThickness = DisplayMetrics.Instance.UnitToPixel(this.panelUnitThickness);

            //New API for view rotate
            AddAvailableOrientation(WindowOrientation.Portrait);
            AddAvailableOrientation(WindowOrientation.PortraitInverse);
            AddAvailableOrientation(WindowOrientation.Landscape);
            AddAvailableOrientation(WindowOrientation.LandscapeInverse);
            // The handler only logs the orientation and the new size; it does not move or resize
            // the panel.
            this.Resized += ConnectionPanelTest_Resized;

            Init();
            MakePanel();
        }

        private void ConnectionPanelTest_Resized(object sender, ResizedEventArgs e)
        {
            Logger.Info($"{GetCurrentOrientation()} w{e.WindowSize.Width} h{e.WindowSize.Height}");
        }

        /// <summary>
        /// Maps the crossArea from a 270-degree screen into landscape coordinates and turns its
        /// edge a quarter turn. Example: Left with start.Y 100 and end.Y 300 becomes Bottom with X
        /// 100 to 300 and both Y values at landscapeHeight.
        /// </summary>
        private void Rotate270()
        {
            Logger.Info($"from: {crossArea.deviceID} {crossArea.direction} {crossArea.start.X} {crossArea.start.Y} {crossArea.end.X} {crossArea.end.Y}");
            // A direction outside the four cases leaves the coordinates untouched and ends as
            // Left.
            var direction = AreaDirection.Left;
            switch (crossArea.direction)
            {
                case AreaDirection.Left:
                    direction = AreaDirection.Bottom;
                    crossArea.start.X = crossArea.start.Y;
                    crossArea.end.X = crossArea.end.Y;
                    crossArea.start.Y = crossArea.end.Y = landscapeHeight;
                    break;
                case AreaDirection.Top:
                    direction = AreaDirection.Left;
                    // Mirrors the X span into a Y span and swaps its ends so start stays below
                    // end. Example: landscapeHeight 1080 and X 200 to 500 give Y 580 to 880 at X
                    // 0.
                    int nStartY = (landscapeHeight - crossArea.end.X);
                    int nEndY = (landscapeHeight - crossArea.start.X);
                    crossArea.start.Y = nStartY;
                    crossArea.end.Y = nEndY;
                    crossArea.start.X = crossArea.end.X = 0;
                    break;
                case AreaDirection.Right:
                    direction = AreaDirection.Top;
                    crossArea.start.X = crossArea.start.Y;
                    crossArea.end.X = crossArea.end.Y;
                    crossArea.start.Y = crossArea.end.Y = 0;
                    break;
                case AreaDirection.Bottom:
                    direction = AreaDirection.Right;
                    // Same mirrored mapping as the Top case, but the segment is pinned to the
                    // right edge at landscapeWidth.
                    int mStartY = (landscapeHeight - crossArea.end.X);
                    int mEndY = (landscapeHeight - crossArea.start.X);
                    crossArea.start.Y = mStartY;
                    crossArea.end.Y = mEndY;
                    crossArea.start.X = crossArea.end.X = landscapeWidth;
                    break;
            }
            crossArea.direction = direction;
            Logger.Info($"to: {crossArea.deviceID} {crossArea.direction} {crossArea.start.X} {crossArea.start.Y} {crossArea.end.X} {crossArea.end.Y}");

        }

        private void Rotate180()
        {
        }

        /// <summary>
        /// Maps the crossArea from a 90-degree screen into landscape coordinates and turns its edge
        /// the other way from Rotate270. Example: Left with Y 100 to 300 and landscapeWidth 1920
        /// becomes Top with X 1620 to 1820 at Y 0.
        /// </summary>
        private void Rotate90()
        {
            Logger.Info($"from: {crossArea.deviceID} {crossArea.direction} {crossArea.start.X} {crossArea.start.Y} {crossArea.end.X} {crossArea.end.Y}");
            var direction = AreaDirection.Left;
            switch (crossArea.direction)
            {
                case AreaDirection.Left:
                    direction = AreaDirection.Top;
                    var xs = landscapeWidth - crossArea.end.Y;
                    var xe = landscapeWidth - crossArea.start.Y;
                    crossArea.start.X = xs;
                    crossArea.end.X = xe;
                    crossArea.start.Y = crossArea.end.Y = 0;
                    break;
                case AreaDirection.Top:
                    direction = AreaDirection.Right;
                    // The X span becomes the Y span unchanged, pinned to the right edge at
                    // landscapeWidth.
                    crossArea.start.Y = crossArea.start.X;
                    crossArea.end.Y = crossArea.end.X;
                    crossArea.start.X = crossArea.end.X = landscapeWidth;
                    break;
                case AreaDirection.Right:
                    direction = AreaDirection.Bottom;
                    var xs2 = landscapeWidth - crossArea.end.Y;
                    var xe2 = landscapeWidth - crossArea.start.Y;
                    crossArea.start.X = xs2;
                    crossArea.end.X = xe2;
                    crossArea.start.Y = crossArea.end.Y = landscapeHeight;
                    break;
                case AreaDirection.Bottom:
                    direction = AreaDirection.Left;
                    crossArea.start.Y = crossArea.start.X;
                    crossArea.end.Y = crossArea.end.X;
                    crossArea.start.X = crossArea.end.X = 0;

                    break;
            }
            crossArea.direction = direction;
            Logger.Info($"to: {crossArea.deviceID} {crossArea.direction} {crossArea.start.X} {crossArea.start.Y} {crossArea.end.X} {crossArea.end.Y}");

        }

        /// <summary>
        /// Asks the event proxy for the current orientation and applies at most one rotate step; 0
        /// degrees and unknown values leave crossArea unchanged. It is called only from Init, so
        /// the area is transformed once per panel.
        /// </summary>
        private void RotationTransform()
        {
            OrientationDegree orientationDegree = EventNotifier.Instance.Proxy.GetOrientationDegree();
            switch (orientationDegree)
            {
                case OrientationDegree.Degree_0:
                    break;
                case OrientationDegree.Degree_90:
                    Rotate90();
                    break;
                case OrientationDegree.Degree_180:
                    Rotate180();
                    break;
                case OrientationDegree.Degree_270:
                    Rotate270();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Orders the landscape sizes so width is the longer side. Example: a profile reporting
        /// 1080 by 1920 gives landscapeWidth 1920 and landscapeHeight 1080, while maxWidth and
        /// maxHeight keep 1080 and 1920. Equal sides are left as they are.
        /// </summary>
        private void Init()
        {
            landscapeWidth = maxWidth = DeviceProfile.Instance.GetLandScapeWidth();
            landscapeHeight = maxHeight = DeviceProfile.Instance.GetLandScapeHeight();
            if (landscapeWidth <= landscapeHeight)
            {
                int tmp = landscapeHeight;
                landscapeHeight = landscapeWidth;
                landscapeWidth = tmp;
            }
            SetTransparency(true);
            BackgroundColor = Color.Transparent;
            SetAcceptFocus(false);

            // Runs last, because both rotate methods read landscapeWidth and landscapeHeight set
            // above.
            RotationTransform();
        }

        /// <summary>
        /// Computes windowInfo, panelInfo and the container unit size from crossArea, the shared
        /// LayoutManager tables and the current orientation; every later layout size comes from
        /// these fields.
        /// </summary>
        private void CaculateWindowSize()
        {
            int posX = crossArea.start.X;
            int posY = crossArea.start.Y;
            int width = crossArea.end.X - crossArea.start.X;
            int height = crossArea.end.Y - crossArea.start.Y;

            AreaDirection direction = crossArea.direction;

            // When several list entries share this deviceID, the last one wins; with no match,
            // crossArea's own direction is kept.
            for (int i = 0; i < LayoutManager.Instance.crossAreaList.Count; i++)
            {
                if (crossArea.deviceID == LayoutManager.Instance.crossAreaList[i].deviceID)
                {
                    // Maintain all panels' direction as the same.
                    direction = LayoutManager.Instance.crossAreaList[i].direction;
                }
            }

            offset = resourceManager.connectionPanelValue.offset;
            Logger.Debug($"{panelThickness}");

            switch (direction)
            {
                case AreaDirection.Right:
                    posX = landscapeWidth - panelThickness - additionalSizeForIcon;
                    width = panelThickness + additionalSizeForIcon;
                    break;
                case AreaDirection.Left:
                    posX = (-panelThickness);
                    width = panelThickness + additionalSizeForIcon;
                    break;
                case AreaDirection.Top:
                    posY = (-panelThickness);
                    height = panelThickness + additionalSizeForIcon;
                    break;
                case AreaDirection.Bottom:
                    posY = landscapeHeight - panelThickness - additionalSizeForIcon;
                    height = panelThickness + additionalSizeForIcon;
                    break;
                default:
                    // Any direction outside the four edges stops panel creation here.
                    throw new InvalidOperationException();
            }


            unitContainerWidth = DisplayMetrics.Instance.PixelToUnit(width);
            unitContainerHeight = DisplayMetrics.Instance.PixelToUnit(height);

            windowInfo = new Rectangle(posX, posY, width, height);
            panelInfo = new Rectangle(posX, posY, width, height);

            // Hashify is indexed by the numeric value of crossArea.direction, not by the direction
            // chosen above. At most 1 makes the panel run the full length of the edge; otherwise
            // the per-device start and length from LayoutManager are used.
            if (LayoutManager.Instance.Hashify[(int)crossArea.direction] <= 1)
            {
                Logger.Info("EXCUSE ME ************************************************************************");
                Logger.Info($"{direction}.");
                if (direction == AreaDirection.Left)
                {
                    // The window is two panel thicknesses plus the icon space across the edge, and
                    // the panel one thickness plus the icon space. Example: thickness 12 and icon
                    // space 40 give a 64-pixel window and a 52-pixel panel.
                    windowInfo.Set(0, 0, panelThickness * 2 + additionalSizeForIcon, maxHeight);
                    panelInfo.Set(0, 0, panelThickness + additionalSizeForIcon, maxHeight);
                }
                else if (direction == AreaDirection.Top)
                {
                    windowInfo.Set(0, 0, maxWidth, panelThickness * 2 + additionalSizeForIcon);
                    panelInfo.Set(0, 0, maxWidth, panelThickness + additionalSizeForIcon);
                }
                else if (direction == AreaDirection.Right)
                {
                    // The window's X is set back from maxWidth by its own width, so its right side
                    // lies on the screen's right edge.
                    windowInfo.Set(maxWidth - (panelThickness * 2 + additionalSizeForIcon), 0, panelThickness * 2 + additionalSizeForIcon, maxHeight);
                    panelInfo.Set(0, 0, panelThickness + additionalSizeForIcon, maxHeight);
                }
                else
                {
                    windowInfo.Set(0, maxHeight - (panelThickness * 2 + additionalSizeForIcon), maxWidth, panelThickness * 2 + additionalSizeForIcon);
                    panelInfo.Set(0, 0, maxWidth, panelThickness + additionalSizeForIcon);
                }
            }
            else
            {
                Logger.Info("EXCUSE ME ************************************************************************");
                // Both lookups are keyed by deviceID and cast, so they need an entry for this
                // device holding a System.Drawing.Point and an int.
                var areaStart = (System.Drawing.Point)LayoutManager.Instance.deviceidto_crossareastart[crossArea.deviceID];
                int panelLength = (int)LayoutManager.Instance.deviceidto_panellength[crossArea.deviceID];
                if (direction == AreaDirection.Left)
                {
                    windowInfo.Set(0, areaStart.Y, panelThickness * 2 + additionalSizeForIcon, panelLength);
                    panelInfo.Set(0, 0, panelThickness + additionalSizeForIcon, panelLength);
                }
                else if (direction == AreaDirection.Top)
                {
                    windowInfo.Set(areaStart.X, 0, panelLength, panelThickness * 2 + additionalSizeForIcon);
                    panelInfo.Set(0, 0, panelLength, panelThickness + additionalSizeForIcon);
                }
                else if (direction == AreaDirection.Right)
                {
                    windowInfo.Set(maxWidth - (panelThickness * 2 + additionalSizeForIcon), areaStart.Y, panelThickness * 2 + additionalSizeForIcon, panelLength);
                    panelInfo.Set(0, 0, panelThickness + additionalSizeForIcon, panelLength);
                }
                else
                {
                    windowInfo.Set(areaStart.X, maxHeight - (panelThickness * 2 + additionalSizeForIcon), panelLength, panelThickness * 2 + additionalSizeForIcon);
                    panelInfo.Set(0, 0, panelLength, panelThickness + additionalSizeForIcon);
                }
            }

            // On a rotated screen the panel's sides are swapped and the container units come from
            // the window's height and width in swapped order. Example: a 64 by 1080 window gives a
            // container width from 1080 pixels and a height from 64.
            if (EventNotifier.Instance.Proxy.GetOrientationDegree() != OrientationDegree.Degree_0)
            {
                TransformToPortrait();
                unitContainerWidth = DisplayMetrics.Instance.PixelToUnit(windowInfo.Height);
                unitContainerHeight = DisplayMetrics.Instance.PixelToUnit(windowInfo.Width);
            }
            else
            {
                unitContainerWidth = DisplayMetrics.Instance.PixelToUnit(windowInfo.Width);
                unitContainerHeight = DisplayMetrics.Instance.PixelToUnit(windowInfo.Height);
            }
            Logger.Debug($"uw {unitContainerWidth} uh {unitContainerHeight}");
        }

        /// <summary>
        /// Swaps panelInfo's width and height and resets its origin to 0,0; windowInfo keeps its
        /// landscape values.
        /// </summary>
        private void TransformToPortrait()
        {
            int tmp = panelInfo.Height;
            panelInfo.Set(0, 0, tmp, panelInfo.Width);
        }

                /// <summary>
                /// CaculateWindowSize must come first, because the window geometry and every Create
                /// method read windowInfo, panelInfo and the container unit sizes it sets.
                /// </summary>
                private void MakePanel()
        {
            CaculateWindowSize();
            Logger.Debug($"{windowInfo.X} {windowInfo.Y} {windowInfo.Width} {windowInfo.Height}");
            WindowPosition = new Position2D(windowInfo.X, windowInfo.Y);
            WindowSize = new Size2D(windowInfo.Width, windowInfo.Height);
            Logger.Debug($"{WindowPosition.X} {WindowPosition.Y} {WindowSize.Width} {WindowSize.Height}");

            Title = "Panel_" + crossArea.ToString();

            CreateContainer();
            CreateBarLayout();
            CreateDeviceIcon();
            CreateDummyLayout();

            // The bar goes on the side nearest the edge: first for Left and Top, last for Right
            // and Bottom, with the spacer on the far side.
            if (originalDirection == AreaDirection.Left ||
                originalDirection == AreaDirection.Top)
            {
                containerLayout.Add(barLayout);
                containerLayout.Add(deviceIconLayout);
                containerLayout.Add(dummyLayout);
            }
            else
            {
                containerLayout.Add(dummyLayout);
                containerLayout.Add(deviceIconLayout);
                containerLayout.Add(barLayout);
            }

            // Layout runs before the unit positions are read, so the captured values are the
            // resting positions. CreateContainerAnimation then moves the parts to their start
            // positions, so it has to come after the capture.
            containerLayout.UpdateLayout();
            
            Add(containerLayout);

             barUnitPosX = barLayout.UnitPositionX;
             barUnitPosY = barLayout.UnitPositionY;
             iconUnitPosX = deviceIconLayout.UnitPositionX;
             iconUnitPosY = deviceIconLayout.UnitPositionY;
             CreateContainerAnimation();
        }
        /// <summary>
        /// Builds the outer layout: horizontal for left and right edges, vertical for top and
        /// bottom, aligned to that edge and centred along it, with no gap between children.
        /// </summary>
        private void CreateContainer()
        {
            Logger.Debug($"{originalDirection}");
            var layoutType = originalDirection switch
            {
                AreaDirection.Left => LayoutTypes.Horizontal,
                AreaDirection.Right => LayoutTypes.Horizontal,
                AreaDirection.Top => LayoutTypes.Vertical,
                AreaDirection.Bottom => LayoutTypes.Vertical,
                _ => throw new InvalidOperationException()
            };
            containerLayout = new Layout(layoutType)
            {
                Name = "ContainerL",
                UnitSizeHeight = unitContainerHeight,
                UnitSizeWidth = unitContainerWidth,
                BackgroundColor = Color.Transparent,
                LayoutParam = new FluxLayoutParam
                {
                    Align = originalDirection switch
                    {
                        AreaDirection.Left => Aligns.VCenter | Aligns.Left,
                        AreaDirection.Right => Aligns.VCenter | Aligns.Right,
                        AreaDirection.Top => Aligns.HCenter | Aligns.Top,
                        AreaDirection.Bottom => Aligns.HCenter | Aligns.Bottom,
                        _ => throw new InvalidOperationException("invalid direction")
                    },
                    ItemGap = 0
                }
            };
        }

        

        /// <summary>
        /// Builds both animations and moves the bar and icon to their off-edge start positions, so
        /// the panel stays hidden until Show plays the in-animation. Example for Left: the bar
        /// starts at -3 units and the icon at -9, and both slide to their captured X.
        /// </summary>
        private void CreateContainerAnimation()
        {
            containerInAnimation = new FluxAnimation(containerInDuration)
            {
                DefaultAlphaFunction = new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseOutBack)
            };
            containerInAnimation.Finished += ContainerInAnimation_Finished;

            containerOutAnimation = new FluxAnimation(containerOutDuration)
            {
                DefaultAlphaFunction = new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseOut)
            };
            containerOutAnimation.Finished += ContainerOutAnimation_Finished;

            // Clear and create a new animation
            containerInAnimation.Clear();

            // Construct new animation based on value of direction
            switch (originalDirection)
            {
                case AreaDirection.Left:
                    barLayout.UnitPositionX = -panelUnitThickness;
                    deviceIconLayout.UnitPositionX = -iconUnitWidth;
                    containerInAnimation.AnimateTo(barLayout, nameof(barLayout.UnitPositionX), barUnitPosX, containerInStartTime, containerInPauseTime);
                    containerInAnimation.AnimateTo(deviceIconLayout, nameof(deviceIconLayout.UnitPositionX), iconUnitPosX, containerInStartTime, containerInPauseTime);
                    break;
                case AreaDirection.Right:
                    // On the far edges the parts start one whole container length away, at the
                    // container's width or height in units.
                    barLayout.UnitPositionX = unitContainerWidth;
                    deviceIconLayout.UnitPositionX = unitContainerWidth;
                    containerInAnimation.AnimateTo(barLayout, nameof(barLayout.UnitPositionX), barUnitPosX, containerInStartTime, containerInPauseTime);
                    containerInAnimation.AnimateTo(deviceIconLayout, nameof(deviceIconLayout.UnitPositionX), iconUnitPosX, containerInStartTime, containerInPauseTime);
                    break;
                case AreaDirection.Top:
                    barLayout.UnitPositionY = -panelUnitThickness;
                    deviceIconLayout.UnitPositionY = -iconUnitWidth;
                    containerInAnimation.AnimateTo(barLayout, nameof(barLayout.UnitPositionY), barUnitPosY, containerInStartTime, containerInPauseTime);
                    containerInAnimation.AnimateTo(deviceIconLayout, nameof(deviceIconLayout.UnitPositionY), iconUnitPosY, containerInStartTime, containerInPauseTime);
                    break;
                case AreaDirection.Bottom:
                    barLayout.UnitPositionY = unitContainerHeight;
                    deviceIconLayout.UnitPositionY = unitContainerHeight;
                    containerInAnimation.AnimateTo(barLayout, nameof(barLayout.UnitPositionY), barUnitPosY, containerInStartTime, containerInPauseTime);
                    containerInAnimation.AnimateTo(deviceIconLayout, nameof(deviceIconLayout.UnitPositionY), iconUnitPosY, containerInStartTime, containerInPauseTime);
                    break;
            }
        }

        

        /// <summary>
        /// Chains the two animations: the out-animation is composed only once the in-animation has
        /// ended, then played at once.
        /// </summary>
        private void ContainerInAnimation_Finished(object sender, EventArgs e)
        {
            ComposeOutAnimation();

            containerOutAnimation.Play();
        }

        /// <summary>
        /// Ending the out-animation is what removes the window; without it the faded panel would
        /// stay.
        /// </summary>
        private void ContainerOutAnimation_Finished(object sender, EventArgs e)
        {
            Destroy();
        }

        /// <summary>
        /// Builds the slide-out as relative moves toward the edge plus a fade. The icon travels
        /// iconUnitWidth plus two panel thicknesses, 9 + 3 × 2 = 15 units, and the bar 3 units.
        /// </summary>
        private void ComposeOutAnimation()
        {
            containerOutAnimation.Clear();
            int distanceOfIcon = iconUnitWidth + panelUnitThickness * 2;

            switch (originalDirection)
            {
                case AreaDirection.Left:
                    // Resetting to the captured resting positions makes the relative moves below
                    // start from a known place.
                    barLayout.UnitPositionX = barUnitPosX;
                    deviceIconLayout.UnitPositionX = iconUnitPosX;
                    containerOutAnimation.AnimateBy(barLayout, nameof(barLayout.UnitPositionX), -panelUnitThickness, 0, containerOutDuration);
                    containerOutAnimation.AnimateBy(deviceIconLayout, nameof(deviceIconLayout.UnitPositionX), -distanceOfIcon, 0, containerOutDuration);
                    break;
                case AreaDirection.Right:
                    barLayout.UnitPositionX = barUnitPosX;
                    deviceIconLayout.UnitPositionX = iconUnitPosX;
                    containerOutAnimation.AnimateBy(barLayout, nameof(barLayout.UnitPositionX), panelUnitThickness, 0, containerOutDuration);
                    containerOutAnimation.AnimateBy(deviceIconLayout, nameof(deviceIconLayout.UnitPositionX), distanceOfIcon, 0, containerOutDuration);
                    break;
                case AreaDirection.Top:
                    barLayout.UnitPositionY = barUnitPosY;
                    deviceIconLayout.UnitPositionY = iconUnitPosY;
                    containerOutAnimation.AnimateBy(barLayout, nameof(barLayout.UnitPositionY), -panelUnitThickness, 0, containerOutDuration);
                    containerOutAnimation.AnimateBy(deviceIconLayout, nameof(deviceIconLayout.UnitPositionY), -distanceOfIcon, 0, containerOutDuration);
                    break;
                case AreaDirection.Bottom:
                    barLayout.UnitPositionY = barUnitPosY;
                    deviceIconLayout.UnitPositionY = iconUnitPosY;
                    containerOutAnimation.AnimateBy(barLayout, nameof(barLayout.UnitPositionY), panelUnitThickness, 0, containerOutDuration);
                    containerOutAnimation.AnimateBy(deviceIconLayout, nameof(deviceIconLayout.UnitPositionY), distanceOfIcon, 0, containerOutDuration);
                    break;
            }
            // Moving opacity by minus its current value ends it at 0, linearly, starting partway
            // into the out-animation.
            containerOutAnimation.AnimateBy(containerLayout, "Opacity", -1.0f * containerLayout.Opacity, containerOutStartTime, containerOutDuration, new AlphaFunction(AlphaFunction.BuiltinFunctions.Linear));
        }


        /// <summary>
        /// Returns a size that is thickness units across the edge and the panel's length along it,
        /// converted from panelInfo pixels. The axis is chosen by originalDirection, while
        /// panelInfo was shaped by the placement direction and possibly swapped.
        /// </summary>
        private UnitSize GetBarLikeUnitSize(int thickness)
        {
            return originalDirection switch
            {
                AreaDirection.Left => new UnitSize(thickness, DisplayMetrics.Instance.PixelToUnit(panelInfo.Height)),
                AreaDirection.Right => new UnitSize(thickness, DisplayMetrics.Instance.PixelToUnit(panelInfo.Height)),
                AreaDirection.Top => new UnitSize(DisplayMetrics.Instance.PixelToUnit(panelInfo.Width), thickness),
                AreaDirection.Bottom => new UnitSize(DisplayMetrics.Instance.PixelToUnit(panelInfo.Width), thickness),
                _ => throw new InvalidOperationException()
            };
        }


        /// <summary>
        /// The 2-unit bar is drawn inside a 3-unit transparent slot aligned to the bottom; its
        /// colour, opacity and corner radius come from the resource manager's connection panel
        /// values.
        /// </summary>
        private void CreateBarLayout()
        {
            uint color = resourceManager.connectionPanelValue.bottomColor;
            float cornerRadius = resourceManager.connectionPanelValue.bottomCornerRadius;
            float opacity = resourceManager.connectionPanelValue.bottomOpacity;

            bar = new ImageBox
            {
                Name = $"bar_{GetHashCode()}",
                UnitSize = GetBarLikeUnitSize(barUnitThickness),
                CornerRadius = new Vector4(cornerRadius, cornerRadius, cornerRadius, cornerRadius),
                BackgroundColor = Utility.Hex2Color(color, opacity)
            };

            barLayout = new Layout(LayoutTypes.Relative)
            {
                Name = "BarL",
                UnitSize = GetBarLikeUnitSize(panelUnitThickness),
                BackgroundColor = Color.Transparent,
                LayoutParam = new FluxLayoutParam() { Align = Aligns.Bottom },
            };
            barLayout.Add(bar);

            barLayout.UpdateLayout();
        }

        /// <summary>
        /// Transparent spacer as large as the bar slot, filling the container's far side.
        /// </summary>
        private void CreateDummyLayout()
        {
            dummyLayout = new Layout(LayoutTypes.Relative)
            {
                Name = "DummyL",
                UnitSize = GetBarLikeUnitSize(panelUnitThickness),
                BackgroundColor = Color.Transparent,
            };
        }

        /// <summary>
        /// The icon slot is iconUnitWidth across the edge and the panel's length along it. The 9 by
        /// 9 icon image takes the bar's colour and opacity as its background.
        /// </summary>
        private void CreateDeviceIcon()
        {
            deviceIconLayout = new Layout(LayoutTypes.Relative)
            {
                Name = "DeviceIconL",
                BackgroundColor = Color.Transparent,
                UnitSize = originalDirection switch
                {
                    AreaDirection.Left => new UnitSize(iconUnitWidth, DisplayMetrics.Instance.PixelToUnit(panelInfo.Height)),
                    AreaDirection.Right => new UnitSize(iconUnitWidth, DisplayMetrics.Instance.PixelToUnit(panelInfo.Height)),
                    AreaDirection.Top => new UnitSize(DisplayMetrics.Instance.PixelToUnit(panelInfo.Width), iconUnitWidth),
                    AreaDirection.Bottom => new UnitSize(DisplayMetrics.Instance.PixelToUnit(panelInfo.Width), iconUnitWidth),
                    _ => throw new InvalidOperationException()
                },
                LayoutParam = new FluxLayoutParam() { Align = Aligns.Bottom },
            };

            uint color = resourceManager.connectionPanelValue.bottomColor;
            float opacity = resourceManager.connectionPanelValue.bottomOpacity;

            // Half the icon's pixel side, so the corners make a circle; for example 36 pixels give
            // a radius of 18.
            int radius = DisplayMetrics.Instance.UnitToPixel(iconUnitWidth) >> 1;
            deviceIcon = new ImageBox
            {
                Name = $"deviceicon_{GetHashCode()}",
                UnitSize = new UnitSize(iconUnitWidth, iconUnitWidth),
                ResourceUrl = resourceManager.GetConnectionIconPath(deviceType),
                UnitPadding = (ushort)resourceManager.connectionPanelValue.unitPadding,
                CornerRadius = new Vector4(radius, radius, radius, radius),
                BackgroundColor = Utility.Hex2Color(color, opacity)
            };

            deviceIconLayout.Add(deviceIcon);

            deviceIconLayout.UpdateLayout();
        }

        /// <summary>
        /// Works only after the constructor has built the animations; the in-animation is started
        /// just before the window is shown.
        /// </summary>
        public void Show()
        {
             containerInAnimation.Play();
            base.Show();
        }

        /// <summary>
        /// Runs only when disposing is true. Errors while tearing down the view chain are logged
        /// and swallowed, so base.Dispose is still reached.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (containerInAnimation != null)
                {
                    containerInAnimation.Dispose();
                    containerOutAnimation.Dispose();
                    containerInAnimation = null;
                    containerOutAnimation = null;
                }

                try
                {
                    UtilHelper.DisposeViewChain(containerLayout);
                    containerLayout = null;
                }
                catch (Exception e)
                {
                    Logger.Error($"whild disposing view chain: {e}");
                }

                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Disposes the window and then destroys it; the out-animation's Finished handler calls
        /// this.
        /// </summary>
        public void Destroy()
        {
            base.Dispose();
            base.Destroy();
        }
    }
}
