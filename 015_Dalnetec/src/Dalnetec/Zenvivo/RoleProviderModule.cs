using Dalnetec.Data;
using Dalnetec.Zenvivo;
using Dalnetec.IDataProvider;
using Dalnetec.Utility;

namespace Dalnetec.Zenvivo
{
    /// <summary>
    /// The base class ties the provider interface to this service type.
    /// </summary>
    public sealed class RoleProviderModule : DalnetecProviderModuleBase<IRoleProvider, RoleProviderService>
    {
        public override string Token
        {
            get
            {
                // This token string is returned as is, and the base class reads it through this
                // override.
                return "YOUR_MODULE_TOKEN";
            }
        }
        public override string ServiceName
        {
            get
            {
                return "RoleProviderService";
            }
        }
    }
}
