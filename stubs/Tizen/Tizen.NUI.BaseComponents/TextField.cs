// Stand-in for NUI's TextField: its text shows in the printed tree.
namespace Tizen.NUI.BaseComponents
{
    public class TextField : View
    {
        public string Text { get; set; } = "";

        internal override string TreeText => Text;
    }
}
