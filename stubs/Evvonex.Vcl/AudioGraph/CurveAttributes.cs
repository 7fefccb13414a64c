// Stand-in for Evvonex.AudioGraph.Common.CurveAttributes of the audio-graph library (a plain drawing of curves): what a curve is (kind, level, name, symbol); a graph holds one curve per attributes object.
using Evvonex.Localization;

namespace Evvonex.AudioGraph.Common
{
	public class CurveAttributes
	{
		public CurveAttributes(CurveType type) : this(type, 0, null, AudioSymbol.None) { }
		public CurveAttributes(CurveType type, Token? toolTip) : this(type, 0, toolTip, AudioSymbol.None) { }
		public CurveAttributes(CurveType type, Token? toolTip, AudioSymbol symbol) : this(type, 0, toolTip, symbol) { }
		public CurveAttributes(CurveType type, int level, Token? toolTip) : this(type, level, toolTip, AudioSymbol.None) { }
		public CurveAttributes(CurveType type, int level, Token? toolTip, AudioSymbol symbol)
		{
			Type = type;
			Level = level;
			ToolTip = toolTip;
			Symbol = symbol;
		}

		public CurveType Type { get; }
		public int Level { get; }
		public Token? ToolTip { get; }
		public AudioSymbol Symbol { get; }
		public int MinimumNumberOfPoints { get; set; }
		public float StartSelection { get; set; }
		public float EndSelection { get; set; }
	}
}
