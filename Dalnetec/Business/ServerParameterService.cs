/*
 * Manages the named parameter values attached to a server: adding, editing, deleting and
 * reordering them, and looking them up by ID, by server and name, or all at once for one server.
 * Every method forwards one call to an IServerParameterProvider through a lambda passed to
 * ServiceContext.Current.CreateChannel and returns the provider's result. The per-server list is
 * copied with ToList inside the lambda. No argument is checked here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalnetec.IDataProvider;
using Dalnetec.Model;
using Dalnetec.Zenvivo;

namespace Dalnetec.Business
{
    public static class ServerParameterService
    {
        #region 成员增删改

        #region 添加

        /// <summary>
        /// 添加
        /// </summary>
        public static Boolean Add(Guid serverId, String name, String value)
        {
            // The name and value are forwarded as strings; no trimming and no duplicate-name check
            // happens here.
            return ServiceContext.Current.CreateChannel<ServerParameterProviderModule, IServerParameterProvider, Boolean>(proxy => proxy.Add(serverId, name, value));
        }
        #endregion

        #region 编辑

        /// <summary>
        /// 编辑指定ID的记录
        /// </summary>
        public static Boolean EditById(Guid id, String name, String value)
        {
            return ServiceContext.Current.CreateChannel<ServerParameterProviderModule, IServerParameterProvider, Boolean>(proxy => proxy.EditById(id, name, value));
        }
        #endregion

        #region 删除

        /// <summary>
        /// 根据ID删除记录
        /// </summary>
        public static Boolean DeleteByIds(Guid[] ids)
        {
            return ServiceContext.Current.CreateChannel<ServerParameterProviderModule, IServerParameterProvider, Boolean>(proxy => proxy.DeleteByIds(ids));
        }
        #endregion

        #region 排序

        /// <summary>
        /// 根据ID来批量设置记录的顺序号 - 不支持接口调用过程
        /// </summary>
        public static Boolean SetOrderByIds(Guid[] ids)
        {
            // The ids array is forwarded in its given order. Null or empty arrays are not screened
            // here, unlike in PermissionGroupService.GetSystemIdsByIds.
            return ServiceContext.Current.CreateChannel<ServerParameterProviderModule, IServerParameterProvider, Boolean>(proxy => proxy.SetOrderByIds(ids));
        }
        #endregion

        #endregion

        #region 成员查询

        #region 根据ID查询

        /// <summary>
        /// 根据ID查询指定的成员信息
        /// </summary>
        public static ServerParameterModel GetById(Guid id)
        {
            return ServiceContext.Current.CreateChannel<ServerParameterProviderModule, IServerParameterProvider, ServerParameterModel>(proxy => proxy.GetById(id));
        }

        /// <summary>
        /// 根据服务器编号和参数名称查询
        /// </summary>
        public static ServerParameterModel GetByServerIdAndName(Guid serverId, String name)
        {
            // The name is passed on untrimmed and with its case unchanged.
            return ServiceContext.Current.CreateChannel<ServerParameterProviderModule, IServerParameterProvider, ServerParameterModel>(proxy => proxy.GetByServerIdAndName(serverId, name));
        }
        #endregion

        #region 返回列表

        /// <summary>
        /// 根据服务器ID查询所有成员
        /// </summary>
        public static List<ServerParameterModel> GetAllByServerId(Guid serverId)
        {
            // ToList copies the provider's sequence into a new list inside the lambda, so the
            // caller gets a fully built list.
            return ServiceContext.Current.CreateChannel<ServerParameterProviderModule, IServerParameterProvider, List<ServerParameterModel>>(proxy => proxy.GetAllByServerId(serverId).ToList());
        }
        #endregion

        #endregion
    }
}
