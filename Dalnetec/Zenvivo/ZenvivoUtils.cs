/*
 * Helpers for service code and callers. TryFunc runs a delegate and turns any exception into a
 * logged error, a message on the current channel context and a default result. The CreateChannel
 * overloads open a client channel to the server named in the Dalnetec_ZENVIVO setting.
 */
using System;

using KudySharp.Frameworks.WcfModuleFramework;

using static Dalnetec.Utility.LogManager;

namespace Dalnetec.Zenvivo
{
    /// <summary>
    /// 工具集
    /// </summary>
    public static class ZenvivoUtils
    {
        /// <summary>
        /// 带try ... catch ...的函数调用
        /// </summary>
        public static T TryFunc<T>(Logger logger, Func<T> func)
        {
            try
            {
                return func();
            }
            catch (Exception ex)
            {
                if (logger.IsErrorEnabled)
                {
                    logger.Error(ex);
                }
                // Callers see the failure only through ReturnMessage and the default return value,
                // for example 0 for int or null for a reference type.
                DalnetecChannelContext.Current.ReturnMessage = $"发现错误：{ex.Message}";
                return default(T);
            }
        }


        /// <summary>
        /// 创建通道
        /// </summary>
        public static void CreateChannel<TModule, TChannel>(Action<TChannel> action, params string[] routingServers)
            where TModule : IModule, new()
        {
            // The setting must be a host and port joined by ':'. For example, "svc:9000" gives
            // server "svc" and port 9000, and int.Parse throws on a non-numeric port.
            string[] serverAndPort = (Dalnetec.Utility.AppUtils.Dalnetec_ZENVIVO).Split(new char[] { ':' });
            var server_ZENVIVO = serverAndPort[0];
            var port = int.Parse(serverAndPort[1]);
            ModuleClient.CreateChannel<TModule, TChannel>(server_ZENVIVO, port, action, routingServers);
        }

        /// <summary>
        /// 创建通道
        /// </summary>
        public static TResult CreateChannel<TModule, TChannel, TResult>(Func<TChannel, TResult> action, params string[] routingServers)
            where TModule : IModule, new()
        {
            string[] serverAndPort = (Dalnetec.Utility.AppUtils.Dalnetec_ZENVIVO).Split(new char[] { ':' });
            var server_ZENVIVO = serverAndPort[0];
            var port = int.Parse(serverAndPort[1]);
            return ModuleClient.CreateChannel<TModule, TChannel, TResult>(server_ZENVIVO, port, action, routingServers);
        }
    }
}
