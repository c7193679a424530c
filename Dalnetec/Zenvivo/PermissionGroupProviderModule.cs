/*
 * Registers PermissionGroupProviderService as the implementation of IPermissionGroupProvider
 * through the generic base module, supplying a fixed token and the service name.
 */
using Dalnetec.IDataProvider;

namespace Dalnetec.Zenvivo
{
    public sealed class PermissionGroupProviderModule : DalnetecProviderModuleBase<IPermissionGroupProvider, PermissionGroupProviderService>
    {
        public override string Token
            => "9212b697c97e2597d35ff44b6ea29359f0e8b90238303036454630443146";

        public override string ServiceName
            => "PermissionGroupProviderService";
    }
}
