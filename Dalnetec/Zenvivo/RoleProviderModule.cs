/*
 * Plugs RoleProviderService into the provider module base, keyed on IRoleProvider, and supplies a
 * fixed token and service name.
 */
using Dalnetec.Data;
using Dalnetec.Zenvivo;
using Dalnetec.IDataProvider;
using Dalnetec.Utility;

namespace Dalnetec.Zenvivo
{
    public sealed class RoleProviderModule : DalnetecProviderModuleBase<IRoleProvider, RoleProviderService>
    {
        public override string Token
        {
            get
            {
                return "f640a6deda22e6f37d1f957ef9ac390b1155e54137443245413839394531";
            }
        }
        public override string ServiceName
        {
            get
            {
                // This name matches the RoleProviderService class given as the base's second type
                // argument.
                return "RoleProviderService";
            }
        }
    }
}
