// Stand-in for Evvonex.Gui.Common.ITransaction of the GUI framework: an entry of the undo or redo list, made by the action with this id.
namespace Evvonex.Gui.Common
{
	public interface ITransaction
	{
		int ActionId { get; }
	}
}
