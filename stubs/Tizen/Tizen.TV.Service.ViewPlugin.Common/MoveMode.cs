// Stand-in for the view-plug-in framework's MoveMode.
namespace Tizen.TV.Service.ViewPlugin.Common
{
    public enum MoveMode
    {
    }
}
