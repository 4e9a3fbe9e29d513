// Stand-in for NUI's wheel (mouse wheel) event data; no wheel events come in here.
namespace Tizen.NUI
{
    public class Wheel
    {
        public int Z { get; set; }
    }
}
