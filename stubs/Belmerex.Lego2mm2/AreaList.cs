// Stand-in for Belmerex.Lego2mm2.AreaList, part of the logical chip layouts of the programming device library (the bases of the generated memory maps).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Belmerex.Lego2mm2
{
    public class AreaList<T> : IEnumerable<T> where T : Area
    {
        protected readonly List<T> _items = new List<T>();
        public AreaList(int count, Func<int, T> create) { for (int i = 0; i < count; i++) _items.Add(create(i)); }
        public int Count => _items.Count;
        public T this[int index] => _items[index];
        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
    }
}
