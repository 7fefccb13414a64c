// The icon a message box shows.
namespace Evvonex.Gui.Views.V01.Types
{
	public enum MessageBoxIcon
	{
		None,
		Information,
		Question,
		Warning,
		Error,
	}
}
