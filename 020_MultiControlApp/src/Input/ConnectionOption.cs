/*
 * Carries a connection type and an easy-move flag as a data contract that round-trips through
 * JSON: the string constructor reads them from JSON text and ToJson writes them back.
 */
using System;
namespace MultiControlApp.Input
{
    using System;
    using System.Runtime.Serialization;
    using MultiControlApp.Util;
    using MultiControlApp.Common;

    [DataContract]
    public class ConnectionOption
    {
        [DataMember]
        public ConnectionType Option {get; set;}

        [DataMember]
        public Boolean bEasyMove {get; set;}

        public ConnectionOption()
        {
        }
        public ConnectionOption(ConnectionType option, Boolean easyMove)
        {
            this.Option = option;
            this.bEasyMove = easyMove;
        }

        /// <summary>
        /// If deserialization returns null or throws, both properties keep their defaults; the
        /// exception is only logged, never rethrown.
        /// </summary>
        public ConnectionOption(String data)
        {
            try
            {
                ConnectionOption rst = JsonDataSerializer.Deserialize<ConnectionOption>(data);

                if (rst != null)
                {
                    // A constructor cannot replace this, so values are copied from the
                    // deserialized instance.
                    this.Option = rst.Option;
                    this.bEasyMove = rst.bEasyMove;
                }
            }
            catch (Exception ex)
            {
                Logger.Info("ex = " + ex.Message);
            }
        }

        public String ToJson()
        {
            return JsonDataSerializer.Serialize(this);
        }
    }
}
