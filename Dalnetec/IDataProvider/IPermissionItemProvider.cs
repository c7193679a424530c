/*
 * WCF contract for permission items that belong to a permission group, each with a code, a display
 * name, a PermissionItemDisplayStyle, and JSON data given by a URL and a constant string. Items
 * are fetched by id, by system id plus code, by group or by system; bulk delete and reordering
 * take id arrays, and GetSystemIdsByIds maps items back to their systems.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Dalnetec.Model;

namespace Dalnetec.IDataProvider
{
    [ServiceContract]
    public interface IPermissionItemProvider
    {
        [OperationContract]
        bool Add(Guid permissionGroupId, string code, string displayName, PermissionItemDisplayStyle displayStyle, string jsonDataUrl, string jsonDataConst);

        [OperationContract]
        bool EditById(Guid id, Guid permissionGroupId, string code, string displayName, PermissionItemDisplayStyle displayStyle, string jsonDataUrl, string jsonDataConst);

        [OperationContract]
        bool DeleteByIds(Guid[] ids);

        [OperationContract]
        bool SetOrderByIds(Guid[] ids);

        [OperationContract]
        PermissionItemModel GetById(Guid id);

        [OperationContract]
        PermissionItemModel GetBySystemIdAndCode(Guid systemId, string code);

        [OperationContract]
        IList<Guid> GetSystemIdsByIds(Guid[] ids);

        [OperationContract]
        IList<PermissionItemModel> GetAllBySystemId(Guid systemId);

        [OperationContract]
        IList<PermissionItemModel> GetAllByPermissionGroupId(Guid permissionGroupId);
    }
}
