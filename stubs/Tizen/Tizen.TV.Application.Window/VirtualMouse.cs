// Stand-in for the platform's virtual mouse device: each injected move, button and wheel step is
// written to the log ("VIRTUALMOUSE").
namespace Tizen.TV.Application.Window
{
    public enum ActionType
    {
        Down,
        Up,
        KeyDown,
        KeyUp,
    }

    public enum ButtonType
    {
        Left,
        Right,
        Middle,
    }

    public class VirtualMouse
    {
        public VirtualMouse(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public void Move(int x, int y, int count)
        {
            Log.Write("I", "VIRTUALMOUSE", "move " + x + " " + y);
        }

        public void Send(ButtonType button, ActionType action)
        {
            Log.Write("I", "VIRTUALMOUSE", "button " + button + " " + action);
        }

        public void Wheel(int delta)
        {
            Log.Write("I", "VIRTUALMOUSE", "wheel " + delta);
        }
    }
}
