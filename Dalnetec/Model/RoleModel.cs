/*
 * Carries one role: its id, a system id, name, description, permission data as a string, sort
 * order and creation date, each a DataMember for DataContractSerializer.
 */
using System;
using System.Runtime.Serialization;//引用此命名空间

namespace Dalnetec.Model
{
    [Serializable]
    [DataContract]
    public class RoleModel
    {
        private Guid id;
        [DataMember]
        public Guid Id
        {
            get { return id; }
            set { id = value; }
        }

        private Guid systemId;
        [DataMember]
        public Guid SystemId
        {
            get { return systemId; }
            set { systemId = value; }
        }

        private string name;
        [DataMember]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string description;
        [DataMember]
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// Stored and serialized as an opaque string; this class never parses or validates its
        /// contents, so any text passes through unchanged.
        /// </summary>
        private string permissionJsonData;
        [DataMember]
        public string PermissionJsonData
        {
            get { return permissionJsonData; }
            set { permissionJsonData = value; }
        }

        private int order;
        [DataMember]
        public int Order
        {
            get { return order; }
            set { order = value; }
        }

        private DateTime createDate;
        [DataMember]
        public DateTime CreateDate
        {
            get { return createDate; }
            set { createDate = value; }
        }

        /// <summary>
        /// Leaves both Guids empty, the strings null, Order zero and CreateDate at
        /// DateTime.MinValue.
        /// </summary>
        public RoleModel()
        { }
    }
}
