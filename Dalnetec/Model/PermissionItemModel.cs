/*
 * Describes one permission item: an Id, a PermissionGroupId Guid, a Code and DisplayName, a
 * PermissionItemDisplayStyle, the strings JsonDataUrl and JsonDataConst, an integer Order and a
 * creation date. Code, DisplayName and DisplayStyle match PermissionValueModel's members in name
 * and type. The class only stores values.
 */
using System;
using System.Runtime.Serialization;

namespace Dalnetec.Model
{
    /// <summary>
    /// 权限项
    /// </summary>
    [Serializable]
    [DataContract]
    public class PermissionItemModel
    {
        private Guid id;
        [DataMember]
        public Guid Id
        {
            get { return id; }
            set { id = value; }
        }

        private Guid permissionGroupId;
        [DataMember]
        public Guid PermissionGroupId
        {
            get { return permissionGroupId; }
            set { permissionGroupId = value; }
        }

        private string code;
        [DataMember]
        public string Code
        {
            get { return code; }
            set { code = value; }
        }

        private string displayName;
        [DataMember]
        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        private PermissionItemDisplayStyle displayStyle;
        [DataMember]
        public PermissionItemDisplayStyle DisplayStyle
        {
            get { return displayStyle; }
            set { displayStyle = value; }
        }

        private string jsonDataUrl;
        [DataMember]
        public string JsonDataUrl
        {
            get { return jsonDataUrl; }
            set { jsonDataUrl = value; }
        }

        private string jsonDataConst;
        [DataMember]
        public string JsonDataConst
        {
            get { return jsonDataConst; }
            set { jsonDataConst = value; }
        }

        /// <summary>
        /// Order is a plain int; nothing here sorts by it or keeps it unique.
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
        /// Sets nothing: both Guids are Guid.Empty, the strings are null, Order is 0, CreateDate is
        /// DateTime.MinValue and DisplayStyle holds the enum value 0.
        /// </summary>
        public PermissionItemModel()
        { }
    }
}
