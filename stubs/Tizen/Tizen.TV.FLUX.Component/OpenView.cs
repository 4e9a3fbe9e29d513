// Stand-in for the TV UI framework's open view container.
namespace Tizen.TV.FLUX.Component
{
    public class OpenView : Component
    {
        public OpenView(string preset = "")
        {
            Preset = preset;
        }
    }
}
