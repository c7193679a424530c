/*
 * Forwards system operations to an ISystemProvider proxy obtained through
 * ServiceContext.Current.CreateChannel with SystemProviderModule. Each method wraps one provider
 * call of the same name in a lambda and returns its result, and GetAll copies the provider's
 * sequence into a List inside that lambda.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Dalnetec.IDataProvider;
using Dalnetec.Model;
using Dalnetec.Zenvivo;
using Dalnetec.SingleSignOn;

#endregion

namespace Dalnetec.Business
{
    public static class SystemService
    {
        public static bool Add(string name, string description)
        {
            return ServiceContext.Current.CreateChannel<SystemProviderModule, ISystemProvider, bool>(proxy => proxy.Add(name, description));
        }

        public static bool EditById(Guid id, string name, string description)
        {
            return ServiceContext.Current.CreateChannel<SystemProviderModule, ISystemProvider, bool>(proxy => proxy.EditById(id, name, description));
        }

        /// <summary>
        /// The ids go to the provider as given; this method does not filter out a null or empty
        /// array.
        /// </summary>
        public static bool DeleteByIds(Guid[] ids)
        {
            return ServiceContext.Current.CreateChannel<SystemProviderModule, ISystemProvider, bool>(proxy => proxy.DeleteByIds(ids));
        }

        public static bool SetOrderByIds(Guid[] ids)
        {
            return ServiceContext.Current.CreateChannel<SystemProviderModule, ISystemProvider, bool>(proxy => proxy.SetOrderByIds(ids));
        }

        public static SystemModel GetById(Guid id)
        {
            return ServiceContext.Current.CreateChannel<SystemProviderModule, ISystemProvider, SystemModel>(proxy => proxy.GetById(id));
        }

        public static List<SystemModel> GetAll()
        {
            return ServiceContext.Current.CreateChannel<SystemProviderModule, ISystemProvider, List<SystemModel>>(proxy => proxy.GetAll().ToList());
        }
    }
}
