// Stand-in for the TV UI framework's component set-up: nothing to load here.
namespace Tizen.TV.FLUX.Component
{
    public static class ComponentEntry
    {
        public static void Initialize()
        {
        }

        public static void CleanUp()
        {
        }

        public static void PreInitializeAsync()
        {
        }
    }
}
