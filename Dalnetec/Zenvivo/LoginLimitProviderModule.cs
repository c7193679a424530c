/*
 * Registers the login-limit service with the provider module base, pairing the ILoginLimitProvider
 * interface with LoginLimitProviderService under a fixed token and service name.
 */
using Dalnetec.Zenvivo;
using Dalnetec.IDataProvider;
namespace Dalnetec.Zenvivo
{
    public sealed class LoginLimitProviderModule : DalnetecProviderModuleBase<ILoginLimitProvider, LoginLimitProviderService> 
    {
        public override string Token
        {
            get
            {
                return "fd334edc5a021ef42d431fe8c9d78a6321769cb431323444453444434535";
            }
        }


        public override string ServiceName
        {
            get
            {
                // This is the same text as the implementing class name.
                return "LoginLimitProviderService";
            }
        }
    }

}
