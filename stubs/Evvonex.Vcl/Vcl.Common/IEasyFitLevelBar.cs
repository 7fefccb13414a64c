// Stand-in for Evvonex.Vcl.Common.IEasyFitLevelBar of the GUI framework (Evvonex.Vcl): a level bar with a target mark.
namespace Evvonex.Vcl.Common
{
	public interface IEasyFitLevelBar : IControl
	{
		int Value { get; set; }
		int Target { get; set; }
	}
}
