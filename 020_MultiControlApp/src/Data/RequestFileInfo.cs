/*
 * Carries a list of FileDataContract entries under FILES as a request parameter, built either from
 * a list or from JSON text through JsonDataSerializer.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using MultiControlApp.Util;

namespace MultiControlApp.Data
{

    [DataContract]
    public class RequestFileInfo : IMCRequestParameter
    {
        [DataMember(Name = "FILES")]
        public List<FileDataContract> FILES { get; set; }
        /// <summary>
        /// From has no DataMember attribute and is not copied by the string constructor.
        /// </summary>
        public string From { get; set; }

        public RequestFileInfo(List<FileDataContract> files)
        {
            FILES = files;
        }

        public RequestFileInfo(string data)
        {
            RequestFileInfo requestFileInfo = JsonDataSerializer.Deserialize<RequestFileInfo>(data);
            if (requestFileInfo != null)
            {
                FILES = requestFileInfo.FILES;
            }
        }

        public string ToJson()
        {
            return JsonDataSerializer.Serialize(this);
        }
    }
}
