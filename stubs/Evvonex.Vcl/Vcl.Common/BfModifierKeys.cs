// Stand-in for Evvonex.Vcl.Common.BfModifierKeys of the GUI framework (Evvonex.Vcl): the modifier keys the views report.
namespace Evvonex.Vcl.Common
{
	public enum BfModifierKeys { None = 0, Shift = 1, Control = 2, Alt = 4 }
}
