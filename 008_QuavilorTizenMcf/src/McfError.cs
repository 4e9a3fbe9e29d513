/*
 * Turns native MCF status codes into .NET exceptions. Command, Device, File, InstantMessage and
 * McfManager call it and throw the result whenever an interop call returns anything but
 * McfErrorCode.None. Command.Builder also calls it directly with InvalidParameter or
 * InvalidOperation to reject input before any native call is made.
 */
using System;

namespace Quavilor.Tizen.Mcf
{
    // Maps from option module's return type to CSharp Exception.
    internal static class McfError
    {
        /// <summary>
        /// Both constants equal McfErrorCode.None, so either name can be compared with an interop
        /// return value to test for success.
        /// </summary>
        internal const McfErrorCode None = McfErrorCode.None;
        internal const McfErrorCode MCF_ERROR_NONE = McfErrorCode.None;

        /// <summary>
        /// Only builds the exception and never throws it, so the caller must write throw
        /// McfError.GetException(ret).
        /// </summary>
        internal static Exception GetException(int error)
        {
            switch (error)
            {
                case (int)McfErrorCode.DeviceNotFounded:
                {
                    return new InvalidOperationException("NoDevice");
                }
                case (int)McfErrorCode.IoError:
                {
                    return new InvalidOperationException("IOError");
                }
                case (int)McfErrorCode.InternalError:
                {
                    return new InvalidOperationException("InternalError");
                }
                case (int)McfErrorCode.InvalidOperation:
                {
                    return new InvalidOperationException("InvalidOperation");
                }
                // InvalidParameter is the only code that becomes ArgumentException, which is what
                // Command.Builder.SetAddress and SetType document.
                case (int)McfErrorCode.InvalidParameter:
                {
                    return new ArgumentException("InvalidParameter");
                }
                case (int)McfErrorCode.LowerVersion:
                {
                    return new InvalidOperationException("LowerVersion");
                }
                case (int)McfErrorCode.PermissionDenied:
                {
                    return new UnauthorizedAccessException("PermissionDenied");
                }
                case (int)McfErrorCode.NoData:
                {
                    return new InvalidOperationException("NoData");
                }
                case (int)McfErrorCode.NotSupported:
                {
                    return new NotSupportedException("NotSupported");
                }
                case (int)McfErrorCode.OutOfMemory:
                {
                    return new OutOfMemoryException("OutOfMemory");
                }
                // Any code not listed, McfErrorCode.None included, becomes an
                // InvalidOperationException whose message keeps the raw number.
                default:
                {
                    return new InvalidOperationException("Unknown. error[" + error + "]");
                }
            }
        }
    }
}
