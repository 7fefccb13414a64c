// Stand-in for Evvonex.Gui.Common.FmiModuleState of the GUI framework: the state of the module towards the host that starts it: while IgnoreCloseRequests is held, requests to close are ignored.
using System;

namespace Evvonex.Gui.Common
{
	public static class FmiModuleState
	{
		private static int _ignoreCloseRequests;

		public static bool IsIgnoringCloseRequests => _ignoreCloseRequests > 0;

		public static IDisposable IgnoreCloseRequests
		{
			get
			{
				_ignoreCloseRequests++;
				return new Scope();
			}
		}

		private sealed class Scope : IDisposable
		{
			private bool _disposed;
			public void Dispose() { if (!_disposed) _ignoreCloseRequests--; _disposed = true; }
		}
	}
}
