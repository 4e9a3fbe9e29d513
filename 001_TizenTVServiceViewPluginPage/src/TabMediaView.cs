/*
 * A MediaView whose only addition is a TabMediaView log tag carrying the instance serial.
 */
namespace Tizen.TV.Service.ViewPlugin.Page
{
    public class TabMediaView : MediaView
    {
        public TabMediaView(MultiViewModel vm): base(vm) 
        {
            LogTag = $"[TabMediaView_{Serial}]";
        }
    }
}
