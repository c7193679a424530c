/*
 * Stores a permission JSON string for a user ID and a system ID, together with an Enabled flag,
 * BeginDate, EndDate and a creation date. It only holds these values; nothing here reads Enabled
 * or compares the dates with each other or with the current time.
 */
using System;
using System.Runtime.Serialization;

namespace Dalnetec.Model
{
    /// <summary>
    /// 用户临时权限
    /// </summary>
    [Serializable]
    [DataContract]
    public class UserTempPermissionModel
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

        private string permissionJsonData;
        [DataMember]
        public string PermissionJsonData
        {
            get { return permissionJsonData; }
            set { permissionJsonData = value; }
        }

        private bool enabled;
        [DataMember]
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        private DateTime beginDate;
        [DataMember]
        public DateTime BeginDate
        {
            get { return beginDate; }
            set { beginDate = value; }
        }

        private DateTime endDate;
        [DataMember]
        public DateTime EndDate
        {
            get { return endDate; }
            set { endDate = value; }
        }

        private DateTime createDate;
        [DataMember]
        public DateTime CreateDate
        {
            get { return createDate; }
            set { createDate = value; }
        }

        /// <summary>
        /// Sets nothing: Enabled is false, all three dates are DateTime.MinValue, both Guids are
        /// Guid.Empty and PermissionJsonData is null.
        /// </summary>
        public UserTempPermissionModel()
        { }
    }
}
