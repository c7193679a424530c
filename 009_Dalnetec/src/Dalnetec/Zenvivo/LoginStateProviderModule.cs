using Dalnetec.IDataProvider;
using Dalnetec.Data;
namespace Dalnetec.Zenvivo
{
    /// <summary>
    /// Binds the ILoginStateProvider contract to LoginStateProviderService, so the host exposes the
    /// service under the name given below.
    /// </summary>
    public sealed class LoginStateProviderModule : DalnetecProviderModuleBase<ILoginStateProvider, LoginStateProviderService>
    {
        #region Token
        public override string Token
        {
            get
            {
                return "dcf6b4136bbcc924960ba2cebfce82e23411e80134443442334144303343";
            }
        }
        #endregion Token

        public override string ServiceName
        {
            get
            {
                // Must match the service class name; changing it alters the name the service is
                // registered under.
                return "LoginStateProviderService";
            }
        }


    }
}
