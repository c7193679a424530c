/*
 * WCF contract for user accounts: callers pass a password together with its salt on add, edit and
 * password change, and no method here changes a user name once added. Users are read by id or
 * name, or paged with nullable gender and status filters; status can also be set in bulk.
 */
using System;
using System.ServiceModel;
using KudySharp.Utility;
using Dalnetec.Model;

namespace Dalnetec.IDataProvider
{
    [ServiceContract]
    public interface IUserProvider
    {
        [OperationContract]
        bool Add(string userName, string password, string passwordSalt, UserGender gender, string realName, string email, string mobile, UserStatus status);

        [OperationContract]
        bool EditById(Guid id, string password, string passwordSalt, UserGender gender, string realName, string email, string mobile, UserStatus status);

        [OperationContract]
        bool EditPasswordByUserName(string userName, string password, string passwordSalt);

        [OperationContract]
        bool DeleteByIds(Guid[] ids);

        [OperationContract]
        bool SetStatusByIds(Guid[] ids, UserStatus status);

        [OperationContract]
        UserModel GetById(Guid id);

        [OperationContract]
        UserModel GetByUserName(string userName);

        [OperationContract]
        IPagedList<UserModel> GetPagedList(string userName, UserGender? gender, UserStatus? status, int pageSize, int pageIndex);
    }
}
