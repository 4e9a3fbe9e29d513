// Stand-in for the platform's CoreUIApplication: adds OnResume and OnPause to the lifecycle.
namespace Tizen.Applications
{
    public class CoreUIApplication : CoreApplication
    {
        private bool resumed;

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        internal override void HostResume()
        {
            if (resumed) return;
            resumed = true;
            OnResume();
        }

        internal override void HostPause()
        {
            if (!resumed) return;
            resumed = false;
            OnPause();
        }
    }
}
