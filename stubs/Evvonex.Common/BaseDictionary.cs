// Stand-in for Evvonex.Common.BaseDictionary of the product family's common library: a dictionary.
using System.Collections.Generic;

namespace Evvonex.Common
{
	public class BaseDictionary<TKey, TValue> : Dictionary<TKey, TValue>
	{
	}
}
