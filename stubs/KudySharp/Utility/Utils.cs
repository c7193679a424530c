// 代替 KudySharp 框架的 Utils（无包源提供）：只含项目调用到的成员，行为按调用方推定。
using System;
using System.Text;

namespace KudySharp.Utility
{
    public static class Utils
    {
        /// <summary>
        /// "true"/"1"/"on"/"yes"（不区分大小写，去掉首尾空白）为 true，其余（含 null）为 false
        /// </summary>
        public static bool StringToBool(string value)
        {
            return StringToBool(value, false);
        }

        /// <summary>
        /// "true"/"1"/"on"/"yes" 为 true，"false"/"0"/"off"/"no" 为 false（不区分大小写，去掉首尾空白）；
        /// 空或无法识别时返回 defaultValue
        /// </summary>
        public static bool StringToBool(string value, bool defaultValue)
        {
            if (value == null)
                return defaultValue;
            switch (value.Trim().ToLowerInvariant())
            {
                case "true":
                case "1":
                case "on":
                case "yes":
                    return true;
                case "false":
                case "0":
                case "off":
                case "no":
                    return false;
                default:
                    return defaultValue;
            }
        }

        /// <summary>
        /// 是否为 IPv4 点分十进制地址（四段，每段 0-255，不去空白）
        /// </summary>
        public static bool IsIpAddress(string text)
        {
            if (string.IsNullOrEmpty(text))
                return false;
            string[] parts = text.Split('.');
            if (parts.Length != 4)
                return false;
            foreach (string part in parts)
            {
                if (part.Length < 1 || part.Length > 3)
                    return false;
                foreach (char c in part)
                {
                    if (c < '0' || c > '9')
                        return false;
                }
                if (int.Parse(part) > 255)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 全角转半角：U+FF01-U+FF5E 变为 U+0021-U+007E，全角空格 U+3000 变为空格
        /// </summary>
        public static string StringToDbcCase(string text)
        {
            if (text == null)
                return null;
            StringBuilder sb = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (c == '\u3000')
                    sb.Append(' ');
                else if (c >= '\uFF01' && c <= '\uFF5E')
                    sb.Append((char)(c - 0xFEE0));
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 相对路径按应用程序根目录（AppDomain 基目录）展开；空串即根目录本身
        /// </summary>
        public static string GetFullPath(string path)
        {
            return System.IO.Path.GetFullPath(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path ?? string.Empty));
        }
    }
}
