// Stand-in for the view-plug-in framework's focus state of a page part: its kind of focus.
namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class FocusState
    {
        public FocusType Type { get; }

        public FocusState(FocusType type)
        {
            Type = type;
        }
    }
}
