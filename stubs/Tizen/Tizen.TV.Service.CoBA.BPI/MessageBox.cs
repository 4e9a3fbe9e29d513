// Stand-in for the CoBA business-plug-in interface's message box request.
namespace Tizen.TV.Service.CoBA.BPI
{
    public class MessageBox
    {
    }
}
