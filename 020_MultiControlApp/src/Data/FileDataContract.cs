/*
 * Describes one transferred file by name, size, path and MIME type, plus two status flags.
 */
using System.Runtime.Serialization;

namespace MultiControlApp.Data
{
    [DataContract]
    public class FileDataContract
    {

        /// <summary>
        /// IsCompleted and IsFailed carry no DataMember attribute, and both start false.
        /// </summary>
        public bool IsCompleted { get; set; } = false;
        public bool IsFailed { get; set; } = false;

        public FileDataContract() { }

        [DataMember(Name = "NAME")]
        public string NAME { get; set; }
        [DataMember(Name = "SIZE")]
        public long SIZE { get; set; }
        [DataMember(Name = "PATH")]
        public string PATH { get; set; }
        [DataMember(Name = "MIMETYPE")]
        public string MIMETYPE { get; set; }
    }
}
