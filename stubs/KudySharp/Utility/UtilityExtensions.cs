// 代替 KudySharp 框架的扩展方法（无包源提供）：只含项目调用到的成员，行为按调用方推定。
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;

namespace KudySharp.Utility
{
    public static class UtilityExtensions
    {
        /// <summary>
        /// value 为 null 或 "" 时抛出 ArgumentException（参数名为 paramName）
        /// </summary>
        public static void ThrowsIfNullOrEmpty(this string value, string paramName)
        {
            if (string.IsNullOrEmpty(value))
                throw new ArgumentException("Value cannot be null or empty.", paramName);
        }

        /// <summary>
        /// 同 string.IsNullOrEmpty，不去空白，接收者可为 null
        /// </summary>
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// null、"" 或只含空白时为 true
        /// </summary>
        public static bool IsNullOrTrimedEmpty(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// 同 Utils.StringToBool(value)：无法识别时为 false
        /// </summary>
        public static bool StringToBool(this string value)
        {
            return Utils.StringToBool(value);
        }

        /// <summary>
        /// 把文本转换成 T（支持 Guid、枚举、bool、基本类型及其可空形式），失败时返回 default(T)
        /// </summary>
        public static T StringTo<T>(this string value)
        {
            return value.StringTo(default(T));
        }

        /// <summary>
        /// 把文本转换成 T（支持 Guid、枚举、bool、基本类型及其可空形式），失败或为空时返回 defaultValue
        /// </summary>
        public static T StringTo<T>(this string value, T defaultValue)
        {
            if (string.IsNullOrWhiteSpace(value))
                return defaultValue;
            string text = value.Trim();
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            try
            {
                if (type == typeof(string))
                    return (T)(object)value;
                if (type == typeof(Guid))
                {
                    Guid guid;
                    return Guid.TryParse(text, out guid) ? (T)(object)guid : defaultValue;
                }
                if (type == typeof(bool))
                    return (T)(object)Utils.StringToBool(text, defaultValue is bool ? (bool)(object)defaultValue : false);
                if (type.IsEnum)
                    return (T)Enum.Parse(type, text, true);
                if (type == typeof(TimeSpan))
                    return (T)(object)TimeSpan.Parse(text, CultureInfo.InvariantCulture);
                return (T)Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            catch (FormatException) { return defaultValue; }
            catch (InvalidCastException) { return defaultValue; }
            catch (OverflowException) { return defaultValue; }
            catch (ArgumentException) { return defaultValue; }
        }

        /// <summary>
        /// 对每个元素执行 action
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
                action(item);
        }

        /// <summary>
        /// 同 ObjectSerializer.ConvertToJsonStringEx(obj)
        /// </summary>
        public static string ToJsonStringEx(this object obj)
        {
            return ObjectSerializer.ConvertToJsonStringEx(obj);
        }

        /// <summary>
        /// 取表单/查询值：原样返回（重复的字段以逗号连接），没有时为 null
        /// </summary>
        public static string GetString(this NameValueCollection values, string name)
        {
            return values == null ? null : values[name];
        }

        /// <summary>
        /// items 已是一页的数据，recordCount 为总记录数
        /// </summary>
        public static PagedList<T> ToPagedList<T>(this IEnumerable<T> items, int pageSize, int pageIndex, int recordCount)
        {
            return new PagedList<T>(items, pageSize, pageIndex, recordCount);
        }

        /// <summary>
        /// items 是全部数据，在内存中取第 pageIndex 页（从 1 开始）
        /// </summary>
        public static PagedList<T> ToPagedList<T>(this IEnumerable<T> items, int pageSize, int pageIndex)
        {
            return new PagedList<T>(items, pageSize, pageIndex);
        }

        /// <summary>
        /// 把（经 WCF 传回的）IPagedList 转成 PagedList，保留分页数字；null（服务端出错时）得到空的第 1 页
        /// </summary>
        public static PagedList<T> ToPagedList<T>(this IPagedList<T> source)
        {
            if (source == null)
                return new PagedList<T>(new List<T>(), PagedList<T>.DefaultPageSize, 1, 0);
            PagedList<T> list = source as PagedList<T>;
            if (list != null)
                return list;
            return new PagedList<T>(source, source.PageSize, source.PageIndex, source.RecordCount);
        }
    }
}
