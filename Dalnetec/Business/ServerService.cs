/*
 * Forwards server and server-group operations to an IServerProvider proxy obtained through
 * ServiceContext.Current.CreateChannel with ServerProviderModule. Each method makes one provider
 * call of the same name and returns its result unchanged, except that sequences are copied into
 * lists inside the lambda. Servers and groups share ServerModel, which is told apart by IsGroup
 * and nested through ParentId.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Dalnetec.IDataProvider;
using Dalnetec.Model;
using Dalnetec.Zenvivo;
using Dalnetec.SingleSignOn;

#endregion

namespace Dalnetec.Business
{
    public static class ServerService
    {
        public static bool Add(Guid parentId, string name, bool isGroup)
        {
            return ServiceContext.Current.CreateChannel<ServerProviderModule, IServerProvider, bool>(proxy => proxy.Add(parentId, name, isGroup));
        }

        public static bool EditById(Guid id, string name)
        {
            return ServiceContext.Current.CreateChannel<ServerProviderModule, IServerProvider, bool>(proxy => proxy.EditById(id, name));
        }

        public static bool DeleteByIds(Guid[] ids)
        {
            return ServiceContext.Current.CreateChannel<ServerProviderModule, IServerProvider, bool>(proxy => proxy.DeleteByIds(ids));
        }

        public static bool SetOrderByIds(Guid[] ids)
        {
            return ServiceContext.Current.CreateChannel<ServerProviderModule, IServerProvider, bool>(proxy => proxy.SetOrderByIds(ids));
        }

        public static ServerModel GetById(Guid id)
        {
            return ServiceContext.Current.CreateChannel<ServerProviderModule, IServerProvider, ServerModel>(proxy => proxy.GetById(id));
        }

        /// <summary>
        /// Unlike RoleService.GetSystemIdsByIds, this method has no early return, so a null or
        /// empty array still leads to a provider call.
        /// </summary>
        public static List<ServerModel> GetByIds(Guid[] ids)
        {
            return ServiceContext.Current.CreateChannel<ServerProviderModule, IServerProvider, List<ServerModel>>(proxy => proxy.GetByIds(ids).ToList());
        }

        /// <summary>
        /// ToList runs inside the lambda, so the provider's sequence is fully enumerated before the
        /// List is handed back to the caller.
        /// </summary>
        public static List<ServerModel> GetWholeTreeByIds(Guid[] ids)
        {
            return ServiceContext.Current.CreateChannel<ServerProviderModule, IServerProvider, List<ServerModel>>(proxy => proxy.GetWholeTreeByIds(ids).ToList());
        }

        public static List<ServerModel> GetAllGroupsByParentId(Guid parentId)
        {
            return ServiceContext.Current.CreateChannel<ServerProviderModule, IServerProvider, List<ServerModel>>(proxy => proxy.GetAllGroupsByParentId(parentId).ToList());
        }

        public static List<ServerModel> GetAllGroupsAndServersByParentId(Guid parentId)
        {
            return ServiceContext.Current.CreateChannel<ServerProviderModule, IServerProvider, List<ServerModel>>(proxy => proxy.GetAllGroupsAndServersByParentId(parentId).ToList());
        }

        public static List<ServerModel> GetDirectGroupsAndServersByParentId(Guid parentId)
        {
            return ServiceContext.Current.CreateChannel<ServerProviderModule, IServerProvider, List<ServerModel>>(proxy => proxy.GetDirectGroupsAndServersByParentId(parentId).ToList());
        }
    }
}
