// Stand-in for Evvonex.Gui.Common.ResponseType of the GUI framework: what a response graph shows.
namespace Evvonex.Gui.Common
{
	public enum ResponseType
	{
		InputResponse,
		InsertionGain,
		InSituGain,
		InSituSPL,
		TwoCcGain,
		TwoCcSPL,
		PureTone,
		AudiogramDbHl,
		AudiogramDbSpl,
		AudiogramDbSpl90,
		AudiogramDbSl,
		AudiogramSensationLevel,
	}
}
