// 代替 KudySharp 框架的 PagedDataReader（无包源提供）：只含项目调用到的成员，行为按调用方推定。
using System.Data.Common;

namespace KudySharp.Data
{
    /// <summary>
    /// 一页的行，以及查询实际使用的分页数字
    /// </summary>
    public class PagedDataReader : DataReader
    {
        internal PagedDataReader(DbDataReader reader, DbConnection connection, int pageSize, int pageIndex, int recordCount)
            : base(reader, connection)
        {
            this.PageSize = pageSize;
            this.PageIndex = pageIndex;
            this.RecordCount = recordCount;
        }

        /// <summary>实际使用的每页记录数</summary>
        public int PageSize { get; private set; }

        /// <summary>实际使用的页码（已限制在 1 到总页数之间）</summary>
        public int PageIndex { get; private set; }

        /// <summary>总记录数</summary>
        public int RecordCount { get; private set; }
    }
}
