// Stand-in for the view-plug-in framework's RequestModeData.
namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class RequestModeData
    {
    }
}
