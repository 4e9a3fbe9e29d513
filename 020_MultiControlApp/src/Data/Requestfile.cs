/*
 * Holds one file path, serialized under the PATH key; the parameterless constructor leaves it
 * null.
 */
using System.Runtime.Serialization;

namespace MultiControlApp.Data
{
    [DataContract]
    public class RequestFile
    {
        [DataMember(Name = "PATH")]
        public string path { get; set; }

        public RequestFile() { }

        public RequestFile(string PATH)
        {
            path = PATH;
        }
    }
}
