/*
 * Provides extension methods that convert objects to and from JSON through one shared settings
 * instance, built once in the static constructor. Neither direction throws. On failure the message
 * goes to the debug log and the method returns null or the type's default, so callers must check
 * the result instead of catching.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using QuaviNex.Log;

namespace QuaviNex.Common
{
    public static class JsonHelper
    {
        private static JsonSerializerSettings jss;

        static JsonHelper()
        {
            IsoDateTimeConverter dateTimeConverter = new IsoDateTimeConverter();
            // Dates use this space-separated pattern with no time zone or fractional seconds, so
            // sub-second precision is dropped when writing.
            dateTimeConverter.DateTimeFormat = "yyyy-MM-dd HH:mm:ss";

            jss = new JsonSerializerSettings();
            jss.MissingMemberHandling = MissingMemberHandling.Ignore; //可能有丢失的属性
            jss.NullValueHandling = NullValueHandling.Ignore; //忽略Null属性
            jss.ReferenceLoopHandling = ReferenceLoopHandling.Ignore; //忽略循环引用
            jss.Converters.Add(dateTimeConverter); //时间转换
        }

        public static string ToJson(this Object obj)
        {
            try
            {
                // A null input returns null before serializing, so it never reaches the log.
                if (obj == null) return null;
                return JsonConvert.SerializeObject(obj, Formatting.None, jss);
            }
            catch (Exception ex)
            {
                if (obj != null)
                    LogHelper.WriteDebugLog(obj.GetType(), ex.Message);
                return null;
            }
        }

        public static T FromJson<T>(this string json)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(json, jss);
            }
            catch (Exception e)
            {
                // Failures on null or empty input are not logged, but every failure returns
                // default(T), for example 0 for int or null for a class.
                if (!string.IsNullOrEmpty(json))
                    LogHelper.WriteDebugLog(typeof(T), e.Message);
                return default(T);
            }
        }
    }
}
