/*
 * Wraps one APSwitching under the AP_SWITCHING key for sending as a request parameter. A sender id
 * is kept apart from the JSON through SetFrom and GetFrom.
 */
using MultiControlApp.Common;
using System;
using System.Runtime.Serialization;
using System.Text.Json;

namespace MultiControlApp.Data
{
    [DataContract]
    internal class APSwitchingMessage : IMCRequestParameter
    {
        [DataMember(Name = "AP_SWITCHING")]
        public APSwitching AP_SWITCHING { get; set; }
        public APSwitchingMessage()
        {
        }
        public void SetFrom(string from) => this.from = from;
        public void GetFrom(out string from) { from = this.from; }
        public APSwitchingMessage(APSwitching ApSwitching)
        {
            this.AP_SWITCHING = ApSwitching;
        }
        public APSwitchingMessage(string data)
        {

            try
            {
                // System.Text.Json builds this temporary instance through the parameterless
                // constructor. A failure is logged and leaves AP_SWITCHING null.
                APSwitchingMessage applicationMessage = JsonSerializer.Deserialize<APSwitchingMessage>(data);
                if (applicationMessage != null)
                {
                    this.AP_SWITCHING = applicationMessage.AP_SWITCHING;
                }
            }
            catch (System.Exception ex)
            {
                Logger.Error("Exception while deserializing: " + ex.Message);
            }

        }
        public string ToJson()
        {
            return JsonSerializer.Serialize(this);
        }

        /// <summary>
        /// This is a private field, so ToJson never writes it and the string constructor never
        /// fills it.
        /// </summary>
        private string from;

    }
}
