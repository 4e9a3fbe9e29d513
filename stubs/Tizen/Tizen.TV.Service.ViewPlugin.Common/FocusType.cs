// Stand-in for the view-plug-in framework's FocusType.
namespace Tizen.TV.Service.ViewPlugin.Common
{
    public enum FocusType
    {
    }
}
