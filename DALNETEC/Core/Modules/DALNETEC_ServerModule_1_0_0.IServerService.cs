using System.ServiceModel;

namespace DALNETEC.Core.Modules
{
    /// <summary>
    /// 提供对服务器信息访问的WCF服务接口，一个客户端可以单独访问此类库提供的服务而无需绑定模块。<see cref="IServerService"/> 
    /// </summary>
    [ServiceContract(Namespace = "http://dalnetec.example/DALNETEC_ServerModule_1_0_0")]
    public interface IServerService
    {
        /// <summary>
        /// 测试服务器连通的方法
        /// </summary>
        /// <param name="info">用户信息</param>
        /// <returns>返回信息资讯</returns>
        [OperationContract]
        string TestConnect(string info);
    }
}
