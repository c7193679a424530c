// 代替 KudySharp 框架的 ManagedThreadPool（无包源提供）：只含项目调用到的成员，行为按调用方推定。
using System.Threading;

namespace KudySharp.Utility
{
    public static class ManagedThreadPool
    {
        /// <summary>
        /// 在后台线程执行 callback(state)，立即返回（不等待、不捕获回调的异常）
        /// </summary>
        public static bool QueueUserWorkItem(WaitCallback callback, object state)
        {
            return ThreadPool.QueueUserWorkItem(callback, state);
        }
    }
}
