/*
 * Reads and writes a user's temporary permissions for one system through the user temp permission
 * provider. The write serializes the permission dictionary to JSON and sends it with an enabled
 * flag and a begin and end date. One call covers both adding and editing the record for that user
 * and system pair.
 */
using System;
using System.Collections.Generic;
using KudySharp.Utility;
using DALNETEC.Core.Data.IProvider;
using DALNETEC.Core.Models;
using DALNETEC.Core.Modules;

namespace DALNETEC.Business
{
    public static class UserTempPermissionService
    {
        /// <summary>
        /// The flag and dates are forwarded unchanged, and only the dictionary is converted, into a
        /// JSON string keyed by permission code.
        /// </summary>
        public static bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, Dictionary<string, PermissionValueModel> permissionValues, bool enabled, DateTime beginDate, DateTime endDate)
        {
            string permissionJsonData = permissionValues.ToJsonStringEx();
            return ServiceContext.Current.CreateChannel<UserTempPermissionProviderModule, IUserTempPermissionProvider, bool>(
                client => client.AddOrEditByUserIdAndSystemId(userId, systemId, permissionJsonData, enabled, beginDate, endDate));
        }

        public static UserTempPermissionModel GetByUserIdAndSystemId(Guid userId, Guid systemId)
        {
            return ServiceContext.Current.CreateChannel<UserTempPermissionProviderModule, IUserTempPermissionProvider, UserTempPermissionModel>(
                client => client.GetByUserIdAndSystemId(userId, systemId));
        }
    }
}
