/*
 * Forwards server-parameter operations to IServerParameterProvider through
 * ServiceContext.Current.CreateChannel, with one channel call per method. Parameters are named
 * values attached to a server: Add takes a serverId, and reads go by parameter id, by server plus
 * name, or by server. None of the methods adds checks of its own, so null names, values or id
 * arrays reach the provider unchanged.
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
    public static class ServerParameterService
    {
        /// <summary>
        /// 添加
        /// </summary>
        public static bool Add(Guid serverId, string name, string value)
        {
            // Name and value go through as plain strings; a duplicate name under the same serverId
            // is not detected here.
            return ServiceContext.Current.CreateChannel<ServerParameterProviderModule, IServerParameterProvider, bool>(client =>
                client.Add(serverId, name, value));
        }

        /// <summary>
        /// 根据Id编辑
        /// <see cref="ServerParameterModel.UpdateTimeStamp"/>
        /// </summary>
        public static bool EditById(Guid id, string name, string value)
        {
            // EditById takes no serverId, so an edit changes the name and value but cannot move a
            // parameter to another server.
            return ServiceContext.Current.CreateChannel<ServerParameterProviderModule, IServerParameterProvider, bool>(client =>
                client.EditById(id, name, value));
        }

        /// <summary>
        /// 根据Ids删除
        /// </summary>
        public static bool DeleteByIds(Guid[] ids)
        {
            // All the ids are sent in one call, and an empty or null array is not intercepted
            // before the channel is opened.
            return ServiceContext.Current.CreateChannel<ServerParameterProviderModule, IServerParameterProvider, bool>(client =>
                client.DeleteByIds(ids));
        }

        /// <summary>
        /// 根据Ids批量设置Order
        /// </summary>
        public static bool SetOrderByIds(Guid[] ids)
        {
            // Only ids are passed, so the order of the array is the only ordering data the
            // provider receives.
            return ServiceContext.Current.CreateChannel<ServerParameterProviderModule, IServerParameterProvider, bool>(client =>
                client.SetOrderByIds(ids));
        }

        /// <summary>
        /// 根据Id获取
        /// </summary>
        public static ServerParameterModel GetById(Guid id)
        {
            return ServiceContext.Current.CreateChannel<ServerParameterProviderModule, IServerParameterProvider, ServerParameterModel>(client =>
                client.GetById(id));
        }

        /// <summary>
        /// 根据ServerId和Name获取
        /// </summary>
        public static ServerParameterModel GetByServerIdAndName(Guid serverId, string name)
        {
            // The lookup pairs serverId with name, so the same name can be requested separately
            // for different servers.
            return ServiceContext.Current.CreateChannel<ServerParameterProviderModule, IServerParameterProvider, ServerParameterModel>(client =>
                client.GetByServerIdAndName(serverId, name));
        }

        /// <summary>
        /// 根据ServerId获取所有参数
        /// <see cref="ServerParameterModel.Order"/>
        /// </summary>
        public static List<ServerParameterModel> GetAllByServerId(Guid serverId)
        {
            // This method does not sort; the list comes back in the provider's order.
            return ServiceContext.Current.CreateChannel<ServerParameterProviderModule, IServerParameterProvider, List<ServerParameterModel>>(client =>
                client.GetAllByServerId(serverId));
        }
    }
}
