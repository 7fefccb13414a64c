// Stand-in for Evvonex.Gui.Common.ITransaction of the GUI framework: one entry of an undo or redo list.
namespace Evvonex.Gui.Common
{
	public interface ITransaction
	{
		string ActionId { get; }
	}
}
