// Stand-in for Evvonex.Common.Disposable of the product family's common library: a base class
// that disposes its managed resources once.
using System;

namespace Evvonex.Common
{
	public abstract class Disposable : IDisposable
	{
		public bool IsDisposed { get; private set; }

		public void Dispose()
		{
			if (IsDisposed) return;
			IsDisposed = true;
			DoDisposeManagedResources();
			GC.SuppressFinalize(this);
		}

		protected virtual void DoDisposeManagedResources() { }
	}
}
