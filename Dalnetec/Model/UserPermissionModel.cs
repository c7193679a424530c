/*
 * Stores a permission JSON string for a user ID and a system ID, with a creation date. The class
 * never parses PermissionJsonData, so its format depends only on whoever writes it.
 */
using System;
using System.Runtime.Serialization;

namespace Dalnetec.Model
{
    /// <summary>
    /// 用户权限
    /// </summary>
    [Serializable]
    [DataContract]
    public class UserPermissionModel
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

        private DateTime createDate;
        [DataMember]
        public DateTime CreateDate
        {
            get { return createDate; }
            set { createDate = value; }
        }

        /// <summary>
        /// Sets nothing, so PermissionJsonData starts null and both Guids are Guid.Empty.
        /// </summary>
        public UserPermissionModel()
        { }
    }
}
