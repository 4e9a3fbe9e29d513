namespace MultiControlApp.Util
{
    /// <summary>
    /// Files received through the clipboard or by drag and drop; each kind has its own folder.
    /// </summary>
    public enum FileTransferType
    {
        Clipboard,
        DragAndDrop,
    }
}
