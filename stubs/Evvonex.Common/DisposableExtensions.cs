// Stand-in for the dispose helpers of the product family's common library.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evvonex.Common
{
	public static class DisposableExtensions
	{
		/// <summary>Disposes each of them.</summary>
		public static void DisposeAll<T>(this IEnumerable<T> disposables) where T : IDisposable
		{
			foreach (T disposable in disposables.ToList()) disposable?.Dispose();
		}

		/// <summary>Disposes it when it is not null; an exception of Dispose is logged, not thrown.</summary>
		public static void DisposeSafely(this IDisposable disposable)
		{
			try { disposable?.Dispose(); }
			catch (Exception ex) { Log.Error(ex, "Dispose of {0} failed", disposable.GetType().Name); }
		}

		public static void SafeDispose(this IDisposable disposable) => DisposeSafely(disposable);
	}
}
