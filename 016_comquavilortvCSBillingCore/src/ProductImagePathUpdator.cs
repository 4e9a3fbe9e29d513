using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.quavilor.tv.CSBilling.Core.APIWrapper.SystemIOFileUtility;
using com.quavilor.tv.CSBilling.Core.Interfaces;
using static com.quavilor.tv.CSBilling.Core.Utils;

namespace com.quavilor.tv.CSBilling.Core
{
    public class ProductImagePathUpdator
    {
        private readonly ISystemIOFileUtility systemIOFileUtility = new SystemIOFileUtility();

        public string UpdateProductImagePath(string orderProductPath)
        {
            BillingLogger.Info();

            if (IsValidURL(orderProductPath))
            {
                if (IsExistFileProtocol(orderProductPath))
                {
                    return RemoveFileProtocol(orderProductPath);
                }
                else
                {
                    return orderProductPath;
                }
            }
            else
            {
                if (!IsValidFilePath(orderProductPath))
                {
                    BillingLogger.Info("image path is not valid: " + orderProductPath);
                    return string.Empty;
                }

                if (IsExistFileProtocol(orderProductPath))
                {
                    return RemoveFileProtocol(orderProductPath);
                }
                else
                {
                    return orderProductPath;
                }
            }
        }

        /// <summary>
        /// True only for an http or https scheme; a path without "://" has an empty prefix and is
        /// treated as local.
        /// </summary>
        private bool IsValidURL(string filePath)
        {
            BillingLogger.Info("filePath: " + filePath);
            if (filePath.Length == 0)
            {
                BillingLogger.Info("Empty Product path");
                return false;
            }

            string protocalPrefix = GetProtocolPrefix(filePath);
            BillingLogger.Info("protocalPrefix: " + protocalPrefix);

            if (protocalPrefix == "http" || protocalPrefix == "https")
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        private bool IsExistFileProtocol(string filePath)
        {
            return "file" == GetProtocolPrefix(filePath);
        }

        private bool IsValidFilePath(string filePath)
        {
            if (filePath.Length == 0)
            {
                BillingLogger.Info("Empty Product path");
                return false;
            }

            if (!IsSupportedImageFormat(filePath))
            {
                BillingLogger.Err("Not support image format: " + filePath);
                return false;
            }

            if (!IsExistedLocalFile(filePath))
            {
                BillingLogger.Info("Product Image Path not exist in local: " + filePath);
                return false;
            }
            return true;
        }

        private bool IsExistedLocalFile(string filePath)
        {
            string protocalPrefix;
            string actualPath = filePath;
            int IndexOfStringPosition = filePath.IndexOf("://");
            protocalPrefix = GetProtocolPrefix(filePath);

            if (protocalPrefix == "http" || protocalPrefix == "https")
            {
                return true;
            }
            else if (protocalPrefix == "file")
            {
                actualPath = filePath.Substring(IndexOfStringPosition + 3);
            }
            return systemIOFileUtility.IsFileExist(actualPath);
        }

        private string GetProtocolPrefix(string filePath)
        {
            int IndexOfStringPosition = filePath.IndexOf("://");
            if (IndexOfStringPosition >= 0)
            {
                return filePath.Substring(0, IndexOfStringPosition).ToLowerInvariant();
            }
            return string.Empty;
        }

        /// <summary>
        /// Removes everything up to and including the first "://" only when the scheme is file;
        /// other paths are returned unchanged.
        /// </summary>
        private string RemoveFileProtocol(string filePath)
        {
            if (GetProtocolPrefix(filePath) == "file")
            {
                int IndexOfStringPosition = filePath.IndexOf("://");
                return filePath.Substring(IndexOfStringPosition + 3);
            }
            else
            {
                BillingLogger.Info("File:// protocol is not exited");
                return filePath;
            }
        }

        /// <summary>
        /// Takes the text after the last dot anywhere in the path; a path with no dot throws, which
        /// IsSupportedImageFormat turns into false.
        /// </summary>
        private string GetFileExtension(string filePath)
        {
            int lastIndex = filePath.LastIndexOf(".");
            if (lastIndex < 0)
            {
                throw new Exception("Cannot find last index");
            }
            return filePath.Substring(lastIndex + 1);
        }

        /// <summary>
        /// Comparison is case-insensitive against the fixed list; a trailing dot such as "a."
        /// yields an empty extension and false.
        /// </summary>
        private bool IsSupportedImageFormat(string filePath)
        {
            List<string> formatList = new List<string>() { "png", "jpg", "jpeg", "gif", "bmp" };

            string extension;

            try
            {
                extension = GetFileExtension(filePath);

                if (extension.Length == 0)
                {
                    BillingLogger.Err("Empty file ext");
                    return false;
                }

                return formatList.Contains(extension.ToLowerInvariant());
            }
            catch (Exception e)
            {
                BillingLogger.Err(e.Message);
                BillingLogger.Err(e.StackTrace);
                return false;
            }
        }

    }
}
