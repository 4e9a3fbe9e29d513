using System;
using LitJson;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Reads JSON text into objects; text that is not valid JSON gives the type's default.
    /// </summary>
    public static class JsonHelper
    {
        public static T ParseJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }
            try
            {
                return JsonMapper.ToObject<T>(json);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("parse json failed: " + e.Message);
                return default(T);
            }
        }

        public static string Convert2Json(object obj)
        {
            return obj == null ? "" : JsonMapper.ToJson(obj);
        }
    }
}
