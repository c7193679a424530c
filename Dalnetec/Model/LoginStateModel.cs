/*
 * Carries login data for a user ID and a system ID: a login count, the current and last IP, the
 * current and last login time, and a creation date. It only stores values. Each property is a
 * [DataMember], so DataContractSerializer writes it by property name, and [Serializable] lets
 * binary serialization copy the private fields.
 */
using System;
using System.Runtime.Serialization;

namespace Dalnetec.Model
{
    /// <summary>
    /// 登录状态
    /// </summary>
    [Serializable]
    [DataContract]
    public class LoginStateModel
    {
        private Guid userId;
        [DataMember]
        public Guid UserId
        {
            get { return userId; }
            set { userId = value; }
        }

        private Guid systemId;
        [DataMember]
        public Guid SystemId
        {
            get { return systemId; }
            set { systemId = value; }
        }

        private int loginCount;
        [DataMember]
        public int LoginCount
        {
            get { return loginCount; }
            set { loginCount = value; }
        }

        private string nowLoginIp;
        [DataMember]
        public string NowLoginIp
        {
            get { return nowLoginIp; }
            set { nowLoginIp = value; }
        }

        private string lastLoginIp;
        [DataMember]
        public string LastLoginIp
        {
            get { return lastLoginIp; }
            set { lastLoginIp = value; }
        }

        private DateTime nowLoginDate;
        [DataMember]
        public DateTime NowLoginDate
        {
            get { return nowLoginDate; }
            set { nowLoginDate = value; }
        }

        private DateTime lastLoginDate;
        [DataMember]
        public DateTime LastLoginDate
        {
            get { return lastLoginDate; }
            set { lastLoginDate = value; }
        }

        private DateTime createDate;
        [DataMember]
        public DateTime CreateDate
        {
            get { return createDate; }
            set { createDate = value; }
        }

        /// <summary>
        /// Sets nothing, so UserId and SystemId are Guid.Empty, LoginCount is 0, both IPs are null
        /// and all three dates are DateTime.MinValue until assigned.
        /// </summary>
        public LoginStateModel()
        { }
    }
}
