using System;

namespace Evvonex.Gui.BLFacade
{
   /// <summary>What every facade data object offers: change notification and disposal.</summary>
   public interface IBaseData : IDisposable
   {
      event EventHandler Changed;
      bool IsDisposed { get; }
      void RaiseChanged();
   }
}
