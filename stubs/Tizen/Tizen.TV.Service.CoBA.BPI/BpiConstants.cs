// Stand-in for the CoBA business-plug-in interface's constants.
namespace Tizen.TV.Service.CoBA.BPI
{
    public static class BpiConstants
    {
        /// <summary>The tag a component names itself by in requests to the platform.</summary>
        public const string BPI_COMPONENT_TAG = "BPI_COMPONENT";
    }
}
