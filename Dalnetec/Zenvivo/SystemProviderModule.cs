/*
 * Binds the ISystemProvider interface to SystemProviderService through the shared provider-module
 * base, identified by a token and the service's name. The service adds no logic of its own: each
 * method forwards its arguments to the data-provider implementation and hands back that call's
 * result through ZenvivoUtils.TryFunc.
 */
using System;
using Dalnetec.Data;
using Dalnetec.IDataProvider;
using Dalnetec.Model;

namespace Dalnetec.Zenvivo
{
    /// <summary>
    /// The generic arguments tell the base class which interface is exposed and which type
    /// implements it; this subclass supplies only the token and the name.
    /// </summary>
    public sealed class SystemProviderModule :
        DalnetecProviderModuleBase<ISystemProvider, SystemProviderService>
    {
        public override string Token => "24370994c5d220d6f8a1948f2770e0599aa950f230433031434330333735";
        /// <summary>
        /// nameof gives the text "SystemProviderService" at compile time, so renaming the class
        /// updates this value too.
        /// </summary>
        public override string ServiceName => nameof(SystemProviderService);
        public SystemProviderModule()
        {
        }
    }



    public sealed class SystemProviderService : ISystemProvider
    {

        /// <summary>
        /// Static, so every instance shares one logger.
        /// </summary>
        private static Dalnetec.Utility.LogManager.Logger logger = Dalnetec.Utility.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Each method looks up the registered ISystemProvider on every call and runs it inside
        /// ZenvivoUtils.TryFunc with this class's logger, so a failure in lookup or provider goes to
        /// that logger rather than to the caller.
        /// </summary>
        public bool Add(string name, string description)
        {
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<ISystemProvider>().Add(name, description));
        }

        public bool EditById(Guid id, string name, string description)
        {
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<ISystemProvider>().EditById(id, name, description));
        }

        public bool DeleteByIds(Guid[] ids)
        {
            // The ids array reaches the provider as given, with no null or empty check here.
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<ISystemProvider>().DeleteByIds(ids));
        }

        public bool SetOrderByIds(Guid[] ids)
        {
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<ISystemProvider>().SetOrderByIds(ids));
        }

        public SystemModel GetById(Guid id)
        {
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<ISystemProvider>().GetById(id));
        }

        public System.Collections.Generic.IList<SystemModel> GetAll()
        {
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<ISystemProvider>().GetAll());
        }
    }
}
