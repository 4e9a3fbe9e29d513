// Stand-in for the platform's barcode generator: the request (text, QR settings, target file) is
// written to the log; no image is drawn or written.
namespace Tizen.Multimedia.Vision
{
    public enum BarcodeImageFormat
    {
        Bmp,
        Jpeg,
        Png,
    }

    public enum QrMode
    {
        Numeric,
        AlphaNumeric,
        Byte,
        Utf8,
    }

    public enum ErrorCorrectionLevel
    {
        Low,
        Medium,
        Quartile,
        High,
    }

    public class BarcodeImageConfiguration
    {
        public BarcodeImageConfiguration(int width, int height, string path, BarcodeImageFormat imageFormat)
        {
            Width = width;
            Height = height;
            Path = path;
            Format = imageFormat;
        }

        public int Width { get; }
        public int Height { get; }
        public string Path { get; }
        public BarcodeImageFormat Format { get; }
    }

    public class QrConfiguration
    {
        public QrConfiguration(QrMode qrMode, ErrorCorrectionLevel ecc, int version)
        {
            Mode = qrMode;
            ErrorCorrectionLevel = ecc;
            Version = version;
        }

        public QrMode Mode { get; }
        public ErrorCorrectionLevel ErrorCorrectionLevel { get; }
        public int Version { get; }
    }

    public static class BarcodeGenerator
    {
        public static void GenerateImage(string message, QrConfiguration qrConfig, BarcodeImageConfiguration imageConfig)
        {
            Log.Write("I", "BARCODE", "qr " + message + " -> " + imageConfig.Path + " " + imageConfig.Width + "x" + imageConfig.Height);
        }
    }
}
