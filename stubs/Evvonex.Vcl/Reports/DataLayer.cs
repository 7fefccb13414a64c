// Stand-in for Evvonex.Gui.Reports.V01.DataLayer of the report library: the data the reports read while it is open: the context and session of the presenter that opened it (the innermost open one is Current).
using System;
using System.Collections.Generic;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.Reports.V01
{
	public class DataLayer : IDisposable
	{
		private static readonly Stack<DataLayer> _open = new Stack<DataLayer>();

		public DataLayer(SapphireContext context, ISessionBase session)
		{
			Context = context;
			Session = session;
			_open.Push(this);
		}

		public static DataLayer Current => _open.Count > 0 ? _open.Peek() : null;
		public SapphireContext Context { get; }
		public ISessionBase Session { get; }

		public void Dispose()
		{
			if (_open.Count > 0 && _open.Peek() == this) _open.Pop();
		}
	}
}
