/*
 * Links two NUI views for keyboard focus in a given direction, and by default links them back in
 * the opposite direction. When Utils.ReverseOSD.IsReverseOSD() is true, Left and Right are swapped
 * first, while Up and Down stay as given. A null source or target is logged, and nothing changes.
 */
using com.quavilor.tv.CSBilling.Core;
using Tizen.NUI.BaseComponents;
namespace com.quavilor.tv.CSBilling
{
    internal class FocusController
    {

        public static void SetNextFocusRule(View source, View.FocusDirection direction, View target, bool bSetReverse = true)
        {
            BillingLogger.Start();
            if (null == source)
            {
                BillingLogger.Err("source view is null");
                return;
            }

            if (null == target)
            {
                BillingLogger.Err("target view is null");
                return;
            }

            // Both the forward and the reverse link use this adjusted direction. With reverse OSD
            // on, Left sets source.RightFocusableView to target, and the reverse step sets
            // target.LeftFocusableView to source.
            View.FocusDirection real_direction = direction;
            if (Utils.ReverseOSD.IsReverseOSD())
            {
                switch (direction)
                {
                    case View.FocusDirection.Left:
                        real_direction = View.FocusDirection.Right;
                        break;
                    case View.FocusDirection.Right:
                        real_direction = View.FocusDirection.Left;
                        break;
                }
            }

            switch (real_direction)
            {
                case View.FocusDirection.Left:
                    source.LeftFocusableView = target;
                    break;
                case View.FocusDirection.Right:
                    source.RightFocusableView = target;
                    break;
                case View.FocusDirection.Up:
                    source.UpFocusableView = target;
                    break;
                case View.FocusDirection.Down:
                    source.DownFocusableView = target;
                    break;
            }

            // The reverse link points from target back to source on the opposite side, so moving
            // focus and then moving back returns to the source view.
            if (bSetReverse)
            {
                BillingLogger.Info("Set reverse rule");
                switch (real_direction)
                {
                    case View.FocusDirection.Left:
                        target.RightFocusableView = source;
                        break;
                    case View.FocusDirection.Right:
                        target.LeftFocusableView = source;
                        break;
                    case View.FocusDirection.Up:
                        target.DownFocusableView = source;
                        break;
                    case View.FocusDirection.Down:
                        target.UpFocusableView = source;
                        break;
                }
            }
        }

    }


}
