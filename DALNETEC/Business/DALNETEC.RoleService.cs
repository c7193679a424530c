/*
 * Wrapper for role operations: every method opens a channel to the role provider through
 * ServiceContext.Current.CreateChannel and returns the provider's result. Roles are tied to a
 * system and are looked up by Guid. SetPermissionJsonDataById serializes a permission dictionary,
 * of the kind GetPostedPermissionValues builds, into JSON before sending it. GetSystemIdsByIds
 * answers empty input without a remote call.
 */
using System;
using System.Collections.Generic;
using KudySharp.Utility;
using DALNETEC.Core.Data.IProvider;
using DALNETEC.Core.Models;
using DALNETEC.Core.Modules;

namespace DALNETEC.Business
{
    public static class RoleService
    {
        public static bool Add(Guid systemId, string name, string description)
        {
            return ServiceContext.Current.CreateChannel<RoleProviderModule, IRoleProvider, bool>(
                client => client.Add(systemId, name, description));
        }

        /// <summary>
        /// Only the name and description can change here, because the owning system is set once, in
        /// Add.
        /// </summary>
        public static bool EditById(Guid id, string name, string description)
        {
            return ServiceContext.Current.CreateChannel<RoleProviderModule, IRoleProvider, bool>(
                client => client.EditById(id, name, description));
        }

        public static bool SetPermissionJsonDataById(Guid id, Dictionary<string, PermissionValueModel> permissionValues)
        {
            // The dictionary is serialized locally, so the provider receives one JSON string whose
            // keys are the permission codes.
            string permissionJsonData = permissionValues.ToJsonStringEx();
            return ServiceContext.Current.CreateChannel<RoleProviderModule, IRoleProvider, bool>(
                client => client.SetPermissionJsonDataById(id, permissionJsonData));
        }

        public static bool DeleteByIds(Guid[] ids)
        {
            return ServiceContext.Current.CreateChannel<RoleProviderModule, IRoleProvider, bool>(
                client => client.DeleteByIds(ids));
        }

        /// <summary>
        /// Only the id array is sent, so the position of each id is the only ordering information
        /// the provider gets.
        /// </summary>
        public static bool SetOrderByIds(Guid[] ids)
        {
            return ServiceContext.Current.CreateChannel<RoleProviderModule, IRoleProvider, bool>(
                client => client.SetOrderByIds(ids));
        }

        public static RoleModel GetById(Guid id)
        {
            return ServiceContext.Current.CreateChannel<RoleProviderModule, IRoleProvider, RoleModel>(
                client => client.GetById(id));
        }

        public static List<Guid> GetSystemIdsByIds(Guid[] ids)
        {
            // A null or empty array returns a new empty list without contacting the provider, so
            // callers never receive null for that input.
            if (ids == null || ids.Length == 0)
            {
                return new List<Guid>();
            }
            return ServiceContext.Current.CreateChannel<RoleProviderModule, IRoleProvider, List<Guid>>(
                client => client.GetSystemIdsByIds(ids));

        }

        public static List<RoleModel> GetAllBySystemId(Guid systemId)
        {
            return ServiceContext.Current.CreateChannel<RoleProviderModule, IRoleProvider, List<RoleModel>>(
                client => client.GetAllBySystemId(systemId));
        }

        public static List<RoleModel> GetAllBySystemIdAndUserId(Guid systemId, Guid userId)
        {
            return ServiceContext.Current.CreateChannel<RoleProviderModule, IRoleProvider, List<RoleModel>>(
                client => client.GetAllBySystemIdAndUserId(systemId, userId));
        }
    }
}
