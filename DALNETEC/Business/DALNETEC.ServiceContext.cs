using System;
using KudySharp.Utility;
using DALNETEC.Core.Data.IProvider;
using DALNETEC.Core.Models;
using DALNETEC.Core.Modules;

namespace DALNETEC.Business
{
    /// <summary>
    /// Service context for this system; it reports the DALNETEC system id and an empty cookie domain to
    /// the shared base.
    /// </summary>
    public sealed class ServiceContext : ServiceContextBase<ServiceContext>
    {
        public override Guid SystemId
        {
            get { return DALNETEC_SystemId; }
        }
        public override string CookieDomain
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Fixed system ids; the provider calls key their data by these values, so changing one
        /// detaches existing records.
        /// </summary>
        public static readonly Guid RDM_SystemId = new Guid("c90f87e1-d006-4bb0-b367-f8339209bf81");
        public static readonly Guid DALNETEC_SystemId = new Guid("1806e0e0-1984-4a84-b409-b0f1f8ddf0fe");
    }
}
