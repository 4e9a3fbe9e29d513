// Stand-in for the CoBA core's menu item of a component element: its title, enabled state and the
// time its selection may take to load; Update and OnSelected are the item's own.
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.CoBA.Core.Util
{
    public class CommonMenuItem : MenuItem
    {
        public int SelectLoadingTime { get; set; }

        public override void OnSelected()
        {
            Log.Write("I", "MENU", "selected " + Title);
        }
    }
}
