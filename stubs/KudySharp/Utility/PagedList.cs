// 代替 KudySharp 框架的 IPagedList / PagedList（无包源提供）：只含项目调用到的成员，行为按调用方推定。
// PagedList<T> 经 WCF（DataContractSerializer）传输：[DataContract] 类，保存本页数据（Items）与
// PageSize、PageIndex、RecordCount（PageCount 由它们算出）。服务契约的返回类型写成 IPagedList<T> 时，
// 序列化器把接口当作 object，因此 PagedList<T> 必须是该操作的已知类型：在 Mono 上由
// PagedListServiceKnownTypes.Apply 在服务端和客户端的契约上补上（[ServiceKnownType] 在 Mono 上无效）。
// 页码从 1 开始。
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace KudySharp.Utility
{
    /// <summary>
    /// 一页数据及分页数字
    /// </summary>
    public interface IPagedList<T> : IList<T>
    {
        /// <summary>每页记录数</summary>
        int PageSize { get; }
        /// <summary>页码（从 1 开始）</summary>
        int PageIndex { get; }
        /// <summary>总记录数</summary>
        int RecordCount { get; }
        /// <summary>总页数（至少为 1）</summary>
        int PageCount { get; }
    }

    [Serializable]
    [DataContract]
    public class PagedList<T> : IPagedList<T>
    {
        /// <summary>
        /// 没有分页数字可用时（如服务端出错返回 null）的每页记录数
        /// </summary>
        public const int DefaultPageSize = 10;

        [DataMember(Order = 0)]
        private List<T> items;

        /// <summary>
        /// items 是全部数据：在内存中取第 pageIndex 页（从 1 开始），RecordCount 为 items 的个数
        /// </summary>
        public PagedList(IEnumerable<T> items, int pageSize, int pageIndex)
        {
            List<T> all = items == null ? new List<T>() : items.ToList();
            this.PageSize = pageSize;
            this.PageIndex = pageIndex;
            this.RecordCount = all.Count;
            this.items = pageSize > 0
                ? all.Skip(Math.Max(0, (pageIndex - 1) * pageSize)).Take(pageSize).ToList()
                : all;
        }

        /// <summary>
        /// items 已是第 pageIndex 页的数据，recordCount 为总记录数
        /// </summary>
        public PagedList(IEnumerable<T> items, int pageSize, int pageIndex, int recordCount)
        {
            this.items = items == null ? new List<T>() : items.ToList();
            this.PageSize = pageSize;
            this.PageIndex = pageIndex;
            this.RecordCount = recordCount;
        }

        /// <summary>本页数据</summary>
        public List<T> Items { get { return this.items; } }

        [DataMember(Order = 1)]
        public int PageSize { get; private set; }

        [DataMember(Order = 2)]
        public int PageIndex { get; private set; }

        [DataMember(Order = 3)]
        public int RecordCount { get; private set; }

        public int PageCount
        {
            get
            {
                if (this.PageSize < 1 || this.RecordCount < 1)
                    return 1;
                return (this.RecordCount + this.PageSize - 1) / this.PageSize;
            }
        }

        public T this[int index]
        {
            get { return this.items[index]; }
            set { this.items[index] = value; }
        }

        public int Count { get { return this.items.Count; } }

        bool ICollection<T>.IsReadOnly { get { return false; } }

        public void Add(T item) { this.items.Add(item); }
        public void Clear() { this.items.Clear(); }
        public bool Contains(T item) { return this.items.Contains(item); }
        public void CopyTo(T[] array, int arrayIndex) { this.items.CopyTo(array, arrayIndex); }
        public int IndexOf(T item) { return this.items.IndexOf(item); }
        public void Insert(int index, T item) { this.items.Insert(index, item); }
        public bool Remove(T item) { return this.items.Remove(item); }
        public void RemoveAt(int index) { this.items.RemoveAt(index); }
        public IEnumerator<T> GetEnumerator() { return this.items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return this.items.GetEnumerator(); }
    }
}
