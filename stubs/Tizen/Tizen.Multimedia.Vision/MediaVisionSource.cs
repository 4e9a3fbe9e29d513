// Stand-in for a media vision source: an image buffer of the given size (no pixels are drawn here).
namespace Tizen.Multimedia.Vision
{
    public class MediaVisionSource
    {
        public MediaVisionSource() : this(new byte[0], 0, 0)
        {
        }

        public MediaVisionSource(byte[] buffer, uint width, uint height)
        {
            Buffer = new MediaVisionBuffer(buffer);
            Width = width;
            Height = height;
        }

        public MediaVisionBuffer Buffer { get; }
        public uint Width { get; }
        public uint Height { get; }
    }

    public class MediaVisionBuffer
    {
        private readonly byte[] data;

        internal MediaVisionBuffer(byte[] data)
        {
            this.data = data;
        }

        public int Length => data.Length;

        public void CopyTo(byte[] destination, int startIndex, int length) => global::System.Array.Copy(data, 0, destination, startIndex, length);
    }
}
