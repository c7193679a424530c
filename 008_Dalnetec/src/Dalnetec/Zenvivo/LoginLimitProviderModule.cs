using Dalnetec.Zenvivo;
using Dalnetec.IDataProvider;
namespace Dalnetec.Zenvivo
{
    /// <summary>
    /// Binds ILoginLimitProvider to LoginLimitProviderService through the base module.
    /// </summary>
    public sealed class LoginLimitProviderModule : DalnetecProviderModuleBase<ILoginLimitProvider, LoginLimitProviderService> 
    {
        public override string Token
        {
            get
            {
                return "YOUR_MODULE_TOKEN";
            }
        }


        /// <summary>
        /// Must match the service class name as the host expects it.
        /// </summary>
        public override string ServiceName
        {
            get
            {
                return "LoginLimitProviderService";
            }
        }
    }

}
