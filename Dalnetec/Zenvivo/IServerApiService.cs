using System;
using System.Collections.Generic;
using System.ServiceModel;
using Dalnetec.Model;

namespace Dalnetec.Zenvivo
{
	/// <summary>
	/// 提供主数据管理系统的服务器信息相关接口服务
	/// </summary>
	[ServiceContract]
	public interface IServerApiService
    {
        /// <summary>
        /// 通过id查出单个服务器
        /// </summary>
        /// <param name="id">服务器id</param>
        /// <returns>返回单个服务器</returns>
        [OperationContract]
        ServerModel GetServerById(Guid id);

        /// <summary>
        /// 通过ids查出多个服务器
        /// </summary>
        /// <param name="ids">服务器id</param>
        /// <returns>返回多个服务器</returns>
        [OperationContract]
        IList<ServerModel> GetServerByIds(Guid[] ids);

        /// <summary>
        /// 通过ids查出多个服务器的整棵树
        /// </summary>
        /// <param name="ids">服务器id</param>
        /// <returns>返回多个服务器的整棵树</returns>
        [OperationContract]
        IList<ServerModel> GetServerWholeTreeByIds(Guid[] ids);

        /// <summary>
        /// 获取指定节点直接下级的所有服务器目录和服务器树(不含所有者)
        /// </summary>
        /// <param name="parentId">服务器父目录id，由客户端数据和权限决定</param>
        [OperationContract]
        IList<ServerModel> GetAllServerGroupsAndServersByParentId(Guid parentId);

        /// <summary>
        /// 根据id查询服务器参数
        /// </summary>
        /// <param name="id">服务器参数id</param>
        /// <returns>查询到的服务器参数</returns>
        [OperationContract]
        ServerParameterModel GetServerParameterById(Guid id);

        /// <summary>
        /// 根据服务器id查询此服务器的所有的服务器参数信息
        /// </summary>
        /// <param name="serverId">服务器参数对应的服务器id</param>
        /// <returns>查询出的服务器参数</returns>
        [OperationContract]
        IList<ServerParameterModel> GetAllServerParametersByServerId(Guid serverId);   
	}
}
