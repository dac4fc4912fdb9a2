// Stand-in for the Mogre renderer (not the real library): iterator over a snapshot of a collection (Ogre-style and .NET-style).
using System;
using System.Collections;
using System.Collections.Generic;
namespace Mogre
{
    public partial class MapIterator<T> : IEnumerator<T>, IEnumerable<T>
    {
        readonly List<T> items;
        protected int pos = -1;
        public MapIterator(IEnumerable<T> source) { items = new List<T>(source); }
        public T Current { get { return items[pos]; } }
        object IEnumerator.Current { get { return Current; } }
        public bool MoveNext() { return ++pos < items.Count; }
        public void Reset() { pos = -1; }
        public void Dispose() { }
        public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }
}
