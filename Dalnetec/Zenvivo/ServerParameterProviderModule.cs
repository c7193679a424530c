/*
 * Binds the IServerParameterProvider contract to ServerParameterProviderService through the shared
 * module base, supplying a fixed token and service name.
 */
using Dalnetec.Data;
using Dalnetec.IDataProvider;
using Dalnetec.Zenvivo;

namespace Dalnetec.Zenvivo
{
    public sealed class ServerParameterProviderModule : DalnetecProviderModuleBase<IServerParameterProvider, ServerParameterProviderService>
    {
        public override string Token
        {
            get { return "9d9e38ecc68ab29d1fbe7b2c2efcbe4559cea57644464545464544453338"; } 
		}
		
		public override string ServiceName
        {
            // Matches the implementing class name exactly.
            get { return "ServerParameterProviderService"; }
        }
    }
}
