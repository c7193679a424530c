/*
 * Reads the database provider and connection string from application settings on first access and
 * keeps them in static fields for later reads.
 */
using System.Configuration;
using KudySharp.Utility;

namespace Dalnetec.Zenvivo
{
    /// <summary>
    /// 配置类
    /// </summary>
    public static class ZenvivoConfigs
    {
        /// <summary>
        /// 支持的数据库类型
        /// </summary>
        public static string Dalnetec_Db_Provider
        {
            get
            {
                // A missing key is cached as string.Empty rather than null, so later reads skip
                // ConfigurationManager even when the key is absent.
                if (_Dalnetec_Db_Provider == null)
                {
                    _Dalnetec_Db_Provider = ConfigurationManager.AppSettings["Dalnetec.Db_Provider"] ?? string.Empty;
                }

                return _Dalnetec_Db_Provider;
            }
        }
        /// <summary>
        /// 默认数据库连接
        /// </summary>
        public static string Dalnetec_Db_ConnectionString
        {
            get
            {
                if (_Dalnetec_Db_ConnectionString == null)
                {
                    _Dalnetec_Db_ConnectionString = ConfigurationManager.AppSettings["Dalnetec.Db_ConnectionString"] ?? string.Empty;
                }

                return _Dalnetec_Db_ConnectionString;
            }
        }

        #region 类变量
        /// <summary>
        /// Null marks a setting that has not been read yet; after the first access these fields
        /// hold a non-null value.
        /// </summary>
        private static string _Dalnetec_Db_Provider = null;
        private static string _Dalnetec_Db_ConnectionString = null;
        #endregion
    }
}
