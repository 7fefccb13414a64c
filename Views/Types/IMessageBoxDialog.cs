// The view of a message box: it shows an icon.
namespace Evvonex.Gui.Views.V01.Types
{
	public interface IMessageBoxDialog
	{
		MessageBoxIcon Icon { get; set; }
	}
}
