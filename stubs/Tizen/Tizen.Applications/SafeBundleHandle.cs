// Stand-in for the platform's handle of a native bundle: it points at the stand-in Bundle.
namespace Tizen.Applications
{
    public class SafeBundleHandle
    {
        internal Bundle Owner { get; }

        internal SafeBundleHandle(Bundle owner)
        {
            Owner = owner;
        }
    }
}
