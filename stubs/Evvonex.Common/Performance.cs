// Stand-in for Evvonex.Common.Performance of the product family's common library: timed scopes
// that write their duration to the log when they close.
using System;
using System.Diagnostics;

namespace Evvonex.Common
{
	public static class Performance
	{
		public static Scope GetScope(string format, params object[] args) => new Scope(Common.Log.TraceLevel.Flow, format, args);
		public static Scope GetScope(Log.TraceLevel level, string format, params object[] args) => new Scope(level, format, args);
		public static Logger Log(string format, params object[] args) => new Logger(Common.Log.TraceLevel.Flow, format, args);
		public static Logger Log(Log.TraceLevel level, string format, params object[] args) => new Logger(level, format, args);

		public class Scope : IDisposable
		{
			private readonly Stopwatch _watch = Stopwatch.StartNew();
			private readonly Log.TraceLevel _level;
			public string Context { get; set; }

			public Scope(Log.TraceLevel level, string format, params object[] args)
			{
				_level = level;
				Context = args == null || args.Length == 0 ? format : string.Format(format, args);
			}

			public TimeSpan Elapsed => _watch.Elapsed;

			public virtual void Dispose()
			{
				if (!_watch.IsRunning) return;
				_watch.Stop();
				Common.Log.Write(_level, "{0} took {1} ms", Context, _watch.ElapsedMilliseconds);
			}
		}

		/// <summary>A scope that also carries a result message, written with the duration.</summary>
		public class Logger : Scope
		{
			public string Message { get; set; }
			public Logger(Log.TraceLevel level, string format, params object[] args) : base(level, format, args) { }
			public override void Dispose()
			{
				if (Message != null) Context += " " + Message;
				base.Dispose();
			}
		}
	}
}
