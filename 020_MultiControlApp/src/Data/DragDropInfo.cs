/*
 * Describes dropped content as a type string, data, a thumbnail and a file list, and turns it into
 * and back from JSON through JsonDataSerializer as a request parameter. From names the sender and
 * carries no DataMember attribute.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using MultiControlApp.Common;
using MultiControlApp.Util;

namespace MultiControlApp.Data
{
    [DataContract]
    public class DragDropInfo: IMCRequestParameter
    {
        [DataMember(Name = "TYPE")]
        public string TYPE { get; set; }
        [DataMember(Name = "DATA")]
        public string DATA { get; set; }
        [DataMember(Name = "THUMBNAIL")]
        public string THUMBNAIL { get; set; }
        [DataMember(Name = "FILES")]
        public List<FileDataContract> FILES { get; set; }
        public string From { get; set; }
        public DragDropInfo(string type, string data, string thumbnail, List<FileDataContract> files)
        {
            this.TYPE = type;
            this.DATA = data;
            this.THUMBNAIL = thumbnail;
            this.FILES = files;
        }

        public DragDropInfo(string dragData)
        {
            // The four parsed fields are copied only when parsing succeeds; otherwise they stay
            // null, and From stays null in every case.
            var result = JsonDataSerializer.Deserialize<DragDropInfo>(dragData);
            if (result != null)
            {
                TYPE = result.TYPE;
                DATA = result.DATA;
                THUMBNAIL = result.THUMBNAIL;
                FILES = result.FILES;
            }
        }

        public string ToJson()
        {
            return JsonDataSerializer.Serialize(this);
        }
    }
}
