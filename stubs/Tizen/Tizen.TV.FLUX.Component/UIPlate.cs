// Stand-in for the TV UI framework's plate (a component's background).
namespace Tizen.TV.FLUX.Component
{
    public class UIPlate : Component
    {
        public bool BackgroundStrokeColorVisible { get; set; }
    }
}
