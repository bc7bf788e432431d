// Stand-in for the CommonGenius collections library: a dictionary that keeps its keys in the
// order they were added, over .NET's own OrderedDictionary.
using System.Collections.Generic;

namespace CommonGenius.Collections
{
    public class OrderedDictionary<TKey, TValue>
    {
        readonly System.Collections.Generic.OrderedDictionary<TKey, TValue> items = new System.Collections.Generic.OrderedDictionary<TKey, TValue>();

        public TValue this[TKey key] { get { return items[key]; } set { items[key] = value; } }
        public TValue this[int index] { get { return items.GetAt(index).Value; } }
        public int Count { get { return items.Count; } }
        public ICollection<TKey> Keys { get { return items.Keys; } }
        public ICollection<TValue> Values { get { return items.Values; } }

        public bool ContainsKey(TKey key) { return items.ContainsKey(key); }
        public bool TryGetValue(TKey key, out TValue value) { return items.TryGetValue(key, out value); }
        /// <summary>The position of the key, or -1 when it is absent.</summary>
        public int IndexOfKey(TKey key) { return items.IndexOf(key); }
        public TKey KeyOfIndex(int index) { return items.GetAt(index).Key; }
    }
}
