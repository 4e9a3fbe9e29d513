// Stand-in for GLib's main context (GLibSharp): a thread's default context for its sources.
namespace GLib
{
    public class MainContext
    {
        public void PushThreadDefault()
        {
        }

        public void PopThreadDefault()
        {
        }
    }
}
