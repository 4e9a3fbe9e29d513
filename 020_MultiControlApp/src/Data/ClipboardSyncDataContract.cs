/*
 * Carries clipboard content between devices as a type string, clipboard text and an optional file
 * list, parsed from and written to JSON through JsonDataSerializer. The string constructor copies
 * the parsed fields and logs them. A sender id is stored apart through SetFrom and GetFrom.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using MultiControlApp.Common;
using MultiControlApp.Util;

namespace MultiControlApp.Data
{
    public class ClipboardSyncDataContract : IMCRequestParameter
    {
        [DataMember(Name = "TYPE")]
        public string TYPE { get; set; }
        [DataMember(Name = "CLIP")]
        public string CLIP { get; set; }
        [DataMember(Name = "FILES")]
        public List<FileDataContract> FILES;

        private string FROM;

        public void SetFrom(string FROM)
        {
            this.FROM = FROM;
        }

        public string GetFrom()
        {
            return FROM;
        }

        public ClipboardSyncDataContract() { }

        public ClipboardSyncDataContract(string data)
        {
            // If parsing returns null, TYPE, CLIP and FILES all stay null.
            var result = JsonDataSerializer.Deserialize<ClipboardSyncDataContract>(data);
            if (result != null)
            {
                this.TYPE = result.TYPE;
                Logger.Info("type -->   " + TYPE);
                this.CLIP = result.CLIP;
                Logger.Info("ClipboardString -->   " + CLIP);
                this.FILES = result.FILES;
                // Only the first file's name, path, MIME type and size are logged. A missing or
                // empty list skips this logging.
                if (FILES != null && FILES.Count > 0)
                {
                    Logger.Info("Name -->   " + result.FILES[0].NAME);
                    Logger.Info("filePath -->   " + result.FILES[0].PATH);
                    Logger.Info("MIMETYPE -->   " + result.FILES[0].MIMETYPE);
                    Logger.Info($"Size -->   {result.FILES[0].SIZE}");
                }
            }
        }

        public string ToJson()
        {
            return JsonDataSerializer.Serialize(this);
        }
    }
}
