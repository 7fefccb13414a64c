// Stand-in for Evvonex.AudioGraph.Common.GraphSelection of the audio-graph library (a plain drawing of curves): what a graph shows selected.
using System.Collections.Generic;

namespace Evvonex.AudioGraph.Common
{
	public class GraphSelection
	{
		public List<SelectionArea> SelectionAreas { get; } = new List<SelectionArea>();
	}
}
