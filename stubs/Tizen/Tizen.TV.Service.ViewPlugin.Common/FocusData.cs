// Stand-in for the view-plug-in framework's FocusData.
namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class FocusData
    {
    }
}
