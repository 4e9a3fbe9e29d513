// Stand-in for the view-plug-in framework's NewPageModel.
namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class NewPageModel
    {
    }
}
