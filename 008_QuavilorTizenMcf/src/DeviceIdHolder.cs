using System;
using System.Runtime.InteropServices;

namespace Quavilor.Tizen.Mcf
{
    /// <summary>
    /// This class contains methods to get device id with address.
    /// </summary>
    public class DeviceIdHolder
    {
        /// <summary>
        /// Get address of id
        /// </summary>
        /// <remarks>
        /// MCF generates id for the address which is advertised itself or discovered as peer device.
        /// </remarks>
        /// <param name="id">The id of device</param>
        /// <returns>address of id if exist. Otherwise, empty string.</returns>
        public string GetDeviceAddress(int id)
        {
            // Failure returns "" rather than throwing, so an unknown id and a native error look
            // the same. The string is copied before the native buffer is freed.
            int ret = Interop.Mcf.DeviceIdHolder.GetDeviceAddress(id, out IntPtr out_address);
            if (ret != (int)McfErrorCode.None)
            {
                McfLogger.Error("Interop.Mcf.DeviceIdHolder.GetDeviceAddress. ret[" + ret + "]");
                return "";
            }

            var retStr = Marshal.PtrToStringAnsi(out_address);
            Interop.Libc.Free(out_address);

            return retStr;
        }

        /// <summary>
        /// Get id with address
        /// </summary>
        /// <param name="address">The address of device</param>
        /// <returns>id of address if exist. Otherwise, 0.</returns>
        public int GetDeviceId(string address)
        {
            // Returns 0 on failure, so 0 stands for both "not found" and "native error". The
            // address is passed to native without any check.
            int ret = Interop.Mcf.DeviceIdHolder.GetDeviceId(address, out int out_id);
            if (ret != (int)McfErrorCode.None)
            {
                McfLogger.Error("Interop.Mcf.DeviceIdHolder.GetDeviceId. ret[" + ret + "]");
                return 0;
            }

            return out_id;
        }
    }
}
