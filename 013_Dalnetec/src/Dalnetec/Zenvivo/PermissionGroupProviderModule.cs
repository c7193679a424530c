using Dalnetec.IDataProvider;

namespace Dalnetec.Zenvivo
{
    /// <summary>
    /// Registers PermissionGroupProviderService as the implementation of IPermissionGroupProvider
    /// through the shared base class.
    /// </summary>
    public sealed class PermissionGroupProviderModule : DalnetecProviderModuleBase<IPermissionGroupProvider, PermissionGroupProviderService>
    {
        /// <summary>
        /// Token and ServiceName are fixed strings; the base class reads them to register this
        /// service.
        /// </summary>
        public override string Token
            => "YOUR_MODULE_TOKEN";

        public override string ServiceName
            => "PermissionGroupProviderService";
    }
}
