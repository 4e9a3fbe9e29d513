// Stand-in for the TV NUI scroll bar.
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    public class ScrollBar : View
    {
    }
}
