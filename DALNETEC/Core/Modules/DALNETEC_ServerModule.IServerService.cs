using System.ServiceModel;

using KudySharp.Frameworks.ModuleFramework;

namespace DALNETEC.Core.Modules
{
    /// <summary>
    /// 服务器服务接口
    /// </summary>
    [System.ServiceModel.ServiceContract(Namespace = "http://services.example/DALNETEC_ServerModule")]
    public interface IServerService
    {
        /// <summary>
        /// 测试服务器连接
        /// </summary>
        /// <param name="info">输入信息</param>
        /// <returns>服务器返回信息</returns>
        [System.ServiceModel.OperationContract]
        string TestConnect(string info);
    }
}
