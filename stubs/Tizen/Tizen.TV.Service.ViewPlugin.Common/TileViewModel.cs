// Stand-in for the view-plug-in framework's TileViewModel.
namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class TileViewModel
    {
    }
}
