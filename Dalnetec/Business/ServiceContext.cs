/*
 * Supplies the Dalnetec settings to ServiceContextBase and passes its own type as the base's type
 * argument. The service classes reach it through ServiceContext.Current before creating channels.
 * CookieDomain returns an empty string.
 */
using System;
using Dalnetec.SingleSignOn;
using KudySharp.Utility;

namespace Dalnetec.Business
{
    public sealed class ServiceContext : ServiceContextBase<ServiceContext>
    {
        public static readonly Guid RDM_SystemId = new Guid("43cf750f-bf55-415f-926d-72639fae3953");

        #region override

        public static readonly Guid Dalnetec_SystemId = new Guid("1806e0e0-1984-4a84-b409-b0f1f8ddf0fe");

        /// <summary>
        /// The context reports Dalnetec_SystemId as its system, not RDM_SystemId.
        /// </summary>
        public override Guid SystemId {
            get {
                return Dalnetec_SystemId;
            }
        }

        public override string CookieDomain {
            get {
                return string.Empty;
            }
        }

        #endregion
    }
}
