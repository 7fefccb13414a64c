// Stand-in for Evvonex.AudioGraph.Common.AudioSymbol of the audio-graph library (a plain drawing of curves): the mark drawn at each point of a curve.
namespace Evvonex.AudioGraph.Common
{
	public enum AudioSymbol { None, Circle, Cross, X, TriangleLeft, ArrowLeft, ArrowRight, Arrow_Single_Down, LeftSquareBracket, RightSquareBracket, UncomfortableLevel, SmilyFace, SadFace }
}
