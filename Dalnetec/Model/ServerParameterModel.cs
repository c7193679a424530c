/*
 * Stores one named string parameter: an Id, a ServerId Guid, Name, Value, an integer Order and a
 * creation date. It is serialized through its [DataMember] properties or its fields.
 */
using System;
using System.Runtime.Serialization;

namespace Dalnetec.Model
{
    /// <summary>
    /// 服务器参数
    /// </summary>
    [Serializable]
    [DataContract]
    public class ServerParameterModel
    {
        private Guid id;
        [DataMember]
        public Guid Id
        {
            get { return id; }
            set { id = value; }
        }

        private Guid serverId;
        [DataMember]
        public Guid ServerId
        {
            get { return serverId; }
            set { serverId = value; }
        }

        private string name;
        [DataMember]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string value;
        [DataMember]
        public string Value
        {
            // this.value is needed because the setter's implicit value parameter hides the field
            // of the same name.
            get { return this.value; }
            set { this.value = value; }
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
        /// Sets nothing: the Guids are Guid.Empty, Name and Value are null and Order is 0.
        /// </summary>
        public ServerParameterModel()
        { }
    }
}
