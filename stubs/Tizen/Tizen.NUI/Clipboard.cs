// Stand-in for NUI's clipboard: holds the data set last, by MIME type; DataSelected is raised when
// code sets data.
using System;
using System.Collections.Generic;

namespace Tizen.NUI
{
    public class ClipboardDataSelectedEventArgs : EventArgs
    {
        public string MimeType { get; set; }
    }

    public class ClipEvent
    {
        public string MimeType { get; set; }
        public string Data { get; set; }
    }

    public delegate void ClipboardCallback(bool success, ClipEvent clipEvent);

    public class Clipboard
    {
        private readonly Dictionary<string, string> data = new Dictionary<string, string>();

        public static Clipboard Instance { get; } = new Clipboard();

        public event EventHandler<ClipboardDataSelectedEventArgs> DataSelected;

        /// <summary>
        /// Always returns true here, while the platform clipboard can fail and return false.
        /// </summary>
        public bool SetData(string mimeType, string value)
        {
            data[mimeType] = value;
            Log.Write("I", "CLIPBOARD", "set " + mimeType + " " + value);
            return true;
        }

        public void GetData(string mimeType, ClipboardCallback callback)
        {
            bool found = data.TryGetValue(mimeType, out string value);
            callback(found, new ClipEvent { MimeType = mimeType, Data = value });
        }
    }
}
