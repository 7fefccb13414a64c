// Stand-in for Evvonex.Gui.Common.ISidesBand of the GUI framework: a band with one group per side
// set (Both when binaural, else Left and/or Right), and the side coupling of its groups.
using System.Collections.Generic;
using Evvonex.Common;

namespace Evvonex.Gui.Common
{
	public interface ISidesBand : IBand
	{
		IDictionary<Sides, IGroup> Groups { get; }
		/// <summary>The group that holds this side.</summary>
		IGroup this[Side side] { get; }
		bool IsBinaural { get; }
		bool SideCouplingVisible { get; }
		bool SideCouplingEnabled { get; }
		bool SideCouplingChecked { get; set; }
	}
}
