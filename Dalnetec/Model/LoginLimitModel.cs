/*
 * Holds one user's login restrictions for one system as plain get/set properties: an on/off login
 * switch, an IP restriction flag with its allowed list, and a time-of-day window flag with its
 * start and end. The class applies none of these rules itself and only carries the values. Every
 * property is a DataMember, so DataContractSerializer writes and reads exactly these nine members.
 */
using System;
using System.Runtime.Serialization;//引用此命名空间

namespace Dalnetec.Model
{
    /// <summary>
    /// 登入限制
    /// </summary>
    [Serializable]
    [DataContract]
    public class LoginLimitModel
    {
        /// <summary>
        /// 用户ID
        /// </summary>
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

        /// <summary>
        /// 登入系统
        /// 表示是否允许用户登入应用系统。管理员编辑模式下，如为False，则该用户不能登入系统。
        /// </summary>
        private bool loginEnabled;
        [DataMember]
        public bool LoginEnabled
        {
            get { return loginEnabled; }
            set { loginEnabled = value; }
        }

        /// <summary>
        /// IP限制
        /// </summary>
        private bool ipLimited;
        [DataMember]
        public bool IpLimited
        {
            get { return ipLimited; }
            set { ipLimited = value; }
        }
        
         /// <summary>
        /// 允许登入的计算机IP列表
        /// </summary>
        private string allowedIpSet;
        /// <summary>
        /// Kept as a single string, possibly null; this class never splits, trims or checks it.
        /// </summary>
        [DataMember]
        public string AllowedIpSet
        {
            get { return allowedIpSet; }
            set { allowedIpSet = value; }
        }

        /// <summary>
        /// 时段限制
        /// </summary>
        private bool timeLimited;
        [DataMember]
        public bool TimeLimited
        {
            get { return timeLimited; }
            set { timeLimited = value; }
        }

        
        /// <summary>
        /// 时段限制，允许登入开始时间
        /// </summary>
        private TimeSpan allowedBeginTimeOfDay;
        /// <summary>
        /// Both window bounds accept any TimeSpan, including negative values or values of a day or
        /// more, and the setters store them unchanged.
        /// </summary>
        [DataMember]
        public TimeSpan AllowedBeginTimeOfDay
        {
            get { return allowedBeginTimeOfDay; }
            set { allowedBeginTimeOfDay = value; }
        }

        /// <summary>
        /// 时段限制，允许登入结束时间
        /// </summary>
        private TimeSpan allowedEndTimeOfDay;
        [DataMember]
        public TimeSpan AllowedEndTimeOfDay
        {
            get { return allowedEndTimeOfDay; }
            set { allowedEndTimeOfDay = value; }
        }


        private DateTime createDate;
        [DataMember]
        public DateTime CreateDate
        {
            get { return createDate; }
            set { createDate = value; }
        }
        /// <summary>
        /// Leaves every field at its default: Guid.Empty ids, false flags, a null IP set, zero
        /// TimeSpans and DateTime.MinValue for CreateDate.
        /// </summary>
        public LoginLimitModel()
        { }


    }
}
