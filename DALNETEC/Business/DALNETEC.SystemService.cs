/*
 * Forwards system-record operations to ISystemProvider via ServiceContext.Current.CreateChannel,
 * each method being a single channel call that returns the provider's result. Systems are the
 * top-level records here; GetAll takes no filter and returns every system the provider yields.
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
    public static class SystemService
    {
        /// <summary>
        /// 添加
        /// </summary>
        public static bool Add(string name, string description)
        {
            // Name and description are forwarded as given, with no trimming and no duplicate check
            // in this method.
            return ServiceContext.Current.CreateChannel<SystemProviderModule, ISystemProvider, bool>(client =>
                client.Add(name, description));
        }

        /// <summary>
        /// 根据Id编辑
        /// <see cref="SystemModel.UpdateTimeStamp"/>
        /// </summary>
        public static bool EditById(Guid id, string name, string description)
        {
            return ServiceContext.Current.CreateChannel<SystemProviderModule, ISystemProvider, bool>(client =>
                client.EditById(id, name, description));
        }

        /// <summary>
        /// 根据Ids删除
        /// </summary>
        public static bool DeleteByIds(Guid[] ids)
        {
            // The id array is handed over in one call, with no local guard against null or empty
            // input.
            return ServiceContext.Current.CreateChannel<SystemProviderModule, ISystemProvider, bool>(client =>
                client.DeleteByIds(ids));
        }

        /// <summary>
        /// 根据Ids批量设置Order
        /// </summary>
        public static bool SetOrderByIds(Guid[] ids)
        {
            // No order numbers are sent, so the sequence of the ids is the only ordering the
            // provider receives.
            return ServiceContext.Current.CreateChannel<SystemProviderModule, ISystemProvider, bool>(client =>
                client.SetOrderByIds(ids));
        }

        /// <summary>
        /// 根据Id获取
        /// </summary>
        public static SystemModel GetById(Guid id)
        {
            return ServiceContext.Current.CreateChannel<SystemProviderModule, ISystemProvider, SystemModel>(client =>
                client.GetById(id));
        }

        /// <summary>
        /// 获取所有
        /// <see cref="SystemModel.Order"/>
        /// </summary>
        public static List<SystemModel> GetAll()
        {
            // This method sorts nothing, so callers get the list in the provider's order.
            return ServiceContext.Current.CreateChannel<SystemProviderModule, ISystemProvider, List<SystemModel>>(client =>
                client.GetAll());
        }
    }
}
