using Dalnetec.Data;
using Dalnetec.IDataProvider;

namespace Dalnetec.Zenvivo
{
    /// <summary>
    /// Ties the IUserProvider contract to UserProviderService through the shared base module.
    /// </summary>
    public sealed class UserProviderModule : DalnetecProviderModuleBase<IUserProvider, UserProviderService>
    {
        public override string Token
        {
            get
            {
                return "YOUR_MODULE_TOKEN";
            }
        }
        public override string ServiceName
        {
            get
            {
                // Must equal the service class name exactly.
                return "UserProviderService";
            }
        }
    }
}
