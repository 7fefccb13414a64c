// Stand-in for Evvonex.Common.Dictionary2 of the product family's common library: a dictionary.
using System.Collections.Generic;

namespace Evvonex.Common
{
	public class Dictionary2<TKey, TValue> : Dictionary<TKey, TValue>
	{
	}
}
