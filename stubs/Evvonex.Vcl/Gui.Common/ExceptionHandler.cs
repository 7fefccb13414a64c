// Stand-in for Evvonex.Gui.Common.ExceptionHandler of the GUI framework: tells its listeners of the exceptions the GUI thread or another thread did not catch.
using System;
using System.Windows.Forms;
using Evvonex.Common;

namespace Evvonex.Gui.Common
{
	public static class ExceptionHandler
	{
		private static EventHandler<SapphireUnhandledExceptionEventArgs> _handlers;

		/// <summary>Raised for an exception nothing caught; with no listener, it is logged and shown.</summary>
		public static event EventHandler<SapphireUnhandledExceptionEventArgs> SapphireUnhandledException
		{
			add
			{
				if (_handlers == null)
				{
					Application.ThreadException += OnThreadException;
					AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
				}
				_handlers += value;
			}
			remove
			{
				_handlers -= value;
				if (_handlers != null) return;
				Application.ThreadException -= OnThreadException;
				AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
			}
		}

		private static void OnThreadException(object sender, System.Threading.ThreadExceptionEventArgs e) => Raise(e.Exception, true);

		private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e) => Raise(e.ExceptionObject as Exception, !e.IsTerminating);

		private static void Raise(Exception exception, bool canContinue)
		{
			Log.Error(exception);
			_handlers?.Invoke(null, new SapphireUnhandledExceptionEventArgs(exception, canContinue));
		}
	}
}
