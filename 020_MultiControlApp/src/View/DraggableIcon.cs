/*
 * An image view that the user drags around inside its parent view, sized as a fraction of the
 * device bounds. The touch handler converts each touch point into parent-relative coordinates and
 * moves the icon there on press and on motion. Hover and wheel events are only logged. All three
 * handlers return true, marking each event as consumed.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using MultiControlApp.Common;
using MultiControlApp.Data;

namespace MultiControlApp.View
{
    class DraggableIcon : ImageView
    {
        private DeviceInformation deviceInformation;
        public DraggableIcon(string name, DeviceInformation deviceInfo, string resource, int x, int y)
        {
            Name = name;
            deviceInformation = deviceInfo;
            // Integer division drops any remainder: if RIGHT minus LEFT is 720 and the ratio casts
            // to 10, the width is 72.
            int width = (deviceInformation.RIGHT - deviceInformation.LEFT) / (int)ViewInformation.iconRatio;
            int height = (deviceInformation.BOTTOM - deviceInformation.TOP) / (int)ViewInformation.iconRatio;
            Size2D = new Tizen.NUI.Size2D(width, height);
            Position2D = new Tizen.NUI.Position2D(x, y);
            ResourceUrl = resource;
            BackgroundColor = Tizen.NUI.Color.Transparent;
            // Position2D places the icon's pivot point rather than its top-left corner, so the
            // icon sits relative to the finger by its pivot.
            PositionUsesPivotPoint = true;

            TouchEvent += this.DragableViewTouchEvent;
            HoverEvent += this.DragableViewHoverEvent;
            WheelEvent += this.DragableViewWheelEvent;
        }

        private bool DragableViewTouchEvent( object source, TouchEventArgs e)
        {
            PointStateType pointStateType = e.Touch.GetState(0);
            // Both the source and its parent are cast to ImageView, so a parent of any other view
            // type makes this cast throw.
            var parent = (ImageView)((ImageView)source).GetParent();
            // Subtracting the parent's screen position gives parent-local coordinates: a touch at
            // screen X 300 over a parent at X 100 yields 200.
            float offsetX = e.Touch.GetScreenPosition(0).X - parent.ScreenPosition.X;
            float offsetY = e.Touch.GetScreenPosition(0).Y - parent.ScreenPosition.Y;

            // Casting to int truncates the fractional part of the offsets.
            var position = new Position2D((int)offsetX, (int)offsetY);

            Logger.Error($"{source.GetType()} {e.Touch.GetScreenPosition(0).X} {e.Touch.GetScreenPosition(0).Y} {parent.Name} {parent.ScreenPosition.X} {parent.ScreenPosition.Y} ");

            switch ( pointStateType )
            {
                case PointStateType.Down:
                    Logger.Debug("TouchEvent Down");
                    this.Position2D = position;
                    break;
                // Release leaves the icon at its last Down or Motion position.
                case PointStateType.Finished:
                    Logger.Error( "TouchEvent Finished" );
                    break;
                case PointStateType.Motion:
                    this.Position2D = position;
                    Logger.Error($"TouchEvent Motion {position.X}, {position.Y}");
                    
                    break;
                default:
                    break;
            }

            // Returning true consumes the touch so it does not propagate further.
            return true;
        }

        private bool DragableViewHoverEvent(object source, HoverEventArgs e)
        {
            Logger.Error("");
            PointStateType pointStateType = e.Hover.GetState(0);
            switch ( pointStateType )
            {
                case PointStateType.Down:
                    Logger.Error("View HoverEvent Down");
                    break;
                case PointStateType.Finished:
                    Logger.Error("View HoverEvent Finished");
                    break;
                case PointStateType.Leave:
                    Logger.Error("View HoverEvent Leave");
                    break;
                case PointStateType.Motion:
                    Logger.Error("View HoverEvent Motion");
                    break;
                default:
                    break;
            }

            return true;
        }
        private bool DragableViewWheelEvent(object source, WheelEventArgs e)
        {
            // Only the wheel's Z value is logged; the icon does not move or resize.
            Logger.Error("View Wheel " + e.Wheel.Z );
            return true;
        }
    }
}
