// Stand-in for the view-plug-in framework's Pagination.
namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class Pagination
    {
    }
}
