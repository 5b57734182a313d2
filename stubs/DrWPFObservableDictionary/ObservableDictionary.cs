// Stand-in for DrWPF's ObservableDictionary<TKey, TValue> (not served by any registry): only the
// members the client calls.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace DrWPF.Windows.Data
{
    /// <summary>
    /// A dictionary that keeps its entries in the order they were added and reports changes, so
    /// it can be bound to a list control.
    /// </summary>
    public class ObservableDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>, INotifyCollectionChanged
    {
        private readonly List<KeyValuePair<TKey, TValue>> entries = new List<KeyValuePair<TKey, TValue>>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public void Add(TKey key, TValue value)
        {
            if (IndexOf(key) >= 0)
                throw new System.ArgumentException("An item with the same key has already been added.");
            var entry = new KeyValuePair<TKey, TValue>(key, value);
            entries.Add(entry);
            OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, entry, entries.Count - 1));
        }

        /// <summary>Replaces the value of a key, or adds the key at the end.</summary>
        public TValue this[TKey key]
        {
            set
            {
                int index = IndexOf(key);
                if (index < 0)
                {
                    Add(key, value);
                    return;
                }
                var old = entries[index];
                entries[index] = new KeyValuePair<TKey, TValue>(key, value);
                OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, entries[index], old, index));
            }
        }

        public void Clear()
        {
            entries.Clear();
            OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return entries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private int IndexOf(TKey key)
        {
            return entries.FindIndex(e => EqualityComparer<TKey>.Default.Equals(e.Key, key));
        }

        private void OnChanged(NotifyCollectionChangedEventArgs e)
        {
            if (CollectionChanged != null)
                CollectionChanged(this, e);
        }
    }
}
