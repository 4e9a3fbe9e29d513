// Stand-in for NUI's Position2D.
namespace Tizen.NUI
{
    public class Position2D
    {
        public Position2D()
        {
        }

        /// <summary>
        /// Dispose does nothing here, unlike NUI, which frees the native object.
        /// </summary>
        public void Dispose()
        {
        }

        public Position2D(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; set; }
        public int Y { get; set; }
    }
}
