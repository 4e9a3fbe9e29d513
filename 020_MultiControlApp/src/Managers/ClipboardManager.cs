/*
 * Moves clipboard content received from another device onto the local Tizen NUI clipboard, and
 * maps between the peer's type labels and MIME types. When the payload carries a file list, each
 * image that fits in free storage is requested through the file transfer manager.
 * SetFileToClipboard writes an img reference to a given file path. Payloads without files are
 * written directly, and HTML also gets a plain-text companion built from its stripped text and
 * image alt text. Clipboard writes are posted through a captured SynchronizationContext, and alt
 * text passes between calls through a shared field.
 */
using MultiControlApp.Common;
using MultiControlApp.Data;
using MultiControlApp.Input;
using MultiControlApp.MCF;
using MultiControlApp.Util;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Tizen.NUI;

namespace MultiControlApp.Managers
{
    public class ClipboardManager
    {
        private DragAndDropManager dragAndDropManager;
        /// <summary>
        /// Holds the alt text found by the last ExtractAltTextForImage call, which first resets it
        /// to empty; SetFileToClipboard reads whatever value it holds at the time its posted action
        /// runs.
        /// </summary>
        private string altImageValue = string.Empty;
        /// <summary>
        /// Static, so each new ClipboardManager replaces the context that every instance posts to;
        /// construct it on the thread that should perform clipboard writes.
        /// </summary>
        private static SynchronizationContext synchronizationContext;
        public ClipboardManager()
        {
            synchronizationContext = SynchronizationContext.Current;
            dragAndDropManager = DragAndDropManager.Instance;
        }

        internal void SetFileToClipboard(string filePath)
        {
            MultiControlApp.Common.Logger.Info("path --->  " + filePath);
            InvokeOnMainThread(() =>
            {
                string data = "<img src=\"file://" + filePath + "\">";
                MultiControlApp.Common.Logger.Info("data --->  " + data);
                Clipboard.Instance.SetData("application/xhtml+xml", data);
                // Alt text is added as plain text only when the last extraction found a non-empty
                // value.
                if (altImageValue != string.Empty)
                {
                    Clipboard.Instance.SetData("text/plain;charset=utf-8", altImageValue);
                }
            });
        }

        internal void SetClipboardData(ClipboardSyncDataContract clipboardSyncData)
        {
            MultiControlApp.Common.Logger.Info("TYPE: " + clipboardSyncData.TYPE + " CLIP: " + clipboardSyncData.CLIP);
            // CLIP must be non-null here, since ToString is called on it directly.
            string data = clipboardSyncData.CLIP.ToString();

            if (clipboardSyncData.FILES != null)
            {
                MultiControlApp.Common.Logger.Info($"File count is : {clipboardSyncData.FILES.Count}");
                FileManager.CreateReceivedFileDirectory(FileTransferType.Clipboard);

                // Get available space on the storage    
                var availableStorageSpace = FileManager.GetDiskSpaceAvailabeToUse();

                // Run before the transfer requests so the shared field already holds the alt text
                // when the file is later placed on the clipboard.
                ExtractAltTextForImage(data);

                foreach (var file in clipboardSyncData.FILES)
                {
                    MultiControlApp.Common.Logger.Info("File Path -->   " + file.PATH);
                    // The MIME type is rebuilt from the extension, so "/tmp/cat.png" gives ".png"
                    // and then "image/png"; a path with no extension keeps the MIMETYPE it arrived
                    // with.
                    string fileExtention = Path.GetExtension(file.PATH);
                    if (!string.IsNullOrEmpty(fileExtention))
                    {
                        //Remove "." from File Extention like ".png" to png
                        file.MIMETYPE = "image/" + fileExtention.Substring(1);
                    }
                    MultiControlApp.Common.Logger.Info("Updated File MimeType -->   " + file.MIMETYPE);
                    var fileSize = file.SIZE;
                    // Free space is read once before the loop and never reduced, so each file is
                    // compared with the same total; a file that is too large is skipped without
                    // notice.
                    if (fileSize <= availableStorageSpace)
                    {
                        MultiControlApp.Common.Logger.Info("Image file type copy and paste");
                        var FullyQualifiedFilePath = FileStatusUpdate.GetClipBoardDataPath();
                        // Each file gets its own transfer unit, tagged with the device that the
                        // copy came from.
                        var fileUnit = new FileTransferUnit(FileTransferType.Clipboard, new[] { file }.ToList(), null, FullyQualifiedFilePath, McfAgent.Instance.CopySourceDeviceID);
                        FileTransferManager.Instance.RequestFile(fileUnit);
                    }
                }
                dragAndDropManager.isDraggedFile = false;
            }
            else
            {
                InvokeOnMainThread( () =>
                {
                    // Labels other than TEXT, HTML and IMAGE pass through unchanged and are used
                    // as the MIME type.
                    var clipBoardType = SetType(clipboardSyncData.TYPE);
                    MultiControlApp.Common.Logger.Info("clipBoardType --->  " + clipBoardType);

                    MultiControlApp.Common.Logger.Info("Set simple data on clipboard");
                    // Only HTML gets a plain-text companion; the other types are set only by the
                    // final SetData call.
                    if (clipBoardType == "application/xhtml+xml")
                    {
                        var plainText = ExtractPlainText(clipboardSyncData.CLIP);
                        ExtractAltTextForImage(data);
                        if (plainText != null && altImageValue != null)
                        {
                            MultiControlApp.Common.Logger.Info("Set plain text and image alt data on clipboard");
                            // Stripped text "Hello" and alt text "cat" are joined as "Hello cat".
                            var setDataAltString = plainText+ " " + altImageValue;
                            MultiControlApp.Common.Logger.Info("plainText and alt image text = " + setDataAltString);
                            Clipboard.Instance.SetData("text/plain;charset=utf-8", setDataAltString);
                        }
                        else if (plainText != null)
                        {
                            MultiControlApp.Common.Logger.Info("Set plain text on clipboard");
                            Clipboard.Instance.SetData("text/plain;charset=utf-8", plainText);
                        }
                        else if (altImageValue != null)
                        {
                            MultiControlApp.Common.Logger.Info("Set image alt data on clipboard");
                            Clipboard.Instance.SetData("text/plain;charset=utf-8", altImageValue);
                        }
                    }

                    // The raw payload is set last under the mapped type, in every case of this
                    // branch.
                    Clipboard.Instance.SetData(clipBoardType, clipboardSyncData.CLIP);
                });
            }
        }

        /// <summary>
        /// Returns an empty string for null or whitespace-only input.
        /// </summary>
        private string ExtractPlainText(string htmlData)
        {
            if (string.IsNullOrWhiteSpace(htmlData))
            {
                return string.Empty;
            }

            // The lazy match removes each tag separately, including tags that span newlines.
            // Decoding comes after stripping, so escaped "&lt;b&gt;" survives as text. For
            // example, "<p>a &amp; b</p>" gives "a & b".
            string regexString = Regex.Replace(htmlData, "<(.|\\n)*?>", string.Empty);
            htmlData = System.Net.WebUtility.HtmlDecode(regexString);

            MultiControlApp.Common.Logger.Info("Html data as plain text : " + htmlData);

            return htmlData;
        }

        private void InvokeOnMainThread(Action action)
        {
            // Post is asynchronous, so the action runs later on the captured context's thread, not
            // before this method returns.
            synchronizationContext.Post(o => action(), null);
        }

        /// <summary>
        /// Splitting on '&lt;' leaves each tag at the start of its own piece, so "&lt;p&gt;x&lt;img
        /// alt="cat"&gt;" gives "", "p&gt;x" and "img alt="cat"&gt;".
        /// </summary>
        private void ExtractAltTextForImage(string data)
        {
            altImageValue = string.Empty;
            if (string.IsNullOrWhiteSpace(data))
            {
                return;
            }

            var spList = data.Split('<').ToList();
            for (int i = 0; i < spList.Count(); i++)
            {
                // Any piece containing "img" or "IMG" matches, text after a tag included; a later
                // match overwrites an earlier one, so the last image with alt text wins.
                if (spList[i].Contains("img") || spList[i].Contains("IMG"))
                {
                    MultiControlApp.Common.Logger.Info("spList[i] = " + spList[i]);
                    string attributeToGet = "alt=";
                    // The check is case-sensitive, so only a literal lowercase "alt=" is read.
                    if (spList[i].Contains(attributeToGet))
                    {
                        altImageValue = GetAltTextFromImage(spList[i], attributeToGet);
                        MultiControlApp.Common.Logger.Info("attributeValue = " + altImageValue);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the attribute in a lower-cased copy but reads characters from the original,
        /// returning the text between the first two '"' or '&gt;' characters after it.
        /// </summary>
        public static string GetAltTextFromImage(string element, string attribute)
        {
            var attributeValue = string.Empty;
            try
            {
                string lowerCaseElement = element.ToLowerInvariant();
                int startIndex = -1;
                int endIndex = -1;

                for (int currentIndex = lowerCaseElement.IndexOf(attribute) + attribute.Length; currentIndex < element.Length; currentIndex++)
                {
                    // For img alt="cat" src=x> the first quote sets the start just after it and
                    // the second quote sets the end, giving "cat".
                    if (element[currentIndex] == '\"' || element[currentIndex] == '>')
                    {
                        if (startIndex == -1)
                        {
                            startIndex = currentIndex + 1;
                        }
                        else
                        {
                            endIndex = currentIndex;
                            break;
                        }
                    }
                }

                // For an unquoted alt=cat> only '>' is found, so the end stays -1; Substring then
                // throws and the catch leaves the result empty.
                if (startIndex != -1)
                    attributeValue = element.Substring(startIndex, endIndex - startIndex);
            }
            catch (Exception e)
            {
                MultiControlApp.Common.Logger.Info("ex = " + e.Message + " " + e.StackTrace);
            }

            return attributeValue;
        }

        /// <summary>
        /// Converts the peer's TEXT, HTML and IMAGE labels to MIME types; a null label throws on
        /// Equals.
        /// </summary>
        public string SetType(string clipBoardType)
        {
            MultiControlApp.Common.Logger.Info(clipBoardType);
            if (clipBoardType.Equals("TEXT"))
            {
                MultiControlApp.Common.Logger.Info("1");
                clipBoardType = "text/plain;charset=utf-8";
            }
            else if (clipBoardType.Equals("HTML"))
            {
                MultiControlApp.Common.Logger.Info("2");
                clipBoardType = "application/xhtml+xml";
            }
            else if (clipBoardType.Equals("IMAGE"))
            {
                MultiControlApp.Common.Logger.Info("3");
                clipBoardType = "text/uri-list";
            }
            return clipBoardType;
        }

        /// <summary>
        /// Inverse of SetType: the three known MIME types map back to their labels, and any other
        /// value is returned unchanged.
        /// </summary>
        public string SetTypeForWindows(string clipBoardType)
        {
            MultiControlApp.Common.Logger.Info(clipBoardType);
            if (clipBoardType.Equals("text/plain;charset=utf-8"))
            {
                MultiControlApp.Common.Logger.Info("1");
                clipBoardType = "TEXT";
            }
            else if (clipBoardType.Equals("application/xhtml+xml"))
            {
                MultiControlApp.Common.Logger.Info("2");
                clipBoardType = "HTML";
            }
            else if (clipBoardType.Equals("text/uri-list"))
            {
                MultiControlApp.Common.Logger.Info("3");
                clipBoardType = "IMAGE";
            }
            return clipBoardType;
        }
    }
}
