// 代替 KudySharp 框架的 ReadFreeCache（无包源提供）：只含项目调用到的成员，行为按调用方推定。
// 读不加锁：字典在写入时复制一份再整体替换（copy-on-write），写入之间加锁。
using System;
using System.Collections.Generic;

namespace KudySharp.Utility
{
    public class ReadFreeCache<TKey, TValue>
    {
        private readonly IEqualityComparer<TKey> comparer;
        private readonly object writeLock = new object();
        private volatile Dictionary<TKey, TValue> items;

        private ReadFreeCache(IEqualityComparer<TKey> comparer)
        {
            this.comparer = comparer;
            this.items = new Dictionary<TKey, TValue>(comparer);
        }

        /// <summary>
        /// 创建按 comparer 比较键的缓存
        /// </summary>
        public static ReadFreeCache<TKey, TValue> Create(IEqualityComparer<TKey> comparer)
        {
            return new ReadFreeCache<TKey, TValue>(comparer);
        }

        /// <summary>
        /// 取键对应的值；没有时调用 valueFactory 生成并存入（工厂抛出异常时不存，异常照常抛出）。
        /// 两个线程同时生成同一个键时，先存入的值胜出，两者都返回它。
        /// </summary>
        public TValue Get(TKey key, Func<TKey, TValue> valueFactory)
        {
            TValue value;
            if (this.items.TryGetValue(key, out value))
                return value;
            TValue created = valueFactory(key);
            lock (this.writeLock)
            {
                if (this.items.TryGetValue(key, out value))
                    return value;
                Dictionary<TKey, TValue> copy = new Dictionary<TKey, TValue>(this.items, this.comparer);
                copy[key] = created;
                this.items = copy;
            }
            return created;
        }
    }
}
