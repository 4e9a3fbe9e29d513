/*
 * Carries the payloads of service, command, device, context and message events to subscribers as
 * read-only EventArgs objects. Each class stores what its internal constructor receives in private
 * fields and exposes it through get-only properties, so a handler sees the values fixed when the
 * event was raised. The found, lost, nearby found, nearby lost and context-changed classes share
 * one shape: a single Device reference. The two message classes carry a sender address plus either
 * raw bytes or action and extra strings.
 */
using System;

namespace Quavilor.Tizen.Mcf
{
    /// <summary>
    /// Reports the new state of a service through State.
    /// </summary>
    public class ServiceStateChangedEventArgs : EventArgs
    {
        private ServiceState _state;

        /// <summary>
        /// Internal, so code outside this assembly receives these arguments from raised events
        /// rather than building them.
        /// </summary>
        internal ServiceStateChangedEventArgs(IntPtr serviceHandle, ServiceState state)
        {
            _state = state;
        }

        /// <summary>
        /// Gets the service state.
        /// </summary>
        /// <value>The service state.</value>
        public ServiceState State
        {
            get
            {
                return _state;
            }
        }
    }

    /// <summary>
    /// Wraps a received Command; the getter returns the same reference the constructor was given,
    /// with no copy.
    /// </summary>
    public class CommandReceivedEventArgs : EventArgs
    {
        private Command _command;

        internal CommandReceivedEventArgs(Command command)
        {
            _command = command;
        }

        /// <summary>
        /// Gets the received command.
        /// </summary>
        /// <value>The command.</value>
        public Command Command
        {
            get
            {
                return _command;
            }
        }
    }

    public class DeviceFoundEventArgs : EventArgs
    {
        private Device _device;

        internal DeviceFoundEventArgs(Device device)
        {
            _device = device;
        }

        /// <summary>
        /// Gets the remote device.
        /// </summary>
        /// <value>The device.</value>
        public Device Device
        {
            get
            {
                return _device;
            }
        }
    }

    /// <summary>
    /// Mirrors DeviceFoundEventArgs field for field; being a separate type gives lost and found
    /// handlers distinct signatures.
    /// </summary>
    public class DeviceLostEventArgs : EventArgs
    {
        private Device _device;

        internal DeviceLostEventArgs(Device device)
        {
            _device = device;
        }

        /// <summary>
        /// Gets the remote device.
        /// </summary>
        /// <value>The device.</value>
        public Device Device
        {
            get
            {
                return _device;
            }
        }
    }

    /// <summary>
    /// Carries a received message as the sender's address and the byte buffer handed to the
    /// constructor.
    /// </summary>
    public class SimpleMessageReceivedEventArgs : EventArgs
    {
        private String _address;
        private byte[] _data;
        private int _length;

        internal SimpleMessageReceivedEventArgs(String address, byte[] data, int len)
        {
            _address = address;
            _data = data;
            _length = len;
        }

        /// <summary>
        /// Gets the remote address.
        /// </summary>
        /// <value>The address.</value>
        public String Address
        {
            get
            {
                return _address;
            }
        }

        /// <summary>
        /// Gets the received data.
        /// </summary>
        /// <value>The data.</value>
        public byte[] Data
        {
            // Returns the array stored at construction, so a handler that writes into it changes
            // what every later handler of the same event reads.
            get
            {
                return _data;
            }
        }
    }

    public class ContextChangedEventArgs : EventArgs
    {
        private Device _device;

        internal ContextChangedEventArgs(Device device)
        {
            _device = device;
        }

        /// <summary>
        /// Gets the device value which its context changed.
        /// </summary>
        /// <value>The device.</value>
        public Device Device
        {
            get
            {
                return _device;
            }
        }
    }

    /// <summary>
    /// Carries a received instant message as three strings: sender address, action and extra data.
    /// </summary>
    public class InstantMessageReceivedEventArgs : EventArgs
    {
        private String _action;
        private String _extra;
        private String _address;

        /// <summary>
        /// Arguments arrive as address, action, extra, which differs from the field declaration
        /// order; a call site that swaps the last two would silently exchange Action and Extra.
        /// </summary>
        internal InstantMessageReceivedEventArgs(String address, String action, String extra)
        {
            _address = address;
            _action = action;
            _extra = extra;
        }

        /// <summary>
        /// Gets the remote address.
        /// </summary>
        /// <value>The address.</value>
        public String Address
        {
            get
            {
                return _address;
            }
        }

        /// <summary>
        /// Gets the received action.
        /// </summary>
        /// <value>The action.</value>
        public String Action
        {
            get
            {
                return _action;
            }
        }

        /// <summary>
        /// Gets the received extra data.
        /// </summary>
        /// <value>The extra.</value>
        public String Extra
        {
            get
            {
                return _extra;
            }
        }
    }

    /// <summary>
    /// Repeats the single-Device shape of DeviceFoundEventArgs under its own type for the nearby
    /// discovery event.
    /// </summary>
    public class NearbyDeviceFoundEventArgs : EventArgs
    {
        private Device _device;

        internal NearbyDeviceFoundEventArgs(Device device)
        {
            _device = device;
        }

        public Device Device
        {
            get
            {
                return _device;
            }
        }
    }

    /// <summary>
    /// Counterpart of NearbyDeviceFoundEventArgs for a nearby device that is no longer seen.
    /// </summary>
    public class NearbyDeviceLostEventArgs : EventArgs
    {
        private Device _device;

        internal NearbyDeviceLostEventArgs(Device device)
        {
            _device = device;
        }

        public Device Device
        {
            get
            {
                return _device;
            }
        }
    }
}
