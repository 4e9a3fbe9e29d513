/*
 * Wraps drag-start details (a file list, thumbnail, action and pull flag) under the camel-case key
 * dragStartData, for JSON exchange through JsonDataSerializer.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using MultiControlApp.Common;
using MultiControlApp.Util;

namespace MultiControlApp.Data
{
    [DataContract]
    public class DragStartData
    {
        [DataMember(Name = "fileList")]
        public List<FileDataContract> FileList { get; set; }
        [DataMember(Name = "thumbnail")]
        public string Thumbnail { get; set; }
        [DataMember(Name = "action")]
        public string Action { get; set; }
        [DataMember(Name = "isPull")]
        public bool IsPull { get; set; }
    }

    [DataContract]
    public class DragInfo : IMCRequestParameter
    {
        [DataMember(Name = "dragStartData")]
        public DragStartData DragData { get; set; }

        /// <summary>
        /// Creates an empty DragStartData so that DragData is non-null on this path.
        /// </summary>
        public DragInfo()
        {
            this.DragData = new DragStartData();
        }

        public DragInfo(string data)
        {
            // This path does not run the parameterless constructor, so DragData stays null when
            // parsing returns null.
            var result = JsonDataSerializer.Deserialize<DragInfo>(data);
            if (result != null)
            {
                DragData = result.DragData;
            }
        }

        public string ToJson()
        {
            return JsonDataSerializer.Serialize(this);
        }
    }
}
