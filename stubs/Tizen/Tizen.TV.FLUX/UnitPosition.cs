// Stand-in for the TV UI framework's grid unit position.
namespace Tizen.TV.FLUX
{
    public class UnitPosition
    {
        public UnitPosition(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; set; }
        public int Y { get; set; }
    }
}
