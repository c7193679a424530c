/*
 * Stores and reads per-user, per-system permissions through IUserPermissionProvider via
 * ServiceContext.Current.CreateChannel. Writes serialize the permission dictionary to JSON
 * locally, so the provider only ever receives a string.
 */
using System;
using System.Collections.Generic;

using DALNETEC.Core;
using DALNETEC.Core.Data.IProvider;
using DALNETEC.Core.Models;
using DALNETEC.Core.Modules;
using KudySharp.Utility;

namespace DALNETEC.Business
{
    public static class UserPermissionService
    {
        /// <summary>
        /// 添加或根据UserId和SystemId编辑
        /// </summary>
        public static bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, Dictionary<string, PermissionValueModel> permissionValues)
        {
            // Serialization happens before the channel opens, so the provider gets text rather
            // than the dictionary; a null dictionary is passed to ToJsonStringEx as it is.
            string permissionJsonData = permissionValues.ToJsonStringEx();
            return ServiceContext.Current.CreateChannel<UserPermissionProviderModule, IUserPermissionProvider, bool>(client =>
                client.AddOrEditByUserIdAndSystemId(userId, systemId, permissionJsonData));
        }

        /// <summary>
        /// 根据UserId和SystemId获取
        /// </summary>
        public static UserPermissionModel GetByUserIdAndSystemId(Guid userId, Guid systemId)
        {
            // The provider's model is returned unchanged; this method does no JSON parsing of the
            // stored data.
            return ServiceContext.Current.CreateChannel<UserPermissionProviderModule, IUserPermissionProvider, UserPermissionModel>(client =>
                client.GetByUserIdAndSystemId(userId, systemId));
        }
    }
}
