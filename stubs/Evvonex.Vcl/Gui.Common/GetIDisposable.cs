// Stand-in for Evvonex.Gui.Common.GetIDisposable of the GUI framework: a function that opens a
// scope (an updater) and hands it back to be disposed.
using System;

namespace Evvonex.Gui.Common
{
	public delegate IDisposable GetIDisposable();
}
