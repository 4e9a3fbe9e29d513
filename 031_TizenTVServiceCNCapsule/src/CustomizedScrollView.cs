/*
 * Vertical scroll view that hands key presses and child-reveal requests to the base ScrollView.
 * GetScrollAmount sets how far each Up or Down scroll moves the content: steps of scrollStep that
 * never run past either end.
 */
using System;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.TV.NUI.Component;

namespace Tizen.TV.Service.CNCapsule
{
    public class CustomizedScrollView: ScrollView
    {
        /// <summary>
        /// Distance moved per scroll, in the same units as the content's PositionY and SizeHeight;
        /// the constructor sets it to 40.
        /// </summary>
        public int scrollStep;

        public EventHandler<EventArgs> scrollFinishedEventHandler;
        /// <summary>
        /// Subscriptions go into the public scrollFinishedEventHandler field, so any holder of that
        /// field can also invoke or replace them.
        /// </summary>
        public event EventHandler<EventArgs> ScrollFinished_
        {
            add
            {
                scrollFinishedEventHandler += value;
            }

            remove
            {
                scrollFinishedEventHandler -= value;
            }
        }

        public CustomizedScrollView() : base("Vertical") 
        {
            scrollStep = 40;        // set default value
        }

        public override bool OnKey(Key key)
        {
            Logger.Log();
            base.OnKey(key);

            // Returns false after the base handling whatever it did, so the key is reported as not
            // consumed.
            return false;
        }

        public void RequestChildOnScreen(FluxView child, bool flagMotion = false)
        {
            Logger.Log();
            base.RequestChildOnScreen(child, false);
        }

        /// <summary>
        /// Down returns -scrollStep while the content's bottom, PositionY plus SizeHeight, lies
        /// past the view's height: content 300 high at -100 in a 150 view gives 200 &gt; 150, so
        /// (0, -40). Up returns a full step while PositionY stays at or below 0, else exactly
        /// -PositionY: at -25, -25 + 40 = 15 &gt; 0, so (0, 25). Null means no scroll.
        /// </summary>
        protected override Vector2 GetScrollAmount(string direction, View content)
        {
            Logger.Log("content.SizeHeight " + content.SizeHeight);
            Logger.Log("content.PositionY " + content.PositionY);
            Logger.Log("SizeHeight " + SizeHeight);
            if (direction == "Down")
            {
                if (content.SizeHeight + content.PositionY > SizeHeight)
                {
                    return new Vector2(0, -scrollStep);
                }
                else
                {
                    return null;
                }
            }
            else if (direction == "Up")
            {
                if (content.PositionY < 0)
                {
                    if (content.PositionY + scrollStep <= 0)
                        return new Vector2(0, scrollStep);
                    else
                        return new Vector2(0, -content.PositionY);
                }
                else
                    return null;
            }
            else
                return null;
        }
    }
}
