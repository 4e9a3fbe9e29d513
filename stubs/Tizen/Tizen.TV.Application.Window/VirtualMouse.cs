// Stand-in for the platform's virtual mouse device: each injected move, button and wheel step is
// written to the log ("VIRTUALMOUSE"); releasing the left button ends a drag in progress.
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
            if (button == ButtonType.Left && action == ActionType.Up) Tizen.NUI.DragAndDrop.Instance.EndDrag();
        }

        public void Wheel(int delta)
        {
            Log.Write("I", "VIRTUALMOUSE", "wheel " + delta);
        }
    }
}
