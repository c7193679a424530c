/*
 * Registers the login-state service by pairing the ILoginStateProvider contract with
 * LoginStateProviderService through the module base class, overriding its fixed token and service
 * name.
 */
using Dalnetec.IDataProvider;
using Dalnetec.Data;
namespace Dalnetec.Zenvivo
{
    public sealed class LoginStateProviderModule : DalnetecProviderModuleBase<ILoginStateProvider, LoginStateProviderService>
    {
        #region Token
        public override string Token
        {
            get
            {
                return "e2996a70aa60bf4c52c79f06a78213da8ef8884237413641324237433046";
            }
        }
        #endregion Token

        /// <summary>
        /// Returns a literal that matches the implementing class's name.
        /// </summary>
        public override string ServiceName
        {
            get
            {
                return "LoginStateProviderService";
            }
        }


    }
}
