/*
 * Makes QR codes with the platform barcode generator, using UTF-8 mode, medium error correction
 * and version 8 in both methods. One writes a PNG file of the given width and height to a path;
 * the other returns the generated image bytes in memory.
 */
using System;
using Tizen.Multimedia.Vision;

namespace com.quavilor.tv.CSBilling.Core
{
    public static class QRCodeUtil
    {
        public static void CreateQRCodeImage(string qrMessage, string qrOutputPath, int width, int height)
        {
            BillingLogger.Info("qrMessage : " + qrMessage + ", baseImage : " +  qrOutputPath);
            try
            {
                QrConfiguration conf = new QrConfiguration(QrMode.Utf8, ErrorCorrectionLevel.Medium, 8);
                BarcodeImageConfiguration imageConf = new BarcodeImageConfiguration(width, height, qrOutputPath, BarcodeImageFormat.Png);
                // Errors are logged and swallowed, so the caller gets no sign of whether the file
                // was written.
                BarcodeGenerator.GenerateImage(qrMessage, conf, imageConf);
            }
            catch (System.Exception e)
            {
                BillingLogger.Err(e.Message + " : " + e.StackTrace);
            }
        }

        public static byte[] CreateQRCodeImageBuffer(string qrUrl)
        {
            BillingLogger.Info("qrUrl = " + qrUrl);
            try {
                QrConfiguration conf = new QrConfiguration(QrMode.Utf8, ErrorCorrectionLevel.Medium, 8);
                MediaVisionSource source = BarcodeGenerator.GenerateSource(qrUrl, conf);
                // The source buffer is copied into a new array. Width and height are only logged,
                // so a caller must know the image size by other means. A failure gives null.
                byte[] destination = new byte[source.Buffer.Length];
                source.Buffer.CopyTo(destination, 0, source.Buffer.Length);
                BillingLogger.Info($"{destination.Length} : {source.Width} {source.Height}");
                return destination;
            }
            catch(Exception e) {
                BillingLogger.Err(e.Message + " : " + e.StackTrace);
            }
            return null;
        }
    }


}
