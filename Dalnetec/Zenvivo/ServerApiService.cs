/*
 * Answers the six server and server-parameter queries of IServerApiService by passing each
 * argument unchanged to a data provider from DataProviderManager. Server lookups go to
 * IServerProvider and parameter lookups go to IServerParameterProvider. Each method wraps its call
 * in ZenvivoUtils.TryFunc together with the class logger, and whatever TryFunc returns becomes the
 * method's result.
 */
using System;
using System.Collections.Generic;
using Dalnetec.Data;
using Dalnetec.IDataProvider;
using Dalnetec.Model;
using Dalnetec.Utility;

namespace Dalnetec.Zenvivo
{
    /// <summary>
    /// 提供主数据管理系统的服务器信息相关接口服务
    /// </summary>
    public class ServerApiService : IServerApiService
    {
        /// <summary>
        /// Static, so all instances share this logger, which is handed to each TryFunc call.
        /// </summary>
        private static LogManager.Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 通过id查出单个服务器
        /// </summary>
        /// <param name="id">服务器id</param>
        /// <returns>返回单个服务器</returns>
        public ServerModel GetServerById(Guid id)
        {
            // The provider is resolved inside the lambda, so the lookup happens only when TryFunc
            // runs the delegate. It runs again on each request, since nothing is cached here.
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<IServerProvider>().GetById(id));
        }

        /// <summary>
        /// 通过ids查出多个服务器
        /// </summary>
        /// <param name="ids">服务器id</param>
        /// <returns>返回多个服务器</returns>
        public IList<ServerModel> GetServerByIds(Guid[] ids)
        {
            // The ids array is forwarded as is, and any null, empty or duplicate ids are left for
            // the provider to handle.
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<IServerProvider>().GetByIds(ids));
        }

        /// <summary>
        /// 通过ids查出多个服务器的整棵树
        /// </summary>
        /// <param name="ids">服务器id</param>
        /// <returns>返回多个服务器的整棵树</returns>
        public IList<ServerModel> GetServerWholeTreeByIds(Guid[] ids)
        {
            // Works the same way as GetServerByIds, but calls the provider's GetWholeTreeByIds.
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<IServerProvider>().GetWholeTreeByIds(ids));
        }

        /// <summary>
        /// 获取指定节点直接下级的所有服务器目录和服务器树(不含所有者)
        /// </summary>
        /// <param name="parentId">服务器父目录id，由客户端数据和权限决定</param>
        public IList<ServerModel> GetAllServerGroupsAndServersByParentId(Guid parentId)
        {
            // Maps to the provider method GetAllGroupsAndServersByParentId, whose name drops the
            // word Server.
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<IServerProvider>().GetAllGroupsAndServersByParentId(parentId));
        }

        /// <summary>
        /// 根据id查询服务器参数
        /// </summary>
        /// <param name="id">服务器参数id</param>
        /// <returns>查询到的服务器参数</returns>
        public ServerParameterModel GetServerParameterById(Guid id)
        {
            // Parameter lookups use IServerParameterProvider in place of IServerProvider.
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<IServerParameterProvider>().GetById(id));
        }

        /// <summary>
        /// 根据服务器id查询此服务器的所有的服务器参数信息
        /// </summary>
        /// <param name="serverId">服务器参数对应的服务器id</param>
        /// <returns>查询出的服务器参数</returns>
        public IList<ServerParameterModel> GetAllServerParametersByServerId(Guid serverId)
        {
            // The server id is passed to GetAllByServerId, which selects parameters by their
            // owning server.
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<IServerParameterProvider>().GetAllByServerId(serverId));
        }    
    }
}
