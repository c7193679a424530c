/*
 * Registers the login-limit provider as a module, binding ILoginLimitProvider to
 * LoginLimitProviderService through the generic base class.
 */
using KudySharp.Frameworks.ModuleFramework;
using DALNETEC.Core.Data.IProvider;
using DALNETEC.Core.Models;
namespace DALNETEC.Core.Modules
{
    [Module(ServiceName = "LoginLimitProviderService", ServiceDescription = "")]
    public class LoginLimitProviderModule :
        ProviderModuleBase<LoginLimitProviderModule, ILoginLimitProvider, LoginLimitProviderService>
    {
        /// <summary>
        /// Returns the same fixed string on every access.
        /// </summary>
        public override string Token { get { return "YOUR_MODULE_TOKEN"; } }
    }
}
