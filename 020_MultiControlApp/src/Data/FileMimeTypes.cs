/*
 * Translates between drag-and-drop data-type labels such as TEXT or FILE and MIME strings, and
 * from MIME types or extensions to file extensions or MIME types for images, document formats and
 * videos. Each method compares its input against fixed strings in order, takes the first match and
 * logs the input and result. When nothing matches, the label conversions return the input itself
 * and the extension lookups return an empty string. All matching is exact and case-sensitive.
 */
using MultiControlApp.Common;

namespace MultiControlApp.Data
{
    /// <summary>
    /// Holds the shared MIME constants. Two plain-text forms exist so that both are recognized as
    /// TEXT when read back.
    /// </summary>
    internal sealed class MCAppMIMETypes
    {
        public const string MIME_TYPE_PLAIN_TEXT = "text/plain;charset=utf-8";
        public const string MIME_TYPE_PLAIN_TEXT_FOR_TIZEN = "text/plain";
        public const string MIME_TYPE_TEXT_URI = "text/uri-list";
        public const string MIME_TYPE_HTML = "application/xhtml+xml";
        public const string MIME_TYPE_HTML_FOR_DND = "text/html";
        public const string MIME_TYPE_FILE_PATH = "text/filepath";
    }

    internal sealed class FileMimeTypes
    {

        /// <summary>
        /// Maps a label to a MIME type. "HTML" gives "text/html" rather than the xhtml constant,
        /// and "IMAGE" gives the URI-list type. An unknown label such as "VIDEO" is returned
        /// unchanged, and a null label throws because Equals is called on it.
        /// </summary>
        public static string GetMimeTypeFromDataType(string dragDataType)
        {
            string dndMimeType = dragDataType;

            if (dragDataType.Equals("TEXT"))
            {
                dndMimeType = MCAppMIMETypes.MIME_TYPE_PLAIN_TEXT;
            }
            else if (dragDataType.Equals("HTML"))
            {
                dndMimeType = MCAppMIMETypes.MIME_TYPE_HTML_FOR_DND;
            }
            else if (dragDataType.Equals("IMAGE"))
            {
                dndMimeType = MCAppMIMETypes.MIME_TYPE_TEXT_URI;
            }
            else if (dragDataType.Equals("FILE"))
            {
                dndMimeType = MCAppMIMETypes.MIME_TYPE_FILE_PATH;
            }
            Logger.Info($"Drag Data Type: {dragDataType} Mapped MIME Type: {dndMimeType}");
            return dndMimeType;
        }

        /// <summary>
        /// Reverses the label mapping for the text, HTML and URI-list MIME types. Any other value,
        /// including the file-path constant, is returned as given, and a null input throws.
        /// </summary>
        public static string GetDataTypeFromMimeType(string dragMimeType)
        {
            string dragType = dragMimeType;

            // Both "text/plain;charset=utf-8" and "text/plain" map to TEXT, so text received in
            // either form reads as TEXT.
            if (dragMimeType.Equals(MCAppMIMETypes.MIME_TYPE_PLAIN_TEXT) || dragMimeType.Equals(MCAppMIMETypes.MIME_TYPE_PLAIN_TEXT_FOR_TIZEN))
            {
                dragType = "TEXT";
            }
            else if (dragMimeType.Equals(MCAppMIMETypes.MIME_TYPE_HTML_FOR_DND))
            {
                dragType = "HTML";
            }
            else if (dragMimeType.Equals(MCAppMIMETypes.MIME_TYPE_TEXT_URI))
            {
                dragType = "IMAGE";
            }
            Logger.Info($"Mime Type: {dragMimeType} Mapped Drag Type: {dragType}");
            return dragType;
        }

        /// <summary>
        /// Maps only three extensions to a MIME type. The extension must include the leading dot
        /// and be lower case, so ".HEIC" or "heic" return an empty string.
        /// </summary>
        public static string GetFileMimeTypeFromFileExtention(string fileExtention)
        {
            // An empty string, never null, is the result when nothing matches.
            string mimeType = string.Empty;

            if (fileExtention == ".heic")
            {
                mimeType = "image/heic";
            }
            else if (fileExtention == ".heif")
            {
                mimeType = "image/heif";
            }
            else if (fileExtention == ".ts")
            {
                mimeType = "video/mp2t";
            }
            Logger.Info("mimeType --> " + mimeType);
            return mimeType;
        }

        /// <summary>
        /// Maps an image MIME type to an extension. "image/jpg" and "image/jpeg" give different
        /// extensions, and "image/heic" gives ".heic", the reverse of
        /// GetFileMimeTypeFromFileExtention. An unlisted type such as "image/gif" returns an empty
        /// string.
        /// </summary>
        public static string GetImageFileExtention(string mimeType)
        {
            string fileExtention = string.Empty;

            if (mimeType == "image/png")
            {
                fileExtention = ".png";
            }
            else if (mimeType == "image/jpg")
            {
                fileExtention = ".jpg";
            }
            else if (mimeType == "image/jpeg")
            {
                fileExtention = ".jpeg";
            }
            else if (mimeType == "image/bmp")
            {
                fileExtention = ".bmp";
            }
            else if (mimeType == "image/mpo")
            {
                fileExtention = ".mpo";
            }
            else if (mimeType == "image/heif")
            {
                fileExtention = ".heif";
            }
            else if (mimeType == "image/heic")
            {
                fileExtention = ".heic";
            }
            else if (mimeType == "image/webp")
            {
                fileExtention = ".webp";
            }
            Logger.Info("fileExtention --> " + fileExtention);
            return fileExtention;
        }

        /// <summary>
        /// Maps PDF, Word, Excel and PowerPoint MIME types to extensions. The first matching branch
        /// decides the result, and an unlisted type returns an empty string.
        /// </summary>
        public static string GetPolarishFileExtention(string mimeType)
        {
            string fileExtention = string.Empty;

            if (mimeType == "application/pdf")
            {
                fileExtention = ".pdf";
            }
            else if(mimeType == "application/msword")
            {
                fileExtention = ".doc";
            }
            else if(mimeType == "application/vnd.openxmlformats-officedocument.wordprocessingml.document")
            {
                fileExtention = ".docx";
            }
            else if(mimeType == "application/vnd.ms-excel")
            {
                fileExtention = ".xls";
            }
            else if(mimeType == "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet")
            {
                fileExtention = ".xlsx";
            }
            else if(mimeType == "application/vnd.ms-powerpoint")
            {
                fileExtention = ".ppt";
            }
            else if(mimeType == "application/vnd.openxmlformats-officedocument.presentationml.presentation")
            {
                fileExtention = ".pptx";
            }
            else if(mimeType == "application/vnd.ms-powerpoint")
            {
                fileExtention = ".pps";
            }
            else if(mimeType == "application/vnd.openxmlformats-officedocument.presentationml.slideshow")
            {
                fileExtention = ".ppsx";
            }
            Logger.Info("fileExtention --> " + fileExtention);
            return fileExtention;
        }

        /// <summary>
        /// Maps a video MIME type to an extension. An unlisted type such as "video/ogg" returns an
        /// empty string.
        /// </summary>
        public static string GetVideoFileExtention(string mimeType)
        {
            string fileExtention = string.Empty;

            if (mimeType == "video/mp4")
            {
                fileExtention = ".mp4";
            }
            else if (mimeType == "video/x-msvideo")
            {
                fileExtention = ".avi";
            }
            else if (mimeType == "video/x-matroska")
            {
                fileExtention = ".mkv";
            }
            else if (mimeType == "video/x-ms-asf")
            {
                fileExtention = ".asf";
            }
            else if (mimeType == "video/x-ms-wmv")
            {
                fileExtention = ".wmv";
            }
            else if (mimeType == "video/quicktime")
            {
                fileExtention = ".mov";
            }
            else if (mimeType == "video/3gpp")
            {
                fileExtention = ".3gp";
            }
            else if (mimeType == "video/vro")
            {
                fileExtention = ".vro";
            }
            else if (mimeType == "video/mpg")
            {
                fileExtention = ".mpg";
            }
            else if (mimeType == "video/mpeg")
            {
                fileExtention = ".mpeg";
            }
            else if (mimeType == "video/mp2t")
            {
                // Together with GetFileMimeTypeFromFileExtention this forms a round trip: ".ts"
                // maps to "video/mp2t", which maps back to ".ts". The similar "video/mp2ts" below
                // gives ".tp" instead.
                fileExtention = ".ts";
            }
            else if (mimeType == "video/mp2ts")
            {
                fileExtention = ".tp";
            }
            else if (mimeType == "video/trp")
            {
                fileExtention = ".trp";
            }
            else if (mimeType == "video/x-flv")
            {
                fileExtention = ".flv";
            }
            else if (mimeType == "video/x-ms-vob")
            {
                fileExtention = ".vob";
            }
            else if (mimeType == "video/svi")
            {
                fileExtention = ".svi";
            }
            else if (mimeType == "video/m2ts")
            {
                fileExtention = ".m2ts";
            }
            else if (mimeType == "video/mts")
            {
                fileExtention = ".mts";
            }
            else if (mimeType == "video/webm")
            {
                fileExtention = ".webm";
            }
            else if (mimeType == "video/rmvb")
            {
                fileExtention = ".rmvb";
            }
            Logger.Info("fileExtention --> " + fileExtention);
            return fileExtention;
        }
    }
}
