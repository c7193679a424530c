/*
 * Routes permission-group operations to IPermissionGroupProvider through
 * ServiceContext.Current.CreateChannel, with one channel call per method and the arguments passed
 * on untouched. Groups belong to a system: Add takes a systemId, and GetAllBySystemId reads a
 * system's groups back. GetSystemIdsByIds is the only method with local logic, and it returns
 * early on empty input so that no channel is created.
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
    public static class PermissionGroupService
    {
        /// <summary>
        /// 添加
        /// </summary>
        public static bool Add(Guid systemId, string name)
        {
            return ServiceContext.Current.CreateChannel<PermissionGroupProviderModule, IPermissionGroupProvider, bool>(client =>
                client.Add(systemId, name));
        }

        /// <summary>
        /// 根据Id编辑
        /// <see cref="PermissionGroupModel.UpdateTimeStamp"/>
        /// </summary>
        public static bool EditById(Guid id, string name)
        {
            return ServiceContext.Current.CreateChannel<PermissionGroupProviderModule, IPermissionGroupProvider, bool>(client =>
                client.EditById(id, name));
        }

        /// <summary>
        /// 根据Ids删除
        /// </summary>
        public static bool DeleteByIds(Guid[] ids)
        {
            // The whole id array goes to the provider in a single call; a null or empty array is
            // forwarded as it is, unlike in GetSystemIdsByIds.
            return ServiceContext.Current.CreateChannel<PermissionGroupProviderModule, IPermissionGroupProvider, bool>(client =>
                client.DeleteByIds(ids));
        }

        /// <summary>
        /// 根据Ids批量设置Order
        /// </summary>
        public static bool SetOrderByIds(Guid[] ids)
        {
            // Only ids are sent and no order values, so the sequence of the array is the only
            // ordering information the provider receives; for example, passing [c, a, b] hands
            // over that order.
            return ServiceContext.Current.CreateChannel<PermissionGroupProviderModule, IPermissionGroupProvider, bool>(client =>
                client.SetOrderByIds(ids));
        }

        /// <summary>
        /// 根据Id获取
        /// </summary>
        public static PermissionGroupModel GetById(Guid id)
        {
            return ServiceContext.Current.CreateChannel<PermissionGroupProviderModule, IPermissionGroupProvider, PermissionGroupModel>(client =>
                client.GetById(id));
        }

        /// <summary>
        /// 根据Ids获取PermissionGroup的SystemId
        /// 如果Ids为空列表，则直接返回空列表，不访问服务
        /// </summary>
        public static List<Guid> GetSystemIdsByIds(Guid[] ids)
        {
            // A null array and a zero-length array both produce a new empty list, so callers can
            // iterate the result without a null check and no channel is opened.
            if (ids == null || ids.Length == 0)
            {
                return new List<Guid>();
            }
            else
            {
                return ServiceContext.Current.CreateChannel<PermissionGroupProviderModule, IPermissionGroupProvider, List<Guid>>(client =>
                    client.GetSystemIdsByIds(ids));
            }
        }

        /// <summary>
        /// 根据SystemId获取所有permissionGroup
        /// <see cref="PermissionGroupModel.Order"/>
        /// </summary>
        public static List<PermissionGroupModel> GetAllBySystemId(Guid systemId)
        {
            // No sorting happens in this method, so the list arrives in whatever order the
            // provider returns.
            return ServiceContext.Current.CreateChannel<PermissionGroupProviderModule, IPermissionGroupProvider, List<PermissionGroupModel>>(client =>
                client.GetAllBySystemId(systemId));
        }
    }
}
