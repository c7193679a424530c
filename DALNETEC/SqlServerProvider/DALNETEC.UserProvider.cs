/*
 * Handles user accounts through stored procedures and one paged query on the User table, built on
 * ProviderBase. Writes return whether the procedure's return value is positive, and single lookups
 * use GetModel. GetPagedList builds a filter string before handing it to the base paging helper.
 * Every read is mapped by GetUserModel.
 */
namespace DALNETEC.SqlServerProvider
{
    using System;
    using KudySharp.Data;
    using KudySharp.Utility;
    using DALNETEC.Core.Data.IProvider;
    using DALNETEC.Core.Models;

    public sealed class UserProvider : ProviderBase, IUserProvider
    {
        public bool Add(string userName, string password, string passwordSalt, UserGender gender, string realName, string email, string mobile, UserStatus status)
        {
            // The password and salt are passed as supplied, with no hashing here, and gender and
            // status go in as their enum values.
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_User_Add", userName, password, passwordSalt, gender, realName, email, mobile, status);
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool EditById(Guid id, string password, string passwordSalt, UserGender gender, string realName, string email, string mobile, UserStatus status)
        {
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_User_EditById", id, password, passwordSalt, gender, realName, email, mobile, status);
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool EditPasswordByUserName(string userName, string password, string passwordSalt)
        {
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_User_EditPasswordByUserName", userName, password, passwordSalt);
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool DeleteByIds(Guid[] ids)
        {
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_User_DeleteByIds", SqlServerHelper.ToCommaString(ids));
            return Convert.ToInt32(returnValue) > 0;
        }

        public bool SetStatusByIds(Guid[] ids, UserStatus status)
        {
            // Status is cast to byte before sending, which matches how GetUserModel reads it back
            // with GetByte.
            var returnValue = this.ExecuteNonQueryWithReturnValueParameter("SP_DALNETEC_User_SetStatusByIds", SqlServerHelper.ToCommaString(ids), (byte)status);
            return Convert.ToInt32(returnValue) > 0;
        }

        public UserModel GetById(Guid id)
        {
            return this.GetModel<UserModel>(this.GetUserModel, "SP_DALNETEC_User_GetById", id);
        }

        public UserModel GetByUserName(string userName)
        {
            // A user name with no match yields a default UserModel rather than null.
            return this.GetModel<UserModel>(this.GetUserModel, "SP_DALNETEC_User_GetByUserName", userName);
        }

        public PagedList<UserModel> GetPagedList(string userName, UserGender? gender, UserStatus? status, int pageSize, int pageIndex)
        {
            // Rows are ordered by CreateDate descending. A page size outside 1 to 50 is later
            // replaced by 10 in ProviderBase.GetPagedList.
            var pagedSqlParameters = new PagedSqlParameters
            {
                SelectExpression = "*",
                FromExpression = "[dbo].[User]",
                MasterTable = "[dbo].[User]",
                MasterPrimaryKey = "[Id]",
                AutoIncrementKeyMode = false,
                WhereExpression = string.Empty,
                OrderExpression = "[CreateDate]",
                Descending = true,
                MaxPageIndex = 0,
                PageSize = pageSize,
                PageIndex = pageIndex,
            };

            // Each filter is added to the empty WhereExpression with a leading AND. With all three
            // set, it reads " AND [UserName] LIKE ... AND [Gender]=... AND [Status]=...".
            if (false == string.IsNullOrEmpty(userName))
            {
                // The name can match anywhere in UserName. It passes through
                // SqlServerHelper.EscapeLike, and then each remaining single quote is doubled, so
                // O'Neil, if EscapeLike leaves it unchanged, appears as O''Neil inside the '%...%'
                // pattern.
                pagedSqlParameters.WhereExpression += " AND [UserName] LIKE " + "'%" + SqlServerHelper.EscapeLike(userName).Replace("'", "''") + "%'";
            }

            if (gender != null)
            {
                // The gender and status filters compare against the enum's byte value written as a
                // number, and a null argument adds no filter on that column.
                pagedSqlParameters.WhereExpression += " AND [Gender]=" + ((byte)gender.Value).ToString();
            }

            if (status != null)
            {
                pagedSqlParameters.WhereExpression += " AND [Status]=" + ((byte)status.Value).ToString();
            }

            return this.GetPagedList(this.GetUserModel, pagedSqlParameters);
        }

        private UserModel GetUserModel(DataReader reader)
        {
            // UserName, RealName and Mobile are trimmed but Email is not. Gender and Status are
            // read as bytes and cast back to their enums.
            return new UserModel
            {
                Id = reader.GetGuid("Id"),
                UserName = reader.GetString("UserName").Trim(),
                Password = reader.GetString("Password"),
                PasswordSalt = reader.GetString("PasswordSalt"),
                Gender = (UserGender)reader.GetByte("Gender"),
                RealName = reader.GetString("RealName").Trim(),
                Email = reader.GetString("Email"),
                Mobile = reader.GetString("Mobile").Trim(),
                Status = (UserStatus)reader.GetByte("Status"),
                CreateDate = reader.GetDateTime("CreateDate"),
            };
        }
    }
}
