// Stand-in for the Miyagi GUI library (not the real library): an ordered list that raises events when items are added or removed.
using System;
using System.Collections;
using System.Collections.Generic;
using Miyagi.Controls;

namespace Miyagi.Collections;

public partial class BaseCollection<T> : IEnumerable<T>
{
    protected readonly List<T> Items = new List<T>();
    public event CollectionEventHandler<T> ItemAdded, ItemRemoved;
    public int Count => Items.Count;
    public T this[int index] => Items[index];
    public virtual void Add(T item) { if (item == null || Items.Contains(item)) return; Items.Add(item); OnAdded(item); ItemAdded?.Invoke(this, item); }
    public void AddRange(IEnumerable<T> items) { foreach (var i in items) Add(i); }
    public virtual void Insert(int index, T item) { if (item == null || Items.Contains(item)) return; Items.Insert(Math.Min(Math.Max(0, index), Items.Count), item); OnAdded(item); ItemAdded?.Invoke(this, item); }
    public virtual bool Remove(T item) { if (!Items.Remove(item)) return false; OnRemoved(item); ItemRemoved?.Invoke(this, item); return true; }
    public void RemoveAt(int index) => Remove(Items[index]);
    public void Clear() { foreach (var i in Items.ToArray()) Remove(i); }
    public bool Contains(T item) => Items.Contains(item);
    public int IndexOf(T item) => Items.IndexOf(item);
    public void ForEach(Action<T> action) { foreach (var i in Items.ToArray()) action(i); }
    public T[] ToArray() => Items.ToArray();
    internal void Move(T item, int index) { if (Items.Remove(item)) Items.Insert(Math.Min(Math.Max(0, index), Items.Count), item); }
    protected virtual void OnAdded(T item) { }
    protected virtual void OnRemoved(T item) { }
    public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)Items.ToArray()).GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
