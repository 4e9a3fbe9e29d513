/*
 * Holds one integer per capability flag (input, Wi-Fi Direct, folder drag-and-drop, focus
 * sequence, multiple connections, CCP support and alive checks) and converts them to and from JSON
 * through JsonDataSerializer.
 */
using System.Runtime.Serialization;
using MultiControlApp.Util;

namespace MultiControlApp.Data
{
    [DataContract]
    public class MCFeatures
    {
        [DataMember(Name = "FEATURE_INPUT")]
        public int FEATURE_INPUT { get; set; }
        [DataMember(Name = "FEATURE_WIFI_DIRECT")]
        public int FEATURE_WIFI_DIRECT { get; set; }
        [DataMember(Name = "FEATURE_FOLDER_DND")]
        public int FEATURE_FOLDER_DND { get; set; }

        [DataMember(Name = "FEATURE_FOCUS_SEQ")]
        public int FEATURE_FOCUS_SEQ { get; set; }
        [DataMember(Name = "FEATURE_MULTI_CONNECTION")]
        public int FEATURE_MULTI_CONNECTION { get; set; }

        [DataMember(Name = "FEATURE_CCP_SUPPORT")]
        public int FEATURE_CCP_SUPPORT { get; set; }

        [DataMember(Name = "FEATURE_ALIVE_CHECK")]
        public int FEATURE_ALIVE_CHECK { get; set; }

        /// <summary>
        /// Every parameter defaults to 0, so new MCFeatures() sets all flags to 0. The parameter
        /// order differs from the declaration order: multi-connection and CCP come before focus
        /// sequence. So new MCFeatures(1, 1, 1, 1) sets FEATURE_MULTI_CONNECTION to 1, not
        /// FEATURE_FOCUS_SEQ.
        /// </summary>
        public MCFeatures(int INPUT = 0, int wfd = 0, int fDnd = 0, int mConnection=0, int ccpSupport=0, int focusChangeSequence=0,int aliveCheck=0)
        {
            this.FEATURE_INPUT = INPUT;
            this.FEATURE_WIFI_DIRECT = wfd;
            this.FEATURE_FOLDER_DND = fDnd;
            this.FEATURE_MULTI_CONNECTION = mConnection;
            this.FEATURE_CCP_SUPPORT = ccpSupport;
            this.FEATURE_FOCUS_SEQ = focusChangeSequence;
            this.FEATURE_ALIVE_CHECK = aliveCheck;
        }

        public MCFeatures(string data)
        {
            // All seven flags are copied only when parsing succeeds; otherwise each stays 0.
            var result = JsonDataSerializer.Deserialize<MCFeatures>(data);
            if (result != null)
            {
                this.FEATURE_INPUT = result.FEATURE_INPUT;
                this.FEATURE_WIFI_DIRECT = result.FEATURE_WIFI_DIRECT;
                this.FEATURE_FOLDER_DND = result.FEATURE_FOLDER_DND;
                this.FEATURE_MULTI_CONNECTION = result.FEATURE_MULTI_CONNECTION;
                this.FEATURE_CCP_SUPPORT = result.FEATURE_CCP_SUPPORT;
                this.FEATURE_FOCUS_SEQ = result.FEATURE_FOCUS_SEQ;
                this.FEATURE_ALIVE_CHECK = result.FEATURE_ALIVE_CHECK;
            }
        }

        public string ToJson()
        {
            return JsonDataSerializer.Serialize(this);
        }
    }
}
