/*
 * Registers a WCF connectivity-test service: ServerModule pairs the IServerService contract with
 * its ServerService implementation and gives it a name, description and token, and TestConnect
 * echoes the caller's context and input.
 */
namespace DALNETEC.Core.Modules
{
    using KudySharp.Frameworks.WcfModuleFramework;
    using System.ServiceModel;
    using Dalnetec.Zenvivo;

    public class ServerModule : DalnetecModuleBase<IServerService, ServerService>
    {
        public override string ServiceName { get { return "ServerService"; } }
        public override string ServiceDescription { get { return "提供主数据管理系统的服务器信息相关接口服务"; } }

        public override string Token
        {
            get
            {
                return "8638f799fd990a10e6deea1c595521b82a12f38839383638454637363734";
            }
        }
    }

    public class ServerService : IServerService
    {
        public string TestConnect(string info)
        {
            DalnetecChannelContext.Current.ReturnMessage = "ServerService";
            // Builds the reply from the channel context's "uid" entry, the given info, and the
            // server's local time.
            return DalnetecChannelContext.Current["uid"] + "info:" + info + " " + System.DateTime.Now.ToString();
        }
    }

    [ServiceContract(Namespace="http://dalnetec.vendor.example/ServerService")]
    public interface IServerService
    {
        /// <summary>
        /// TestConnect is the contract's only exposed operation.
        /// </summary>
        [OperationContract]
        string TestConnect(string info);
    }
}
