using System;
using Evvonex.Common;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade
{
   /// <summary>
   /// Base of every facade data object: it carries the session's updater delegate (a scope that
   /// batches change notifications), the Changed event and the dispose pattern the data classes
   /// override, plus the small static helpers they call.
   /// </summary>
   public abstract class BaseData : IBaseData
   {
      private readonly GetIDisposable _getUpdaterDelegate;
      private EventHandler _changed;

      private sealed class EmptyScope : IDisposable { public void Dispose() { } }

      protected BaseData(GetIDisposable getUpdaterDelegate)
      {
         _getUpdaterDelegate = getUpdaterDelegate;
      }

      public GetIDisposable GetUpdaterDelegate => _getUpdaterDelegate;

      /// <summary>A scope for a batch of changes; without a session updater it is an empty scope.</summary>
      public IDisposable GetUpdater()
      {
         return _getUpdaterDelegate?.Invoke() ?? new EmptyScope();
      }

      public event EventHandler Changed
      {
         add { _changed += value; }
         remove { _changed -= value; }
      }

      public void RaiseChanged()
      {
         RaiseChanged(this, EventArgs.Empty);
      }

      public void RaiseChanged(object sender, EventArgs e)
      {
         _changed?.Invoke(this, e);
      }

      public bool IsDisposed { get; private set; }

      public void Dispose()
      {
         if (IsDisposed)
         {
            return;
         }
         IsDisposed = true;
         DoDisposeManagedResources();
         GC.SuppressFinalize(this);
      }

      protected virtual void DoDisposeManagedResources()
      {
         _changed = null;
      }

      public void ThrowIfDisposed()
      {
         if (IsDisposed)
         {
            throw new ObjectDisposedException(GetType().Name);
         }
      }

      public static void DisposeSafely<T>(ref T disposable) where T : class
      {
         var toDispose = disposable as IDisposable;
         disposable = null;
         toDispose?.Dispose();
      }

      /// <summary>Like DisposeSafely, but an exception from Dispose is logged, not thrown.</summary>
      public static void TryDispose<T>(ref T disposable) where T : class
      {
         try
         {
            DisposeSafely(ref disposable);
         }
         catch (Exception exception)
         {
            Log.Error(exception, "TryDispose(): {0}", exception.Message);
         }
      }

      public static void ThrowIfBLReturnsNull(object blResult, string what)
      {
         if (blResult == null)
         {
            throw new BLReturnsUnexpectedData(string.Format("The business layer returned no {0}!", what));
         }
      }

      public static void ThrowIfBLReturnsNull(object blResult, string what, string format, params object[] args)
      {
         if (blResult == null)
         {
            throw new BLReturnsUnexpectedData(string.Format("The business layer returned no {0} ({1})!", what, string.Format(format, args)));
         }
      }
   }
}
