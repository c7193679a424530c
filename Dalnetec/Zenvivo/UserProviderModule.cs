/*
 * Registers UserProviderService as the implementation behind IUserProvider through the base
 * module's generic arguments, and identifies it by a fixed token string and the service name
 * below.
 */
using Dalnetec.Data;
using Dalnetec.IDataProvider;

namespace Dalnetec.Zenvivo
{
    public sealed class UserProviderModule : DalnetecProviderModuleBase<IUserProvider, UserProviderService>
    {
        public override string Token
        {
            get
            {
                return "1011d10b2361997148f3765fb167e739a4e285ca33414446324338384241";
            }
        }
        public override string ServiceName
        {
            get
            {
                return "UserProviderService";
            }
        }
    }
}
