// Stand-in for the CoBA service library's web app service client: made once at start, nothing to connect to here.
namespace Tizen.TV.Service.CoBA.Common
{
    public class WebAppCommon
    {
    }
}
