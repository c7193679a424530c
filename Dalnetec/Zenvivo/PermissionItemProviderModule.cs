/*
 * Registers the permission item provider module by pairing the provider interface with its service
 * class and supplying a fixed token and service name.
 */
namespace Dalnetec.Zenvivo
{
    using Dalnetec.Data;
    using Dalnetec.IDataProvider;
    using Dalnetec.Model;

    public sealed class PermissionItemProviderModule : DalnetecProviderModuleBase<IPermissionItemProvider, PermissionItemProviderService>
    {
        public override string Token
        {
            get { return @"a20ca4d82ff6b84e50e8fc8239c2022c4409fbbe44323633463835464533"; }
        }
        public override string ServiceName
        {
            // Matches the service class's own name.
            get { return "PermissionItemProviderService"; }
        }
    }
}
