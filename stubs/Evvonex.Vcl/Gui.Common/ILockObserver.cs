// Stand-in for Evvonex.Gui.Common.ILockObserver of the GUI framework: tells whether updates are locked.
namespace Evvonex.Gui.Common
{
	public interface ILockObserver
	{
		bool IsLocked { get; }
	}
}
