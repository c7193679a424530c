/*
 * Stores one server entry: Id and ParentId Guids, an IsGroup flag, a Name, an integer Order and a
 * creation date. ParentId is only a Guid value; nothing here checks that it matches another
 * entry's Id or agrees with IsGroup.
 */
using System;
using System.Runtime.Serialization;

namespace Dalnetec.Model
{
    /// <summary>
    /// 服务器或服务器组
    /// </summary>
    [Serializable]
    [DataContract]
    public class ServerModel
    {
        private Guid id;
        [DataMember]
        public Guid Id
        {
            get { return id; }
            set { id = value; }
        }

        private Guid parentId;
        [DataMember]
        public Guid ParentId
        {
            get { return parentId; }
            set { parentId = value; }
        }

        private bool isGroup;
        [DataMember]
        public bool IsGroup
        {
            get { return isGroup; }
            set { isGroup = value; }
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
        /// Sets nothing, so ParentId is Guid.Empty, IsGroup is false and Order is 0 until assigned.
        /// </summary>
        public ServerModel()
        { }
    }
}
