// Stand-in for Evvonex.Gui.Common.UIMode of the GUI framework: the user-interface mode.
namespace Evvonex.Gui.Common
{
	public enum UIMode
	{
		Default = 0,
		Standard,
		EasyFit,
		Expert,
		FineTuning,
		FittingMode,
		PrefittingMode,
		Educational,
		Lifebank,
	}
}
