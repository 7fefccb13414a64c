// Stand-in for Evvonex.AudioGraph.Common.CurveSelection of the audio-graph library (a plain drawing of curves): the selected frequency range of one curve.
namespace Evvonex.AudioGraph.Common
{
	public class CurveSelection
	{
		public CurveSelection() { }
		public CurveSelection(CurveAttributes attributes, float startSelection, float endSelection)
		{
			Attributes = attributes;
			StartSelection = startSelection;
			EndSelection = endSelection;
		}
		public CurveAttributes Attributes { get; set; }
		public float StartSelection { get; set; }
		public float EndSelection { get; set; }
	}
}
