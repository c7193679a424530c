// 代替 KudySharp 框架的 PagedSqlParameters（无包源提供）：只含项目调用到的成员，行为按调用方推定。
namespace KudySharp.Data
{
    /// <summary>
    /// 分页查询的各部分。SqlServerHelper.ExecutePagedReader 用到 SelectExpression、FromExpression、
    /// WhereExpression（"" 或一串 " AND ..."，拼在 "WHERE 1=1" 之后）、OrderExpression、Descending、
    /// PageSize、PageIndex（从 1 开始）；MasterTable、MasterPrimaryKey、AutoIncrementKeyMode、
    /// MaxPageIndex 只被保存（一律按传统分页 LIMIT/OFFSET 执行）。
    /// </summary>
    public class PagedSqlParameters
    {
        public string SelectExpression { get; set; }
        public string FromExpression { get; set; }
        public string MasterTable { get; set; }
        public string MasterPrimaryKey { get; set; }
        public bool AutoIncrementKeyMode { get; set; }
        public string WhereExpression { get; set; }
        public string OrderExpression { get; set; }
        public bool Descending { get; set; }
        public int MaxPageIndex { get; set; }
        public int PageSize { get; set; }
        public int PageIndex { get; set; }
    }
}
