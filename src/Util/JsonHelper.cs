using System;
using System.Text.Json;

namespace GarriTra.Util
{
    /// <summary>
    /// JSON 序列化帮助类。Uses System.Text.Json with its default options: exact, case-sensitive
    /// property names, public properties only (fields are ignored).
    /// </summary>
    public class JsonHelper
    {
        /// <summary>
        /// 对象转 JSON 字符串。The object's runtime type is serialised. An empty string is returned
        /// when serialisation fails.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ObjectToString(object obj)
        {
            try
            {
                return JsonSerializer.Serialize(obj, obj?.GetType() ?? typeof(object));
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[JsonHelper] [ObjectToString] 序列化异常：type = {obj?.GetType().FullName}, ex = {ex.Message}");
                return string.Empty;
            }
        }

        /// <summary>
        /// JSON 字符串转对象。Returns default (null for classes) for null, empty or unparseable text.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="str"></param>
        /// <returns></returns>
        public static T StringToObject<T>(string str)
        {
            try
            {
                if (string.IsNullOrEmpty(str))
                {
                    return default(T);
                }

                return JsonSerializer.Deserialize<T>(str);
            }
            catch (Exception ex)
            {
                LogHelper.Log($"[JsonHelper] [StringToObject] 反序列化异常：type = {typeof(T).FullName}, ex = {ex.Message}");
                return default(T);
            }
        }
    }
}
