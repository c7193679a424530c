using Dalnetec.Data;
using Dalnetec.IDataProvider;
using Dalnetec.Zenvivo;

namespace Dalnetec.Zenvivo
{
    /// <summary>
    /// Binds the service contract to this implementation; the base class does the hosting, this
    /// class only supplies the identifying strings.
    /// </summary>
    public sealed class ServerParameterProviderModule : DalnetecProviderModuleBase<IServerParameterProvider, ServerParameterProviderService>
    {
        public override string Token
        {
            // Fixed token string; keep it unchanged so the module keeps the same identity.
            get { return "7955ebbc7ccf3e1259a0e0d36d68f50ceee54d4d41373636364538433146"; } 
		}
		
		public override string ServiceName
        {
            get { return "ServerParameterProviderService"; }
        }
    }
}
