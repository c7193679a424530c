// 代替 KudySharp 框架的 DataReader（无包源提供）：只含项目调用到的成员，行为按调用方推定。
using System;
using System.Data.Common;
using System.Globalization;

namespace KudySharp.Data
{
    /// <summary>
    /// 按列名读取当前行；DBNull 得到默认值（字符串为 ""）。拥有数据库连接，Dispose 时关闭读取器和连接。
    /// </summary>
    public class DataReader : IDisposable
    {
        private readonly DbDataReader reader;
        private readonly DbConnection connection;

        internal DataReader(DbDataReader reader, DbConnection connection)
        {
            this.reader = reader;
            this.connection = connection;
        }

        /// <summary>
        /// 移到下一行，没有更多行时为 false
        /// </summary>
        public bool Read()
        {
            return this.reader.Read();
        }

        private object GetValue(string column)
        {
            object value = this.reader[column];
            return value == DBNull.Value ? null : value;
        }

        public Guid GetGuid(string column)
        {
            object value = this.GetValue(column);
            if (value == null)
                return Guid.Empty;
            if (value is Guid)
                return (Guid)value;
            byte[] bytes = value as byte[];
            if (bytes != null)
                return new Guid(bytes);
            string text = Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
            return text.Length == 0 ? Guid.Empty : Guid.Parse(text);
        }

        public string GetString(string column)
        {
            object value = this.GetValue(column);
            return value == null ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public bool GetBoolean(string column)
        {
            object value = this.GetValue(column);
            if (value == null)
                return false;
            string text = value as string;
            if (text != null)
            {
                text = text.Trim();
                return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
            }
            return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }

        public int GetInt32(string column)
        {
            object value = this.GetValue(column);
            return value == null ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        public byte GetByte(string column)
        {
            object value = this.GetValue(column);
            return value == null ? (byte)0 : Convert.ToByte(value, CultureInfo.InvariantCulture);
        }

        public DateTime GetDateTime(string column)
        {
            object value = this.GetValue(column);
            return value == null ? default(DateTime) : Convert.ToDateTime(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 列可以是 TIME 值，也可以是 TimeSpan 文本（如 "08:30:00"）
        /// </summary>
        public TimeSpan GetTimeSpan(string column)
        {
            object value = this.GetValue(column);
            if (value == null)
                return TimeSpan.Zero;
            if (value is TimeSpan)
                return (TimeSpan)value;
            string text = Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
            return text.Length == 0 ? TimeSpan.Zero : TimeSpan.Parse(text, CultureInfo.InvariantCulture);
        }

        public void Dispose()
        {
            this.reader.Dispose();
            this.connection.Dispose();
        }
    }
}
