// Stand-in for the view-plug-in framework's Description.
namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class Description
    {
    }
}
