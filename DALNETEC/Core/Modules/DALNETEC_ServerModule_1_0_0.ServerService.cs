/*
 * Answers the connectivity check by setting the return message on the current ChannelContext and
 * echoing the caller's input.
 */
using System;
using DALNETEC.Core.Modules;
using KudySharp.Frameworks.ModuleFramework;
using System.ServiceModel;
using KudySharp;

namespace DALNETEC.Core.Modules
{
    /// <summary>
    /// 提供对服务器信息访问的WCF服务的实现类，一个客户端可以单独访问此类库提供的服务而无需绑定模块。<see cref="IServerService"/> 
    /// </summary>
    public  class ServerService:IServerService
    {

        /// <summary>
        /// 测试服务器连通的方法
        /// </summary>
        /// <param name="info">用户信息</param>
        /// <returns>运算结果返回的字符串</returns>
        public string TestConnect(string info)
        {
            /****证明服务器的srv方法是可以被调用的****/
            ChannelContext.Current.ReturnMessage = "ServerService";
            // Joins the context's "uid" entry, "info:", the input and the server's local time, so
            // uid 7 with "hi" yields "7info:hi " plus the time; a null info adds nothing.
            return ChannelContext.Current["uid"] + "info:" + info + " " + DateTime.Now.ToString();
        }
    }
}
