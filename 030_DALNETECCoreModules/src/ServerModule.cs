namespace DALNETEC.Core.Modules
{
    using KudySharp.Frameworks.ModuleFramework;
    using System.ServiceModel;

    [Module(ServiceName="ServerService", ServiceDescription="提供主数据管理系统的服务器信息相关接口服务")]
    public class ServerModule : ModuleBase<ServerModule, IServerService, ServerService>
    {
        public override string Token
        {
            get
            {
                return "YOUR_MODULE_TOKEN";
            }
        }
    }

    public class ServerService : IServerService
    {
        public string TestConnect(string info)
        {
            // Sets the reply message to the service name, so callers can tell which module
            // answered.
            ChannelContext.Current.ReturnMessage = "ServerService";
            // Format is uid, then "info:", the caller's text, a space and local server time; a uid
            // of "u1" and info "ping" gives "u1info:ping 10:00..." with no separator before
            // "info:".
            return ChannelContext.Current["uid"] + "info:" + info + " " + System.DateTime.Now.ToString();
        }
    }

    [ServiceContract(Namespace="http://dalnetec.vendor.example/ServerService")]
    public interface IServerService
    {
        [OperationContract]
        string TestConnect(string info);
    }
}
