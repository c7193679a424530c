/*
 * Exposes server and server-group operations by forwarding each call to the IServerProvider that
 * DataProviderManager returns at that moment, wrapped in ZenvivoUtils.TryFunc with the class-wide
 * logger. The provider is looked up again on every call, and the service keeps no per-instance
 * state, so calls need no set order. ServerProviderModule pairs the IServerProvider interface with
 * ServerProviderService through DalnetecProviderModuleBase and supplies a fixed token and service
 * name.
 */
using System;
using Dalnetec.Utility;
using Dalnetec.Data;
using Dalnetec.IDataProvider;

namespace Dalnetec.Zenvivo
{
    /// <summary>
    /// Each method has the same shape: resolve the provider, call the matching method with the
    /// arguments unchanged, and let TryFunc handle logging and failures.
    /// </summary>
    public sealed class ServerProviderService : Dalnetec.IDataProvider.IServerProvider
    {
        public bool Add(Guid parentId, string name, bool isGroup)
        {
            // ZenvivoUtils.TryFunc runs the call against the shared logger; what a failure returns
            // (false, null or a rethrow) is decided there, not here.
            return ZenvivoUtils.TryFunc<bool>(logger, () =>
                       DataProviderManager.Get<IServerProvider>().Add(parentId, name, isGroup));
        }

        public bool EditById(Guid id, string name)
        {
            return ZenvivoUtils.TryFunc<bool>(logger, () =>
                       DataProviderManager.Get<IServerProvider>().EditById(id, name));
        }

        public bool DeleteByIds(Guid[] ids)
        {
            return ZenvivoUtils.TryFunc<bool>(logger, () =>
                       DataProviderManager.Get<IServerProvider>().DeleteByIds(ids));
        }

        /// <summary>
        /// The ids array is passed through as given, so the provider gets the caller's sequence
        /// with no sorting or de-duplication here.
        /// </summary>
        public bool SetOrderByIds(Guid[] ids)
        {
            return ZenvivoUtils.TryFunc<bool>(logger, () =>
                       DataProviderManager.Get<IServerProvider>().SetOrderByIds(ids));
        }

        public Dalnetec.Model.ServerModel GetById(Guid id)
        {
            return ZenvivoUtils.TryFunc<Dalnetec.Model.ServerModel>(logger, () =>
                       DataProviderManager.Get<IServerProvider>().GetById(id));
        }

        public System.Collections.Generic.IList<Dalnetec.Model.ServerModel> GetByIds(Guid[] ids)
        {
            return ZenvivoUtils.TryFunc<System.Collections.Generic.IList<Dalnetec.Model.ServerModel>>(logger, () =>
                       DataProviderManager.Get<IServerProvider>().GetByIds(ids));
        }

        /// <summary>
        /// Like GetByIds, this only forwards the ids; how the result differs from GetByIds is
        /// decided by the provider.
        /// </summary>
        public System.Collections.Generic.IList<Dalnetec.Model.ServerModel> GetWholeTreeByIds(Guid[] ids)
        {
            return ZenvivoUtils.TryFunc<System.Collections.Generic.IList<Dalnetec.Model.ServerModel>>(logger, () =>
                       DataProviderManager.Get<IServerProvider>().GetWholeTreeByIds(ids));
        }

        public System.Collections.Generic.IList<Dalnetec.Model.ServerModel> GetAllGroupsByParentId(Guid parentId)
        {
            return ZenvivoUtils.TryFunc<System.Collections.Generic.IList<Dalnetec.Model.ServerModel>>(logger, () =>
                       DataProviderManager.Get<IServerProvider>().GetAllGroupsByParentId(parentId));
        }




        public System.Collections.Generic.IList<Dalnetec.Model.ServerModel> GetAllGroupsAndServersByParentId(Guid parentId)
        {
            return ZenvivoUtils.TryFunc<System.Collections.Generic.IList<Dalnetec.Model.ServerModel>>(logger, () =>
                       DataProviderManager.Get<IServerProvider>().GetAllGroupsAndServersByParentId(parentId));
        }

        public System.Collections.Generic.IList<Dalnetec.Model.ServerModel> GetDirectGroupsAndServersByParentId(Guid parentId)
        {
            return ZenvivoUtils.TryFunc<System.Collections.Generic.IList<Dalnetec.Model.ServerModel>>(logger, () =>
                       DataProviderManager.Get<IServerProvider>().GetDirectGroupsAndServersByParentId(parentId));
        }


        /// <summary>
        /// Static, so one logger is shared by every ServerProviderService instance, and it is set
        /// before any method passes it to TryFunc.
        /// </summary>
        static Dalnetec.Utility.LogManager.Logger logger = Dalnetec.Utility.LogManager.GetCurrentClassLogger();
    }

    /// <summary>
    /// The two generic arguments bind the interface to this file's service class.
    /// </summary>
    public sealed class ServerProviderModule : DalnetecProviderModuleBase<Dalnetec.IDataProvider.IServerProvider, ServerProviderService>
    {
        public override string Token
        {
            get
            {
                // A constant string returned unchanged on every read; how it is checked or used is
                // decided outside this class.
                return "51414459179af36ecab0f03f2c8d8286ea9d17e746443234334141443135";
            }
        }

        public override string ServiceName
        {
            get
            {
                // Matches the service class name above.
                return "ServerProviderService";
            }
        }
    }
}
