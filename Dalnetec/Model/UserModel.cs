/*
 * Stores one user record: Id, UserName, Password and PasswordSalt strings, a UserGender, the real
 * name, email and mobile, a UserStatus and a creation date. It does no hashing or checking.
 * AppUtils.CreateUserPasswordAndSalt yields a hex hash and a salt as two strings, and this type
 * keeps whatever strings it is given.
 */
using System;
using System.Runtime.Serialization;

namespace Dalnetec.Model
{
    /// <summary>
    /// 用户
    /// </summary>
    [Serializable]
    [DataContract]
    public class UserModel
    {
        private Guid id;
        [DataMember]
        public Guid Id
        {
            get { return id; }
            set { id = value; }
        }

        private string userName;
        [DataMember]
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        private string password;
        [DataMember]
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        private string passwordSalt;
        [DataMember]
        public string PasswordSalt
        {
            get { return passwordSalt; }
            set { passwordSalt = value; }
        }

        private UserGender gender;
        [DataMember]
        public UserGender Gender
        {
            get { return gender; }
            set { gender = value; }
        }

        private string realName;
        [DataMember]
        public string RealName
        {
            get { return realName; }
            set { realName = value; }
        }

        private string email;
        [DataMember]
        public string Email
        {
            get { return email; }
            set { email = value; }
        }

        private string mobile;
        [DataMember]
        public string Mobile
        {
            get { return mobile; }
            set { mobile = value; }
        }

        private UserStatus status;
        [DataMember]
        public UserStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        private DateTime createDate;
        [DataMember]
        public DateTime CreateDate
        {
            get { return createDate; }
            set { createDate = value; }
        }

        /// <summary>
        /// Sets nothing: Id is Guid.Empty, every string is null, CreateDate is DateTime.MinValue,
        /// and Gender and Status hold the value 0 of their enums, named or not.
        /// </summary>
        public UserModel()
        { }
    }
}
