// Stand-in for Evvonex.Gui.Common.UICommand of the GUI framework: commands of the user interface that are not in the command list; their ids are their numbers.
namespace Evvonex.Gui.Common
{
	public enum UICommand
	{
		FinishSession = 1000,
		Logout,
		OpenSleeklinePrint,
		TogglePairingPairUnpair,
	}
}
