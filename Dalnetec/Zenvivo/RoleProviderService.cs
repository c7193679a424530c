using System;
using System.Collections.Generic;
using Dalnetec.Data;
using Dalnetec.IDataProvider;
using Dalnetec.Model;
using Dalnetec.Utility;
using static Dalnetec.Utility.LogManager;

namespace Dalnetec.Zenvivo
{
    /// <summary>
    /// 角色资源操作服务
    /// </summary>
    public sealed class RoleProviderService : IRoleProvider
    {
        //日志
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 添加
        /// <para>CreateTime:2014-12-24 10:08:21</para>
        /// </summary>
        /// <param name="systemId"></param>
        /// <param name="name"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        public bool Add(Guid systemId, string name, string description)
        {
            // The provider is resolved inside the delegate on every call, so any failure to
            // resolve it is caught by TryFunc together with failures of the call itself.
            Func<bool> func = () => DataProviderManager.Get<IRoleProvider>().Add(systemId, name, description);
            // TryFunc logs through this class's logger rather than letting an exception reach the
            // caller.
            return ZenvivoUtils.TryFunc(logger, func);
        }
        /// <summary>
        /// 编辑指定的
        /// <para>CreateTime:2014-12-24 10:08:22</para>
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        public bool EditById(Guid id, string name, string description)
        {
            Func<bool> func = () => DataProviderManager.Get<IRoleProvider>().EditById(id, name, description);
            return ZenvivoUtils.TryFunc(logger, func);
        }
        /// <summary>
        /// 设置权限资源Json数据
        /// <para>CreateTime:2015-10-15 15:40:37</para>
        /// </summary>
        /// <param name="id"></param>
        /// <param name="permissionJsonData"></param>
        /// <returns></returns>
        public bool SetPermissionJsonDataById(Guid id, string permissionJsonData)
        {
            // The JSON text is handed on as given; this layer neither parses nor validates it.
            Func<bool> func = () => DataProviderManager.Get<IRoleProvider>().SetPermissionJsonDataById(id, permissionJsonData);
            return ZenvivoUtils.TryFunc(logger, func);
        }
        /// <summary>
        /// 批量删除指定的
        /// <para>CreateTime:2014-12-24 10:08:22</para>
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public bool DeleteByIds(Guid[] ids)
        {
            // The ids array goes to the provider unchanged, so null, empty or duplicate ids are
            // the provider's to handle.
            Func<bool> func = () => DataProviderManager.Get<IRoleProvider>().DeleteByIds(ids);
            return ZenvivoUtils.TryFunc(logger, func);
        }
        /// <summary>
        /// 设置序号
        /// <para>CreateTime:2014-12-24 10:08:19</para>
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public bool SetOrderByIds(Guid[] ids)
        {
            // The position of each id in the array is what the provider receives as ordering
            // input.
            Func<bool> func = () => DataProviderManager.Get<IRoleProvider>().SetOrderByIds(ids);
            return ZenvivoUtils.TryFunc(logger, func);
        }
        /// <summary>
        /// 通过id获取相应对象
        /// <para>CreateTime:2014-12-24 10:08:19</para>
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public RoleModel GetById(Guid id)
        {
            Func<RoleModel> func = () => DataProviderManager.Get<IRoleProvider>().GetById(id);
            // The caller gets whatever TryFunc returns when the lookup throws, so a missing role
            // and a failed lookup are not told apart here.
            return ZenvivoUtils.TryFunc(logger, func);
        }
        /// <summary>
        /// 获取系统标识集合通过Id集合
        /// <para>CreateTime:2015-10-20 11:26:51</para>
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public IList<Guid> GetSystemIdsByIds(Guid[] ids)
        {
            // The result is not reordered or deduplicated in this layer.
            Func<IList<Guid>> func = () => DataProviderManager.Get<IRoleProvider>().GetSystemIdsByIds(ids);
            return ZenvivoUtils.TryFunc(logger, func);
        }
        /// <summary>
        /// 获取相应的集合
        /// <para>CreateTime:2014-12-24 10:08:19</para>
        /// </summary>
        /// <param name="systemId"></param>
        /// <returns></returns>
        public IList<RoleModel> GetAllBySystemId(Guid systemId)
        {
            Func<IList<RoleModel>> func = () => DataProviderManager.Get<IRoleProvider>().GetAllBySystemId(systemId);
            return ZenvivoUtils.TryFunc(logger, func);
        }
        /// <summary>
        /// 获取相应的集合通过用户标识
        /// <para>CreateTime:2015-10-15 15:58:37</para>
        /// </summary>
        /// <param name="systemId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public IList<RoleModel> GetAllBySystemIdAndUserId(Guid systemId, Guid userId)
        {
            // Both ids go to the provider together, so the roles returned are limited by system as
            // well as by user.
            Func<IList<RoleModel>> func = () => DataProviderManager.Get<IRoleProvider>().GetAllBySystemIdAndUserId(systemId, userId);
            return ZenvivoUtils.TryFunc(logger, func);
        }
    }
}
