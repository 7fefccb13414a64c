// Stand-in for the ResponseType helpers of the GUI framework: the graph settings of a response type,
// frequency in kHz on the X axis, the type's own level unit on the Y axis.
using Evvonex.Localization;

namespace Evvonex.Gui.Common
{
	public static class ResponseTypeExtensions
	{
		public static ResponseTypeSettings GetResponseTypeSettings(this ResponseType responseType)
		{
			bool hearingLevel = responseType == ResponseType.AudiogramDbHl || responseType == ResponseType.PureTone;
			bool gain = responseType == ResponseType.InsertionGain || responseType == ResponseType.InSituGain || responseType == ResponseType.TwoCcGain;
			return new ResponseTypeSettings
			{
				GraphTitle = Token.FromId("GPH_" + responseType.ToString().ToUpperInvariant()),
				XAxisTitle = Token.FromId("LBL_FREQUENCY"),
				XAxisUnit = Tokens.LBL_UNIT_KHZ,
				YAxisTitle = Token.FromId(gain ? "LBL_GAIN" : "LBL_LEVEL"),
				YAxisUnit = hearingLevel ? Tokens.LBL_UNIT_DB_HL : gain ? Tokens.LBL_UNIT_DB : Tokens.LBL_UNIT_DB_SPL,
			};
		}
	}
}
