/*
 * Throws ArgumentException for null or empty strings and byte arrays, which File and
 * InstantMessage check before creating native handles.
 */
using System;

namespace Quavilor.Tizen.Mcf
{
    // Checks parameter for C# binding before interop module called
    internal static class McfParam
    {
        internal static void CheckParameter(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                throw new ArgumentException("null or empty string");
            }
        }

        /// <summary>
        /// A zero-length array is refused just like null.
        /// </summary>
        internal static void CheckParameter(byte[] b)
        {
            if (b == null || b.Length == 0)
            {
                throw new ArgumentException("null or empty byte array");
            }
        }
    }
}
