// Stand-in for the CoBA business-plug-in interface's widget shown beside the view.
namespace Tizen.TV.Service.CoBA.BPI
{
    public class ExternalWidget
    {
    }
}
