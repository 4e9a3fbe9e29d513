// Stand-in for the TV UI framework's plate (a component's background).
namespace Tizen.TV.FLUX.Component
{
    public class UIPlate : Component
    {
        public bool BackgroundStrokeColorVisible { get; set; }
// Stand-in for the TV UI framework's plate (a component's background element).
namespace Tizen.TV.FLUX.Component
{
    public class UIPlate : ComponentBase
    {
        public ComponentState States { get; } = new ComponentState();

        public void UpdateStateProperty(string state, string property, object value) => States.ChangeStatePropertyValue(state, property, value);
    }
}
