/*
 * Registers ServerApiService as the implementation of the IServerApiService contract through
 * DalnetecModuleBase, giving the base fixed values for the module token, service name and
 * description, plus a channel verifier. Every property is read-only and returns a constant or a
 * shared instance.
 */
using Dalnetec.Zenvivo;

namespace Dalnetec.Zenvivo
{
    /// <summary>
    /// 主数据管理系统，服务器相关API模块。
    /// </summary>
    public sealed class ServerApiModule : DalnetecModuleBase<IServerApiService, ServerApiService>
    {
        #region properties

        /// <summary>
        /// 获取模块的标识。
        /// </summary>
        public override string Token
        {
            get
            {
                // The token is a fixed literal, so every read returns the same string.
                return "9c9b9df2071362dbf9576543bcec2a244065968730453644303130443737";
            }
        }

        /// <summary>
        /// 获取模块的服务名称。
        /// </summary>
        public override string ServiceName
        {
            get
            {
                return "ServerApiService";
            }
        }

        /// <summary>
        /// 获取模块的服务描述。
        /// </summary>
        public override string ServiceDescription
        {
            get
            {
                return "提供主数据管理系统的服务器信息相关接口服务";
            }
        }

        /// <summary>
        /// Returns the single static verifier, so every read and every module instance share one
        /// object.
        /// </summary>
        public override KudySharp.Frameworks.WcfModuleFramework.IChannelVerifier ChannelVerifier => _apiChannelVerifier;

        /// <summary>
        /// Built once, when the class is initialized.
        /// </summary>
        private static readonly DalnetecApiChannelVerifier _apiChannelVerifier = new DalnetecApiChannelVerifier();

        #endregion
    }
}
