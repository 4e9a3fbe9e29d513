using System;

internal static partial class Interop
{
    internal static partial class Libc
    {
        // Releases a buffer the framework handed out (strings, contexts, payloads).
        internal static void Free(IntPtr ptr) => global::McfNative.Memory.Free(ptr);
    }
}
