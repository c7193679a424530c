/*
 * Saves and loads one user's permission values for one system through IUserPermissionProvider.
 * Saving serializes the dictionary to JSON first and sends only the string. Loading returns the
 * stored model, whose PermissionJsonData HtmlUtils.ToPermissionDictionary turns back into a
 * case-insensitive dictionary.
 */
using System;
using System.Collections.Generic;
using Dalnetec.Zenvivo;
using Dalnetec.Model;
using Dalnetec.IDataProvider;
using Dalnetec.SingleSignOn;
using KudySharp.Utility;


namespace Dalnetec.Business
{
    public static class UserPermissionService
    {
        #region 服务端功能微调

        public static bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, Dictionary<string, PermissionValueModel> permissionValues)
        {
            // Serialization runs before CreateChannel, so a value that cannot be serialized throws
            // before any provider call.
            string permissionJsonData = permissionValues.ToJsonStringEx();
            return ServiceContext.Current.CreateChannel<UserPermissionProviderModule, IUserPermissionProvider, bool>(proxy => {
                return proxy.AddOrEditByUserIdAndSystemId(userId, systemId, permissionJsonData);
            });
        }

        public static UserPermissionModel GetByUserIdAndSystemId(Guid userId, Guid systemId)
        {
            return ServiceContext.Current.CreateChannel<UserPermissionProviderModule, IUserPermissionProvider, UserPermissionModel>(proxy => {
                return proxy.GetByUserIdAndSystemId(userId, systemId);
            });
        }

        #endregion
    }
}
