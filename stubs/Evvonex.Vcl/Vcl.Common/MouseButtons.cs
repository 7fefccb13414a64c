// Stand-in for Evvonex.Vcl.Common.MouseButtons of the GUI framework (Evvonex.Vcl): the mouse buttons a graph tells apart.
namespace Evvonex.Vcl.Common
{
	public enum MouseButtons { None, Left, MiddleRight }
}
