using System;

namespace Quavilor.Tizen.Mcf
{
    /// <summary>
    /// This class provides the McfManager API.
    /// </summary>
    public static class McfManager
    {
        /// <summary>
        /// The static field keeps the delegate reachable after Initialize returns, for as long as
        /// native code may call it.
        /// </summary>
        private static Interop.Mcf.ConnectionStatusChangedCallback _connectionCallback = null;

        /// <summary>
        /// Occurs when the ConnectionStatus is chaned by MCF.
        /// </summary>
        public static event EventHandler<ConnectionStatusEventArgs> ConnectionStatusChanged;

        /// <summary>
        /// Initialize for MCF
        /// </summary>
        /// <remarks>
        /// User should call this API at first.
        /// </remarks>
        public static void Initialize()
        {
            Interop.Mcf.ConnectionStatusChangedCallback connCallback = (status, userData) =>
            {
                // The native status is cast to McfErrorCode without a range check. Sender is null.
                ConnectionStatusEventArgs eh = new ConnectionStatusEventArgs();
                eh.Status = (McfErrorCode)status;
                ConnectionStatusChanged?.Invoke(null, eh);
            };

            // Calling Initialize again replaces the stored delegate with a new one.
            _connectionCallback = connCallback;

            int ret = Interop.Mcf.Initialize(_connectionCallback, IntPtr.Zero);
            if (ret != (int)McfErrorCode.None)
            {
                McfLogger.Error("Interop.Mcf.Initialize. ret[" + ret + "]");
                throw McfError.GetException(ret);
            }
            McfLogger.Info("Initialize called. result["+ ret +"]");
        }

        /// <summary>
        /// Deinitialize for MCF
        /// </summary>
        public static void Deinitialize()
        {
            // The stored callback delegate is left in place after Deinitialize.
            int ret = Interop.Mcf.Deinitialize();
            if (ret != (int)McfErrorCode.None)
            {
                McfLogger.Error("Interop.Mcf.Deinitialize. ret[" + ret + "]");
                throw McfError.GetException(ret);
            }
        }
    }
}
