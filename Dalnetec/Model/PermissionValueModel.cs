/*
 * Holds a Code, DisplayName, PermissionItemDisplayStyle and string Value, the first three matching
 * PermissionItemModel. The constructor sets nothing, so the strings start null.
 */
using System;
using System.Runtime.Serialization;

namespace Dalnetec.Model
{
    /// <summary>
    /// 权限值（以 JSON 保存，属性名即保存格式）
    /// </summary>
    [Serializable]
    [DataContract]
    public class PermissionValueModel
    {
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

        private string value;
        [DataMember]
        public string Value
        {
            // The setter's implicit parameter is also named value, so this.value is what reaches
            // the field in both accessors.
            get { return this.value; }
            set { this.value = value; }
        }

        public PermissionValueModel()
        { }
    }
}
