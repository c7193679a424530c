/*
 * Provides the same save-and-load pair as the permanent permission service, for temporary
 * permissions. These also carry an enabled flag and a date range. The dictionary is serialized to
 * JSON before the provider call, and the loaded model's JSON is parsed by
 * HtmlUtils.ToPermissionDictionary.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Transactions;
using Dalnetec.Zenvivo;
using Dalnetec.Model;
using Dalnetec.IDataProvider;
using Dalnetec.SingleSignOn;
using KudySharp.Utility;


namespace Dalnetec.Business
{
    public static class UserTempPermissionService
    {
        #region 服务端功能微调

        /// <summary>
        /// enabled, beginDate and endDate go to the provider exactly as given; this method does not
        /// compare the two dates.
        /// </summary>
        public static bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, Dictionary<string, PermissionValueModel> permissionValues, bool enabled, DateTime beginDate, DateTime endDate)
        {
            string permissionJsonData = permissionValues.ToJsonStringEx();
            return ServiceContext.Current.CreateChannel<UserTempPermissionProviderModule, IUserTempPermissionProvider, bool>(proxy => {
                return proxy.AddOrEditByUserIdAndSystemId(userId, systemId, permissionJsonData, enabled, beginDate, endDate);
            });
        }

        /// <summary>
        /// Returns the provider's model unchanged; its PermissionJsonData is what the
        /// UserTempPermissionModel overload of ToPermissionDictionary parses, with null or empty
        /// JSON becoming an empty dictionary.
        /// </summary>
        public static UserTempPermissionModel GetByUserIdAndSystemId(Guid userId, Guid systemId)
        {
            return ServiceContext.Current.CreateChannel<UserTempPermissionProviderModule, IUserTempPermissionProvider, UserTempPermissionModel>(proxy => {
                return proxy.GetByUserIdAndSystemId(userId, systemId);
            });
        }

        #endregion
    }
}
