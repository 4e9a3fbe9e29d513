/*
 * Holds what is known about one connected device: an id, name, type and address, all starting as
 * empty strings, plus a validity flag that defaults to true.
 */
using MultiControlApp.Data;
using System;

namespace MultiControlApp.MCF
{
    /// <summary>
    /// Class for connected Device Info
    /// </summary>
    class DeviceInfo
    {
        public bool IsValid { get; set; } = true;
        public string DeviceId { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Type { get; set; } = string.Empty;
        public string Address { get; set; } = string.Empty;
        /// <summary>
        /// Passing false yields an instance marked invalid whose string fields are still empty.
        /// </summary>
        public DeviceInfo(bool isValid=true)
        {
            IsValid = isValid;
        }
    }
}
