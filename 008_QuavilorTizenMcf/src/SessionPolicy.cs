/*
 * Owns a native session policy handle and exposes its settings as properties. The public
 * constructor creates a new native policy, and Clone wraps a native copy in a new instance that is
 * disposed separately. Each property or method forwards to one native call on the current handle.
 * Property getters and setters log native failures and fall back rather than throw, while creation
 * and SetDesiredWiFiInterfaces throw. No member checks _disposed, so after disposal the calls pass
 * a zero handle.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quavilor.Tizen.Mcf
{
    public class SessionPolicy : IDisposable
    {
        // Members
        private IntPtr _handle = IntPtr.Zero;
        private bool _disposed = false;

        public SessionPolicy()
        {
            int ret = Interop.Mcf.SessionPolicy.Create(out _handle);
            if (ret != (int)McfErrorCode.None)
            {
                McfLogger.Error("Interop.Mcf.SessionPolicy.Create. ret[" + ret + "]");
                throw McfError.GetException(ret);
            }
        }

        // internal constructor for method use
        internal SessionPolicy(IntPtr handle)
        {
            _handle = handle;
        }

        internal IntPtr GetHandle()
        {
            return _handle;
        }

        ~SessionPolicy()
        {
            Dispose(false);
        }

        public SessionPolicy Clone()
        {
            IntPtr cloneHandle;
            int ret = Interop.Mcf.SessionPolicy.Clone(_handle, out cloneHandle);
            if (ret != (int)McfErrorCode.None)
            {
                McfLogger.Error("Interop.Mcf.SessionPolicy.Clone. ret[" + ret + "]");
                // A failed copy yields null rather than an exception, so callers must check the
                // result before using it.
                return null;
            }
            else
            {
                return new SessionPolicy(cloneHandle);
            }
        }

        public NetworkType NetworkType
        {
            get
            {
                int networkType;
                int ret = Interop.Mcf.SessionPolicy.GetNetworkType(_handle, out networkType);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.SessionPolicy.GetNetworkType. ret[" + ret + "]");
                    // On a native failure the getter returns NotSelected instead of throwing, so
                    // NotSelected can mean either unset or unreadable.
                    return NetworkType.NotSelected;
                }
                else
                {
                    return (NetworkType)networkType;
                }
            }
            set
            {
                int ret = Interop.Mcf.SessionPolicy.SetNetworkType(_handle, (int)value);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.SessionPolicy.SetNetworkType. ret[" + ret + "]");
                    // After a failed set, the policy is asked to go back to NotSelected. The
                    // return code of that second call is not checked, and the caller gets no
                    // exception.
                    Interop.Mcf.SessionPolicy.SetNetworkType(_handle, (int)NetworkType.NotSelected);
                }
            }
        }
        public NetworkTopology NetworkTopology
        {
            get
            {
                int networkTopology;
                int ret = Interop.Mcf.SessionPolicy.GetNetworkTopology(_handle, out networkTopology);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.SessionPolicy.GetNetworkTopology. ret[" + ret + "]");
                    return NetworkTopology.NotSelected;
                }
                else
                {
                    return (NetworkTopology)networkTopology;
                }
            }
            set
            {
                int ret = Interop.Mcf.SessionPolicy.SetNetworkTopology(_handle, (int)value);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.SessionPolicy.SetNetworkTopology. ret[" + ret + "]");
                    // Same recovery as NetworkType: a failed set falls back to NotSelected, and
                    // the setter never throws.
                    Interop.Mcf.SessionPolicy.SetNetworkTopology(_handle, (int)Tizen.Mcf.NetworkTopology.NotSelected);
                }
            }
        }

        public WiFiType RequiredWiFiInterface
        {
            get
            {
                // A failure is logged but not raised; the getter returns whatever the native call
                // wrote to the out parameter.
                int requiredWiFiInterface = (int)WiFiType.NotSelected;
                int ret = Interop.Mcf.SessionPolicy.GetRequiredWiFiInterface(_handle, out requiredWiFiInterface);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.SessionPolicy.GetRequiredWiFiInterface ret[" + ret + "]");
                }
                return (WiFiType)requiredWiFiInterface;
            }
        }

        public bool IsWiFiInterfaceConnected
        {
            get
            {
                bool isWiFiInterfaceConnected = false;
                int ret = Interop.Mcf.SessionPolicy.IsWiFiInterfaceConnected(_handle, out isWiFiInterfaceConnected);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.SessionPolicy.IsWiFiInterfaceConnected ret[" + ret + "]");
                }
                // As with the other read-only queries, a failed native call is only logged, and
                // the out value is returned as it is.
                return isWiFiInterfaceConnected;
            }
        }

        public WiFiType DisconnectableWiFiInterface
        {
            get
            {
                int disconnectableWiFiInterface = (int)WiFiType.NotSelected;
                int ret = Interop.Mcf.SessionPolicy.GetDisconnectableWiFiInterface(_handle, out disconnectableWiFiInterface);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.SessionPolicy.GetDisconnectableWiFiIterface ret[" + ret + "]");
                }
                return (WiFiType)disconnectableWiFiInterface;
            }
        }

        public void SetDesiredWiFiInterfaces(int connectedInterfaces, IEnumerable<WiFiType> availableInterfaces)
        {
            // Enum values are unboxed to their integer codes for the native array. A null sequence
            // makes LINQ throw ArgumentNullException here, before any native call. The sequence is
            // enumerated a second time by Count() to get the length argument.
            var list = availableInterfaces.Cast<int>().ToArray();
            int ret = Interop.Mcf.SessionPolicy.SetDesiredWiFiInterfaces(_handle, connectedInterfaces, list, availableInterfaces.Count());

            if (ret != (int)McfErrorCode.None)
            {
                McfLogger.Error("Interop.Mcf.SessionPolicy.SetDesiredWiFiInterfaces. ret[" + ret + "]");
                // Unlike the property setters, a rejected set reaches the caller as an exception
                // built from the native code.
                throw McfError.GetException(ret);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The explicit path and the finalizer path both destroy the handle. _disposed stops a
        /// second Destroy, and Destroy failures are only logged.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed == true)
            {
                return;
            }
            if (_handle != IntPtr.Zero)
            {
                int ret = Interop.Mcf.SessionPolicy.Destroy(_handle);
                if (ret != (int)McfErrorCode.None)
                {
                    McfLogger.Error("Interop.Mcf.SessionPolicy.Destroy. ret[" + ret + "]");
                }
                _handle = IntPtr.Zero;
            }
            _disposed = true;
        }
    }
}
