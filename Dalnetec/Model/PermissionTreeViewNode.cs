/*
 * Tree node whose lowercase property names are the names serializers see. Both constructors leave
 * childs as an empty list, checked false and the icons null, and the parameterless one also gives
 * an empty id and name.
 */
using System;
using System.Collections.Generic;

namespace Dalnetec.Model
{
    /// <summary>
    /// 树形控件节点。没有 DataContract，小写属性名即 JSON 格式。
    /// </summary>
    [Serializable]
    public class PermissionTreeViewNode
    {
        public string id { get; set; }
        public string name { get; set; }
        public bool isParent { get; set; }
        /// <summary>
        /// The @ prefix lets the keyword checked serve as the property name; reflection and
        /// serializers see it as checked.
        /// </summary>
        public bool @checked { get; set; }
        public List<PermissionTreeViewNode> childs { get; set; }
        public string icon { get; set; }
        public string iconOpen { get; set; }
        public string iconClose { get; set; }

        public PermissionTreeViewNode()
            : this(string.Empty, false, string.Empty)
        { }
        public PermissionTreeViewNode(string id, bool isParent, string name)
        {
            this.id = id;
            this.isParent = isParent;
            this.name = name;
            this.childs = new List<PermissionTreeViewNode>();
        }
    }
}
