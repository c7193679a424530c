/*
 * Manages the permission groups owned by a system: adding, renaming, deleting and reordering them,
 * plus lookups by ID and by system. Each method wraps a single IPermissionGroupProvider call in a
 * lambda passed to ServiceContext.Current.CreateChannel and returns its result. List results are
 * copied with ToList inside the lambda. Only GetSystemIdsByIds checks its input before it calls
 * the provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalnetec.IDataProvider;
using Dalnetec.Model;
using Dalnetec.Zenvivo;

namespace Dalnetec.Business
{
    public static class PermissionGroupService
    {
        #region 成员增删改

        #region 添加

        /// <summary>
        /// 添加
        /// </summary>
        public static Boolean Add(Guid systemId,String name)
        {
            // The system ID and the name go to the provider as given; no check for an empty or
            // duplicate name is made here.
            return ServiceContext.Current.CreateChannel<PermissionGroupProviderModule, IPermissionGroupProvider, Boolean>(proxy => proxy.Add(systemId, name));
        }
        #endregion

        #region 编辑

        /// <summary>
        /// 编辑指定ID的记录
        /// </summary>
        public static Boolean EditById(Guid id,String name)
        {
            return ServiceContext.Current.CreateChannel<PermissionGroupProviderModule, IPermissionGroupProvider, Boolean>(proxy => proxy.EditById(id, name));
        }
        #endregion

        #region 删除

        /// <summary>
        /// 根据ID删除记录
        /// </summary>
        public static Boolean DeleteByIds(Guid[] ids)
        {
            // The ids array is passed through unchecked, so null or empty input reaches the
            // provider.
            return ServiceContext.Current.CreateChannel<PermissionGroupProviderModule, IPermissionGroupProvider, Boolean>(proxy => proxy.DeleteByIds(ids));
        }
        #endregion

        #region 排序

        /// <summary>
        /// 根据ID来批量设置记录的顺序号 - 不支持接口调用过程
        /// </summary>
        public static Boolean SetOrderByIds(Guid[] ids)
        {
            // The array is forwarded as given, so the provider receives the elements in the
            // caller's order.
            return ServiceContext.Current.CreateChannel<PermissionGroupProviderModule, IPermissionGroupProvider, Boolean>(proxy => proxy.SetOrderByIds(ids));
        }
        #endregion

        #endregion

        #region 成员查询

        #region 根据ID查询

        /// <summary>
        /// 根据ID查询指定的成员信息
        /// </summary>
        public static PermissionGroupModel GetById(Guid id)
        {
            return ServiceContext.Current.CreateChannel<PermissionGroupProviderModule, IPermissionGroupProvider, PermissionGroupModel>(proxy => proxy.GetById(id));
        }

        /// <summary>
        /// 根据权限组编号来批量获取系统编号列表
        /// </summary>
        public static List<Guid> GetSystemIdsByIds(Guid[] ids)
        {
            // A null or empty array short-circuits to a new empty list without calling
            // CreateChannel, so callers never get null for that input.
            if (ids == null || ids.Length == 0) return new List<Guid>();

            // ToList copies the provider's sequence into a new list inside the lambda, so
            // enumeration has finished when the result is returned.
            return ServiceContext.Current.CreateChannel<PermissionGroupProviderModule, IPermissionGroupProvider, List<Guid>>(proxy => proxy.GetSystemIdsByIds(ids).ToList());
        }
        #endregion

        #region 返回列表

        /// <summary>
        /// 根据系统ID获取所属的所有权限组
        /// </summary>
        public static List<PermissionGroupModel> GetAllBySystemId(Guid systemId)
        {
            return ServiceContext.Current.CreateChannel<PermissionGroupProviderModule, IPermissionGroupProvider, List<PermissionGroupModel>>(proxy => proxy.GetAllBySystemId(systemId).ToList());
        }
        #endregion

        #endregion
    }
}
