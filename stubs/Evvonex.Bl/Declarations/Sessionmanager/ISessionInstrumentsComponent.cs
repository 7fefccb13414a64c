// Stand-in for the business layer's session manager (Evvonex.Bl.Sessionmanager): the public session,
// its state, the end-session control and flow, product info and the transaction manager (undo / redo).
using System;
using System.Collections.Specialized;
using Evvonex.Service.Componentmanager;

namespace Evvonex.Bl.Sessionmanager
{
   /// <summary>
   /// What a session needs of the instruments: the instrument half of the business layer registers
   /// it as the component "SessionInstruments". Without it no instrument is connected.
   /// </summary>
   public interface ISessionInstrumentsComponent : IComponent
   {
      Evvonex.Common.Sides GetConnectedSides(); string GetSelection(Evvonex.Common.Side side);
      bool CanStartFitting(); bool StartFitting(); bool WriteToInstruments(); bool RestoreInstruments();
      int GetMaxPasswordLength(); bool HasPasswordExpirationDate(); DateTime GetPasswordExpirationDate(); bool SetPassword(string password);
   }
}
