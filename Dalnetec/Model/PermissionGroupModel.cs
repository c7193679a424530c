/*
 * Carries one permission group's id, a system id, a display name, a sort order and a creation date
 * as serializable get/set properties, with no logic of its own.
 */
using System;
using System.Runtime.Serialization;//引用此命名空间

namespace Dalnetec.Model
{
    [Serializable]
    [DataContract]
    public class PermissionGroupModel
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
        /// Leaves Id and SystemId as Guid.Empty, Name null, Order zero and CreateDate as
        /// DateTime.MinValue until the caller sets them.
        /// </summary>
        public PermissionGroupModel()
        { }
    }
}
