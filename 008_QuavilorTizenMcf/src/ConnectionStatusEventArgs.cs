using System;

namespace Quavilor.Tizen.Mcf
{
    /// <summary>
    ///This class provides the data for the event that MCF sent.
    /// </summary>
    public class ConnectionStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Only library code creates these, as in McfManager's connection status callback.
        /// </summary>
        internal ConnectionStatusEventArgs() {}

        /// <summary>
        /// Gets Status of device
        /// </summary>
        /// <value>
        /// <see cref="Quavilor.Tizen.Mcf.McfErrorCode"/>
        /// </value>
        public McfErrorCode Status { get; internal set; }
    }
}
