// Stand-in for Evvonex.Gui.Common.ThreadHelper of the GUI framework: runs code on the GUI's main thread (the one that called Initialize).
using System;
using System.Threading;
using System.Windows.Forms;

namespace Evvonex.Gui.Common
{
	public static class ThreadHelper
	{
		private static Control _mainThreadControl;

		/// <summary>Takes the calling thread as the main thread.</summary>
		public static void Initialize()
		{
			if (_mainThreadControl != null && !_mainThreadControl.IsDisposed) return;
			_mainThreadControl = new Control();
			_mainThreadControl.CreateControl();
		}

		public static void ExecuteOnMainThread(Action action)
		{
			if (_mainThreadControl == null || !_mainThreadControl.InvokeRequired) action();
			else _mainThreadControl.Invoke(action);
		}

		public static void ExecuteAsynchronouslyOnMainThread(Action action)
		{
			if (_mainThreadControl == null) ThreadPool.QueueUserWorkItem(_ => action());
			else _mainThreadControl.BeginInvoke(action);
		}
	}
}
