// Stand-in for the TV UI framework's plate (a component's background element).
namespace Tizen.TV.FLUX.Component
{
    public class UIPlate : ComponentBase
    {
        public string PlateType { get; set; }

        public ComponentState States { get; } = new ComponentState();
        public bool BackgroundStrokeColorVisible { get; set; }
        public string ThemeBackgroundPlaneColorPreset { get; set; }
        public bool RoundCornerEnabled { get; set; }

        public void UpdateStateProperty(string state, string property, object value) => States.ChangeStatePropertyValue(state, property, value);
    }
}
