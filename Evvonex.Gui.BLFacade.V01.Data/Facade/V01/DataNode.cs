using System;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>
   /// A node whose Data is made by the factory on first read, and made again once it was disposed.
   /// The data's Changed is passed on as NodeChanged.
   /// </summary>
   public class DataNode<T> : Node where T : class, IBaseData
   {
      private readonly Func<T> _create;
      private T _data;

      internal DataNode(SessionNode session, Func<T> create) : base(session)
      {
         _create = create;
      }

      public T Data
      {
         get
         {
            if (_data == null || _data.IsDisposed)
            {
               _data = _create();
               _data.Changed += RaiseNodeChanged;
            }
            return _data;
         }
      }
   }
}
