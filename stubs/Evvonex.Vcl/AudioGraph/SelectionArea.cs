// Stand-in for Evvonex.AudioGraph.Common.SelectionArea of the audio-graph library (a plain drawing of curves): a set of curve selections shown together.
using System.Collections.Generic;

namespace Evvonex.AudioGraph.Common
{
	public class SelectionArea
	{
		public List<CurveSelection> CurveSelections { get; } = new List<CurveSelection>();
	}
}
