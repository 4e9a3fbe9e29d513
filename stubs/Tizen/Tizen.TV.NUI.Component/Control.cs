// Stand-in for the TV NUI control base and its linear list adapter.
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI.Component
{
    public class Control : View
    {
    }

    public class LinearBridge
    {
    }
}
