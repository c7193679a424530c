/*
 * Answers the connection test: sets the channel context's return message, then echoes the input
 * with local time.
 */
using System;
using System.ServiceModel;

using KudySharp.Frameworks.ModuleFramework;

namespace DALNETEC.Core.Modules
{
    /// <summary>
    /// 服务器服务接口实现
    /// </summary>
    public class ServerService : IServerService 
    {
        #region IServerService Members

        /// <summary>
        /// 测试服务器连接
        /// </summary>
        /// <param name="info">输入信息</param>
        /// <returns>服务器返回信息</returns>
        public string TestConnect(string info)
        {
            ChannelContext.Current.ReturnMessage = "ServerService";
            // With uid "u1" and info "ping", the result is "u1info:ping " followed by the current
            // local date and time.
            return ChannelContext.Current["uid"] + "info:" + info + " " + DateTime.Now.ToString();
        }
        #endregion
    }
}
