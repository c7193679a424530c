/*
 * WCF contract storing temporary permission JSON per user and system, with an enabled flag and a
 * begin and end date.
 */
using System;
using System.ServiceModel;
using Dalnetec.Model;

namespace Dalnetec.IDataProvider
{
    [ServiceContract]
    public interface IUserTempPermissionProvider
    {
        [OperationContract]
        bool AddOrEditByUserIdAndSystemId(Guid userId, Guid systemId, string permissionJsonData, bool enabled, DateTime beginDate, DateTime endDate);

        [OperationContract]
        UserTempPermissionModel GetByUserIdAndSystemId(Guid userId, Guid systemId);
    }
}
