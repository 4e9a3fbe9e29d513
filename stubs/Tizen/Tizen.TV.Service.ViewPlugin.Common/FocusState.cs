// Stand-in for the view-plug-in framework's FocusState.
namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class FocusState
    {
    }
}
