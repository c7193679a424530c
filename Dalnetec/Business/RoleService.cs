/*
 * Forwards role operations to an IRoleProvider proxy obtained through
 * ServiceContext.Current.CreateChannel with RoleProviderModule. Each method hands over a lambda
 * that calls the provider method of the same name and returns its result. Sequence results are
 * turned into lists inside the lambda, so the caller gets a List built before CreateChannel
 * returns. Only two methods do work of their own: one serializes permissions to JSON, and the
 * other skips the call when there are no ids.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using KudySharp.Utility;
using Dalnetec.IDataProvider;
using Dalnetec.Model;
using Dalnetec.Zenvivo;
using Dalnetec.SingleSignOn;

#endregion

namespace Dalnetec.Business
{
    public static class RoleService
    {
        public static bool Add(Guid systemId, string name, string description)
        {
            return ServiceContext.Current.CreateChannel<RoleProviderModule, IRoleProvider, bool>(proxy => proxy.Add(systemId, name, description));
        }

        public static bool EditById(Guid id, string name, string description)
        {
            return ServiceContext.Current.CreateChannel<RoleProviderModule, IRoleProvider, bool>(proxy => proxy.EditById(id, name, description));
        }

        /// <summary>
        /// The dictionary, such as the one GetPostedPermissionValues returns, is serialized to a
        /// single JSON string with ToJsonStringEx before CreateChannel is called, so the provider
        /// receives text rather than models.
        /// </summary>
        public static bool SetPermissionJsonDataById(Guid id, Dictionary<string, PermissionValueModel> permissionValues)
        {
            var permissionJsonData = permissionValues.ToJsonStringEx();
            return ServiceContext.Current.CreateChannel<RoleProviderModule, IRoleProvider, bool>(proxy => proxy.SetPermissionJsonDataById(id, permissionJsonData));
        }

        public static bool DeleteByIds(Guid[] ids)
        {
            return ServiceContext.Current.CreateChannel<RoleProviderModule, IRoleProvider, bool>(proxy => proxy.DeleteByIds(ids));
        }

        public static bool SetOrderByIds(Guid[] ids)
        {
            return ServiceContext.Current.CreateChannel<RoleProviderModule, IRoleProvider, bool>(proxy => proxy.SetOrderByIds(ids));
        }

        public static RoleModel GetById(Guid id)
        {
            return ServiceContext.Current.CreateChannel<RoleProviderModule, IRoleProvider, RoleModel>(proxy => proxy.GetById(id));
        }

        public static List<Guid> GetSystemIdsByIds(Guid[] ids)
        {
            // A null or empty array returns an empty list without calling CreateChannel at all.
            if (ids == null || ids.Length == 0)
                return new List<Guid>();
            return ServiceContext.Current.CreateChannel<RoleProviderModule, IRoleProvider, List<Guid>>(proxy => proxy.GetSystemIdsByIds(ids).ToList());
        }

        public static List<RoleModel> GetAllBySystemId(Guid systemId)
        {
            return ServiceContext.Current.CreateChannel<RoleProviderModule, IRoleProvider, List<RoleModel>>(proxy => proxy.GetAllBySystemId(systemId).ToList());
        }

        public static List<RoleModel> GetAllBySystemIdAndUserId(Guid systemId, Guid userId)
        {
            return ServiceContext.Current.CreateChannel<RoleProviderModule, IRoleProvider, List<RoleModel>>(proxy => proxy.GetAllBySystemIdAndUserId(systemId, userId).ToList());
        }
    }
}
