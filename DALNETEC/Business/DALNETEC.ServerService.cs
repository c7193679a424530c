/*
 * Pass-through for server and server-group records: each method opens a channel through
 * ServiceContext.Current for ServerProviderModule and returns the provider's result unchanged.
 * Records form a tree through ParentId, with IsGroup marking groups and Order ranking siblings.
 * These are the fields ServerModelsToPermissionTreeViewNodes reads when it nests the returned
 * lists into tree nodes.
 */
using System;
using System.Collections.Generic;
using KudySharp.Utility;
using DALNETEC.Core.Data.IProvider;
using DALNETEC.Core.Models;
using DALNETEC.Core.Modules;

namespace DALNETEC.Business
{
    public static class ServerService
    {
        /// <summary>
        /// The isGroup flag is set only here, because EditById changes nothing but the name.
        /// </summary>
        public static bool Add(Guid parentId, string name, bool isGroup)
        {
            return ServiceContext.Current.CreateChannel<ServerProviderModule, IServerProvider, bool>(
                client => client.Add(parentId, name, isGroup));
        }

        public static bool EditById(Guid id, string name)
        {
            return ServiceContext.Current.CreateChannel<ServerProviderModule, IServerProvider, bool>(
                client => client.EditById(id, name));
        }

        /// <summary>
        /// Several ids go to the provider in one call, and the result is a single bool for the
        /// whole batch.
        /// </summary>
        public static bool DeleteByIds(Guid[] ids)
        {
            return ServiceContext.Current.CreateChannel<ServerProviderModule, IServerProvider, bool>(
                client => client.DeleteByIds(ids));
        }

        /// <summary>
        /// Only the ids are sent, so their position in the array is the only ordering information
        /// passed.
        /// </summary>
        public static bool SetOrderByIds(Guid[] ids)
        {
            return ServiceContext.Current.CreateChannel<ServerProviderModule, IServerProvider, bool>(
                client => client.SetOrderByIds(ids));
        }

        public static ServerModel GetById(Guid id)
        {
            return ServiceContext.Current.CreateChannel<ServerProviderModule, IServerProvider, ServerModel>(
                client => client.GetById(id));
        }

        public static List<ServerModel> GetByIds(Guid[] ids)
        {
            return ServiceContext.Current.CreateChannel<ServerProviderModule, IServerProvider, List<ServerModel>>(
                client => client.GetByIds(ids));
        }

        public static List<ServerModel> GetWholeTreeByIds(Guid[] ids)
        {
            return ServiceContext.Current.CreateChannel<ServerProviderModule, IServerProvider, List<ServerModel>>(
                client => client.GetWholeTreeByIds(ids));
        }

        /// <summary>
        /// The three parent-id queries below share this shape and differ only in which provider
        /// method they call. Results are returned as the provider gives them, without sorting here.
        /// </summary>
        public static List<ServerModel> GetAllGroupsByParentId(Guid parentId)
        {
            return ServiceContext.Current.CreateChannel<ServerProviderModule, IServerProvider, List<ServerModel>>(
                client => client.GetAllGroupsByParentId(parentId));
        }

        public static List<ServerModel> GetAllGroupsAndServersByParentId(Guid parentId)
        {
            return ServiceContext.Current.CreateChannel<ServerProviderModule, IServerProvider, List<ServerModel>>(
                client => client.GetAllGroupsAndServersByParentId(parentId));
        }

        public static List<ServerModel> GetDirectGroupsAndServersByParentId(Guid parentId)
        {
            return ServiceContext.Current.CreateChannel<ServerProviderModule, IServerProvider, List<ServerModel>>(
                client => client.GetDirectGroupsAndServersByParentId(parentId));
        }
    }
}
