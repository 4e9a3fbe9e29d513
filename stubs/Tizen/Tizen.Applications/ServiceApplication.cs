// Stand-in for the platform's ServiceApplication: a program without a window; its run prints no view tree.
namespace Tizen.Applications
{
    public class ServiceApplication : CoreApplication
    {
        /// <summary>Ends the run; the platform does not start the service again.</summary>
        public void ExitWithoutRestarting()
        {
            Log.Write("I", "APPLICATION", "ExitWithoutRestarting");
            Exit();
        }
    }
}
