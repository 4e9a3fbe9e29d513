using Tizen.TV.System;
using QuickLaunch.System;
namespace QuickLaunch.Common.System
{
    class EraseUtil
    {
        /// <summary>
        /// Disposes the object the reference holds, if any, and sets the reference to null.
        /// </summary>
        public static void DisposeAndErase<T>(ref T target) where T : class, global::System.IDisposable
        {
            target?.Dispose();
            target = null;
        }
    }
}
