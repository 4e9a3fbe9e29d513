/*
 * Wraps System.Text.Json so that callers never see an exception. On a failure the message and
 * stack trace are logged: Deserialize then returns the default of T (null for reference types),
 * and Serialize returns an empty string. SpliceMultiline joins two texts with a newline and leaves
 * out the separator when either text is empty.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CSServiceProvider.Common
{
    internal class StringUtil
    {
        public static T? Deserialize<T>(string obj)
        {
            try
            {
                return JsonSerializer.Deserialize<T>(obj);
            }
            catch (System.Exception ex)
            {
                SPLog.Err(ex.Message + " : " + ex.StackTrace);
            }

            return default(T);
        }

        public static string Serialize<T>(T obj)
        {
            try
            {
                // Properties whose value is null are left out of the JSON, so an object with a
                // null string member serializes without that key.
                JsonSerializerOptions serializeOptions = new JsonSerializerOptions
                {
                    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                    IgnoreNullValues = false
                };
                return JsonSerializer.Serialize(obj, serializeOptions);
            }
            catch (System.Exception ex)
            {
                SPLog.Err(ex.Message + " : " + ex.StackTrace);
            }

            return string.Empty;
        }

        /// <summary>
        /// Example: ("a", "b") gives "a\nb", ("", "b") gives "b" and ("a", null) gives "a".
        /// </summary>
        public static string SpliceMultiline(string str1, string str2)
        {
            if (string.IsNullOrEmpty(str1))
            {
                // str2 comes back as it is, so if both arguments are empty or null the result may
                // be null.
                return str2;
            }
            else if (string.IsNullOrEmpty(str2))
            {
                return str1;
            }
            return str1 + "\n" + str2;
        }
    }
}
