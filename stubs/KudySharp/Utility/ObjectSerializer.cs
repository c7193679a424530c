// 代替 KudySharp 框架的 ObjectSerializer（无包源提供）：只含项目调用到的成员，行为按调用方推定。
// JSON 交给 Newtonsoft.Json：成员名原样（含小写名），字典为 JSON 对象（键原样，只差大小写的键不合并），
// 匿名类型可序列化；枚举为数字，DateTime 为 ISO 8601，Guid 与 TimeSpan 为字符串。
using Newtonsoft.Json;

namespace KudySharp.Utility
{
    public static class ObjectSerializer
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.None,
        };

        /// <summary>
        /// 对象转 JSON 文本
        /// </summary>
        public static string ConvertToJsonStringEx(object obj)
        {
            return JsonConvert.SerializeObject(obj, Settings);
        }

        /// <summary>
        /// JSON 文本转对象；null 或空文本得到 default(T)
        /// </summary>
        public static T ConvertFromJsonStringEx<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
                return default(T);
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }
    }
}
