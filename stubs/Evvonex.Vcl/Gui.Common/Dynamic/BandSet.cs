// Stand-in for Evvonex.Gui.Common.Dynamic.BandSet of the GUI framework: the bands a presenter made under one key.
using System.Collections.Generic;

namespace Evvonex.Gui.Common.Dynamic
{
	public class BandSet : List<Band>
	{
		public BandSet(object key) { Key = key; }
		public object Key { get; }
	}
}
