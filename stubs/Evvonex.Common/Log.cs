// Stand-in for Evvonex.Common.Log of the product family's common library: a plain text log.
// Each line goes to the file named by the EVVONEX_LOG environment variable (none: no file) and
// to System.Diagnostics.Trace. Indenters and scopes indent the lines written while they are open.
using System;
using System.Diagnostics;
using System.IO;

namespace Evvonex.Common
{
	public static class Log
	{
		public enum TraceLevel { Fatal, Error, Warning, Info, Normal, API, Flow, ProceduralFlow, ProductFunctionality, Debug, Detail, Details, Trace, Verbose }

		private static readonly object _sync = new object();
		[ThreadStatic] private static int _indent;

		public static bool IsDebugEnabled => true;
		public static bool IsInfoEnabled => true;
		public static bool IsWarnEnabled => true;
		public static bool IsErrorEnabled => true;

		public static string Write(TraceLevel level, string format, params object[] args)
		{
			string text = args == null || args.Length == 0 ? format : string.Format(format, args);
			string line = string.Format("{0:HH:mm:ss.fff} {1,-8} {2}{3}", DateTime.Now, level, new string(' ', 2 * _indent), text);
			lock (_sync)
			{
				Trace.WriteLine(line);
				string file = Environment.GetEnvironmentVariable("EVVONEX_LOG");
				if (!string.IsNullOrEmpty(file)) File.AppendAllText(file, line + Environment.NewLine);
			}
			return text;
		}

		public static string Debug(string format, params object[] args) => Write(TraceLevel.Debug, format, args);
		public static string DebugFlow(string format, params object[] args) => Write(TraceLevel.Flow, format, args);
		public static string DetailedFlow(string format, params object[] args) => Write(TraceLevel.Detail, format, args);
		public static string DebugDetails(string format, params object[] args) => Write(TraceLevel.Details, format, args);
		public static string DebugDump(string format, params object[] args) => Write(TraceLevel.Trace, format, args);
		public static string MainFlow(string format, params object[] args) => Write(TraceLevel.Normal, format, args);
		public static string Information(string format, params object[] args) => Write(TraceLevel.Info, format, args);
		public static string Warning(string format, params object[] args) => Write(TraceLevel.Warning, format, args);
		public static string Warning(Exception ex, string format, params object[] args) => Write(TraceLevel.Warning, format + " " + ex, args);
		public static string Error(string format, params object[] args) => Write(TraceLevel.Error, format, args);
		public static string Error(Exception ex, string format, params object[] args) => Write(TraceLevel.Error, format + " " + ex, args);
		public static string Error(Exception ex) => Write(TraceLevel.Error, ex.ToString());
		public static string Fatal(string format, params object[] args) => Write(TraceLevel.Fatal, format, args);
		public static string Fatal(Exception ex, string format, params object[] args) => Write(TraceLevel.Fatal, format + " " + ex, args);

		public static Indenter GetIndenter(string format, params object[] args) => new Indenter(TraceLevel.Flow, format, args);
		public static Indenter GetIndenter(TraceLevel level, string format, params object[] args) => new Indenter(level, format, args);
		public static Indenter TraceDetails(string format, params object[] args) => new Indenter(TraceLevel.Details, format, args);

		/// <summary>Writes its text when made, indents what is logged until it is disposed.</summary>
		public class Indenter : IDisposable
		{
			private readonly TraceLevel _level;
			private bool _disposed;
			public string Context { get; set; }

			public Indenter(TraceLevel level, string format, params object[] args)
			{
				_level = level;
				Context = Write(level, format, args);
				_indent++;
			}

			public void Dispose()
			{
				if (_disposed) return;
				_disposed = true;
				_indent--;
				Write(_level, "done: {0}", Context);
			}
		}
	}
}
