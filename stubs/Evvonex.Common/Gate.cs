// Stand-in for Evvonex.Common.Gate of the product family's common library: a re-entrance guard.
// While a guard taken with GetGuard() is not disposed, IsGuarded is true.
using System;

namespace Evvonex.Common
{
	public class Gate
	{
		private int _count;

		public bool IsGuarded => _count > 0;

		public IDisposable GetGuard()
		{
			_count++;
			return new Guard(this);
		}

		private sealed class Guard : IDisposable
		{
			private Gate _gate;
			public Guard(Gate gate) { _gate = gate; }
			public void Dispose()
			{
				if (_gate == null) return;
				_gate._count--;
				_gate = null;
			}
		}
	}
}
