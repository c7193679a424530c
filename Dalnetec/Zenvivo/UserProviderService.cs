/*
 * Exposes every IUserProvider operation by forwarding it to the provider registered with
 * DataProviderManager, with each forward wrapped in ZenvivoUtils.TryFunc. No state is kept beyond
 * the shared static logger. Arguments pass through unchanged, and each result is whatever TryFunc
 * yields for the delegate.
 */
using Dalnetec.Data;
using Dalnetec.IDataProvider;
using Dalnetec.Model;
using Dalnetec.Utility;
using KudySharp.Utility;
using System;

namespace Dalnetec.Zenvivo
{
    /// <summary>
    /// Each member is a thin wrapper: it resolves the registered IUserProvider and runs the same
    /// call inside ZenvivoUtils.TryFunc with this class's logger.
    /// </summary>
    public sealed class UserProviderService : IUserProvider
    {
        /// <summary>
        /// One logger serves the whole class and is shared by every call, so anything TryFunc logs
        /// is attributed to UserProviderService.
        /// </summary>
        private static LogManager.Logger logger = LogManager.GetCurrentClassLogger();
        public bool Add(string userName, string password, string passwordSalt, UserGender gender, string realName, string email, string mobile, UserStatus status)
        {
            // DataProviderManager.Get runs inside the lambda, so the provider lookup happens on
            // each call and falls within TryFunc along with the forwarded operation.
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<IUserProvider>().Add(userName, password, passwordSalt, gender, realName, email, mobile, status));
        }
        public bool EditById(Guid id, string password, string passwordSalt, UserGender gender, string realName, string email, string mobile, UserStatus status)
        {
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<IUserProvider>().EditById(id, password, passwordSalt, gender, realName, email, mobile, status));
        }
        public bool EditPasswordByUserName(string userName, string password, string passwordSalt)
        {
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<IUserProvider>().EditPasswordByUserName(userName, password, passwordSalt));
        }
        public bool DeleteByIds(Guid[] ids)
        {
            // The ids array is forwarded as given, and nothing here checks it for null, emptiness
            // or duplicates.
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<IUserProvider>().DeleteByIds(ids));
        }
        public bool SetStatusByIds(Guid[] ids, UserStatus status)
        {
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<IUserProvider>().SetStatusByIds(ids, status));
        }
        public UserModel GetById(Guid id)
        {
            // TryFunc's result type follows the delegate, here UserModel, so the same helper
            // serves both the bool and the model returns.
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<IUserProvider>().GetById(id));
        }
        public UserModel GetByUserName(string userName)
        {
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<IUserProvider>().GetByUserName(userName));
        }
        public IPagedList<UserModel> GetPagedList(string userName, UserGender? gender, UserStatus? status, int pageSize, int pageIndex)
        {
            // A null gender or status, and the page size and index, reach the provider unchanged,
            // because no filtering or range check is applied here.
            return ZenvivoUtils.TryFunc(logger, () => DataProviderManager.Get<IUserProvider>().GetPagedList(userName, gender, status, pageSize, pageIndex));
        }
    }
}
