/*
 * Keeps key/value pairs in insertion order, with an optional size limit. Set moves an existing key
 * to the newest position, and when the history is full it evicts the oldest entry first. Lookup
 * never reorders entries and returns null for a missing key.
 */
using System.Collections.Specialized;

namespace Utilities
{
    public class BoundedHistory
    {
        private readonly int capacity;

        private readonly OrderedDictionary entries = new OrderedDictionary();

        public int GetCapacity() => capacity;

        public OrderedDictionary GetEntries() => entries;

        /// <param name="capacity">有効件数（-1を指定したら制限しない）</param>
        public BoundedHistory(int capacity) => this.capacity = capacity;

        public object? Lookup(object key) => GetEntries()[key];

        public void Set(object key, object value)
        {
            OrderedDictionary items = GetEntries();

            // リストに含まれているなら
            if (items.Contains(key))
            {
                items.Remove(key); // 削除して
            }
            else if (GetCapacity() != -1 && items.Count == GetCapacity()) // 無制限じゃないし、最大登録数なら
            {
                items.RemoveAt(0); // 最も古いやつを削除する
            }

            // With capacity 2, setting a, b, then a again leaves b, a. Setting c then evicts b.
            items.Add(key, value); // 末尾に追加
        }
    }
}
