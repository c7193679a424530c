/*
 * Holds one operation log entry: an Id, the system and user IDs, the user name and IP, a title,
 * the content text and a creation time. It stores values only and is serialized through its
 * [DataMember] properties or, for binary serialization, its fields.
 */
using System;
using System.Runtime.Serialization;

namespace Dalnetec.Model
{
    /// <summary>
    /// 操作日志
    /// </summary>
    [Serializable]
    [DataContract]
    public class OperationLogModel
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

        private Guid userId;
        [DataMember]
        public Guid UserId
        {
            get { return userId; }
            set { userId = value; }
        }

        private string userName;
        [DataMember]
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        private string userIp;
        [DataMember]
        public string UserIp
        {
            get { return userIp; }
            set { userIp = value; }
        }

        private string title;
        [DataMember]
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        private string content;
        [DataMember]
        public string Content
        {
            get { return content; }
            set { content = value; }
        }

        private DateTime createDate;
        [DataMember]
        public DateTime CreateDate
        {
            get { return createDate; }
            set { createDate = value; }
        }

        /// <summary>
        /// Sets nothing: the three Guids are Guid.Empty, the four strings are null and CreateDate
        /// is DateTime.MinValue, so callers assign Id and CreateDate themselves.
        /// </summary>
        public OperationLogModel()
        { }
    }
}
