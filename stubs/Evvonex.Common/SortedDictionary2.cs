// Stand-in for Evvonex.Common.SortedDictionary2 of the product family's common library: a sorted
// dictionary.
using System.Collections.Generic;

namespace Evvonex.Common
{
	public class SortedDictionary2<TKey, TValue> : SortedDictionary<TKey, TValue>
	{
		public SortedDictionary2() { }
		public SortedDictionary2(IComparer<TKey> comparer) : base(comparer) { }
	}
}
