/*
 * Converts data-contract types to and from JSON text with DataContractJsonSerializer, logging any
 * failure and returning null instead of throwing.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using MultiControlApp.Common;

namespace MultiControlApp.Util
{
    public sealed class JsonDataSerializer
    {
        public static T Deserialize<T>(string jsonString) where T : class
        {       
            try
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));
                // The JSON is encoded as UTF-8 bytes so the serializer can read it from a stream.
                byte[] byteString = Encoding.UTF8.GetBytes(jsonString);
                MemoryStream memoryStream = new MemoryStream(byteString);
                // as T yields null when the result is not a T.
                T t = serializer.ReadObject(memoryStream) as T;
                memoryStream.Dispose();
                return t;
            }
            catch (Exception e)
            {
                Logger.Error("ex = " + e.Message);
            }
            return default(T);
        }

        public static string Serialize<T>(T value) where T : class
        {
            try
            {
                string result = string.Empty;
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    DataContractJsonSerializer dataContractJsonSerializer = new DataContractJsonSerializer(typeof(T));
                    dataContractJsonSerializer.WriteObject(memoryStream, value);
                    // Rewinds after writing; otherwise the reader would start at the end and
                    // return an empty string.
                    memoryStream.Position = 0L;
                    // StreamReader reads UTF-8 by default, matching the serializer's output.
                    StreamReader streamReader = new StreamReader(memoryStream);
                    result = streamReader.ReadToEnd();
                    memoryStream.Dispose();
                    streamReader.Dispose();
                }
                return result;
            }
            catch (Exception e)
            {
                Logger.Error("ex = " + e.Message);
            }
            return null;
        }
    }
}
