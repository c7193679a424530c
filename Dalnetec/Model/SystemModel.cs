/*
 * Carries one system record, made of id, name, description, sort order and creation date, as plain
 * properties marked for both binary and data-contract serialization.
 */
using System;
using System.Runtime.Serialization;//引用此命名空间

namespace Dalnetec.Model
{
    [Serializable]
    [DataContract]
    public class SystemModel
    {
        private Guid id;
        [DataMember]
        public Guid Id
        {
            get { return id; }
            set { id = value; }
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
        /// Order is a plain int with no uniqueness or range rule in this class.
        /// </summary>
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
        /// A fresh instance has Id Guid.Empty, null strings, Order zero and CreateDate
        /// DateTime.MinValue until set.
        /// </summary>
        public SystemModel()
        { }
    }
}
