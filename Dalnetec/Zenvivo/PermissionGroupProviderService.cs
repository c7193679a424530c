/*
 * Exposes permission-group operations for systems identified by Guid: adding, renaming, deleting
 * and reordering groups, and reading one group, the system ids behind given groups, or every group
 * of a system. Each method hands its arguments unchanged to the registered provider and returns
 * that provider's result through TryFunc.
 */
using Dalnetec.IDataProvider;
using Dalnetec.Model;
using Dalnetec.Utility;
using System;
using System.Collections.Generic;

namespace Dalnetec.Zenvivo
{
    /// <summary>
    /// Forwards each call to the IPermissionGroupProvider held by Data.DataProviderManager, running
    /// it through ZenvivoUtils.TryFunc with this class's logger, so every member keeps the same
    /// signature as the provider it wraps.
    /// </summary>
    public sealed class PermissionGroupProviderService : IPermissionGroupProvider
    {
        /// <summary>
        /// Static, so one logger is shared by all instances and passed to TryFunc on every call.
        /// </summary>
        private static LogManager.Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The provider is looked up inside the lambda, so the lookup runs on each call and falls
        /// under TryFunc's handling along with the operation itself.
        /// </summary>
        public bool Add(Guid systemId, string name)
            => ZenvivoUtils.TryFunc(logger, () => Data.DataProviderManager.Get<IPermissionGroupProvider>().Add(systemId, name));

        public bool EditById(Guid id, string name)
            => ZenvivoUtils.TryFunc(logger, () => Data.DataProviderManager.Get<IPermissionGroupProvider>().EditById(id, name));

        public bool DeleteByIds(Guid[] ids)
            => ZenvivoUtils.TryFunc(logger, () => Data.DataProviderManager.Get<IPermissionGroupProvider>().DeleteByIds(ids));

        public bool SetOrderByIds(Guid[] ids)
            => ZenvivoUtils.TryFunc(logger, () => Data.DataProviderManager.Get<IPermissionGroupProvider>().SetOrderByIds(ids));

        public PermissionGroupModel GetById(Guid id)
            => ZenvivoUtils.TryFunc(logger, () => Data.DataProviderManager.Get<IPermissionGroupProvider>().GetById(id));

        /// <summary>
        /// The list comes straight from the provider, with no copying or filtering here.
        /// </summary>
        public IList<Guid> GetSystemIdsByIds(Guid[] ids)
            => ZenvivoUtils.TryFunc(logger, () => Data.DataProviderManager.Get<IPermissionGroupProvider>().GetSystemIdsByIds(ids));

        public IList<PermissionGroupModel> GetAllBySystemId(Guid systemId)
            => ZenvivoUtils.TryFunc(logger, () => Data.DataProviderManager.Get<IPermissionGroupProvider>().GetAllBySystemId(systemId));
    }
}
