// Stand-in for Evvonex.Gui.Common.ISessionBase of the GUI framework: a session of the program as the framework keeps it. Clone gives another handle on the same session, disposed on its own; the framework hands such handles out (VclContext.GetActiveSession).
using System;

namespace Evvonex.Gui.Common
{
	public interface ISessionBase : IDisposable
	{
		bool IsDisposed { get; }
		ISessionBase Clone();
	}
}
