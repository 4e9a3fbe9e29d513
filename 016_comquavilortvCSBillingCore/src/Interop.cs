/*
 * Declares native entry points: request_api and set_request_api_callback in the billing library,
 * called with the C calling convention, and setenv from libc.
 */
#define FRAMEWORK_RESOURCE

using com.quavilor.tv.CSBilling.Core.Interfaces;
using System;
using System.Runtime.InteropServices;

namespace com.quavilor.tv.CSBilling.Core
{
    static internal class Interop
    {
        static internal class Billing
        {
            private const string FilePath = "libbilling_api_internal.so";

            /// <summary>
            /// The delegate passed to set_request_api_callback must stay referenced by managed code
            /// for as long as native code may call it, or the garbage collector can free it.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate void BillingRequestAPICallbackFunction(System.IntPtr user_data, string result);

            [DllImport(FilePath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "request_api")]
            public static extern bool request_api(string apiName, string requestInfo, string apiOptionalData, int iServerType);

            [DllImport(FilePath, CallingConvention = CallingConvention.Cdecl, EntryPoint = "set_request_api_callback")]
            public static extern void set_request_api_callback(Billing.BillingRequestAPICallbackFunction request_api_cb, IntPtr user_data);
        }
        static internal class CAPI
        {
            /// <summary>
            /// overwrite is marshaled as a 4-byte Bool to match the C int parameter of setenv.
            /// </summary>
            [DllImport("libc", EntryPoint = "setenv")]
            public static extern int setenv(string name, string value, [MarshalAs(UnmanagedType.Bool)] bool overwrite);
        }

    }
}
