// Stand-in for Evvonex.Gui.Common.SapphireUnhandledExceptionEventArgs of the GUI framework: an exception nothing caught; CanContinue tells whether the program can go on.
using System;

namespace Evvonex.Gui.Common
{
	public class SapphireUnhandledExceptionEventArgs : EventArgs
	{
		public SapphireUnhandledExceptionEventArgs(Exception exception, bool canContinue) { Exception = exception; CanContinue = canContinue; }
		public Exception Exception { get; }
		public bool CanContinue { get; }
	}
}
