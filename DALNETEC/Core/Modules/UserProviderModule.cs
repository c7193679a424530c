/*
 * Exposes user account operations as a module service. UserProviderModule binds the IUserProvider
 * contract to UserProviderService through its generic base. Each service method forwards its
 * arguments unchanged to an IUserProvider obtained from DataProviderManager. That call runs inside
 * ModuleUtils.TryFunc, together with the class's shared logger.
 */
using System;

using KudySharp.Frameworks.ModuleFramework;
using KudySharp.Utility;

using DALNETEC.Core.Data;
using DALNETEC.Core.Data.IProvider;
using DALNETEC.Core.Models;

namespace DALNETEC.Core.Modules {
    [Module(ServiceName = "UserProviderService", ServiceDescription = "")]
    public class UserProviderModule : ProviderModuleBase<UserProviderModule, IUserProvider, UserProviderService> {
        public override string Token {
            get { return "c5e1bccd2442feefe9a511b9ae00978cb48687ad646835"; }
        }
    }

    /// <summary>
    /// Implements IUserProvider only by delegation. The provider lookup sits inside each lambda, so
    /// it happens only when TryFunc runs it, and whatever provider DataProviderManager returns at
    /// that moment does the work.
    /// </summary>
    public sealed class UserProviderService : IUserProvider {
        /// <summary>
        /// Static, so one logger is shared by all instances and handed to every TryFunc call below.
        /// </summary>
        private static LogManager.Logger logger = LogManager.GetCurrentClassLogger();

        public bool Add(string userName, string password, string passwordSalt, UserGender gender, string realName, string email, string mobile, UserStatus status) {
            return ModuleUtils.TryFunc(logger, () =>
                DataProviderManager.Get<IUserProvider>().Add(userName, password, passwordSalt, gender, realName, email, mobile, status));
        }

        public bool EditById(Guid id, string password, string passwordSalt, UserGender gender, string realName, string email, string mobile, UserStatus status) {
            return ModuleUtils.TryFunc(logger, () =>
                DataProviderManager.Get<IUserProvider>().EditById(id, password, passwordSalt, gender, realName, email, mobile, status));
        }

        public bool EditPasswordByUserName(string userName, string password, string passwordSalt) {
            return ModuleUtils.TryFunc(logger, () =>
                DataProviderManager.Get<IUserProvider>().EditPasswordByUserName(userName, password, passwordSalt));
        }

        /// <summary>
        /// The ids array is passed through without a null or empty check here, so those cases are
        /// left to the resolved provider.
        /// </summary>
        public bool DeleteByIds(Guid[] ids) {
            return ModuleUtils.TryFunc(logger, () =>
                DataProviderManager.Get<IUserProvider>().DeleteByIds(ids));
        }

        public bool SetStatusByIds(Guid[] ids, UserStatus status) {
            return ModuleUtils.TryFunc(logger, () =>
                DataProviderManager.Get<IUserProvider>().SetStatusByIds(ids, status));
        }

        public UserModel GetById(Guid id) {
            return ModuleUtils.TryFunc(logger, () =>
                DataProviderManager.Get<IUserProvider>().GetById(id));
        }

        public UserModel GetByUserName(string userName) {
            return ModuleUtils.TryFunc(logger, () =>
                DataProviderManager.Get<IUserProvider>().GetByUserName(userName));
        }

        /// <summary>
        /// Null gender or status and the paging values go through unvalidated; the resolved
        /// provider decides how they are treated.
        /// </summary>
        public PagedList<UserModel> GetPagedList(string userName, UserGender? gender, UserStatus? status, int pageSize, int pageIndex) {
            return ModuleUtils.TryFunc(logger, () =>
                DataProviderManager.Get<IUserProvider>().GetPagedList(userName, gender, status, pageSize, pageIndex));
        }
    }
}
