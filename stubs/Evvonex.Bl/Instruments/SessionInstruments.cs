// Stand-in for what the business layer's session asks of the instruments (Evvonex.Bl.Sessionmanager, component
// "SessionInstruments"): the connected sides and chosen instruments of the current session, starting its
// fitting, writing it to the instruments, restoring them, and the password that locks them.
using System;
using Evvonex.Bl.Sessionmanager;
using Evvonex.Common;

namespace Evvonex.Bl.Instruments
{
   internal class SessionInstruments : ISessionInstrumentsComponent
   {
      static InstrumentSession Session => InstrumentSession.Current;

      public Sides GetConnectedSides()
      {
         Sides sides = Sides.None;
         if (Session.Detected) foreach (Side side in Session.Sides) if (HiSystem.IsConnected(side)) sides |= side;
         return sides;
      }

      public string GetSelection(Side side) => Session.HiId(side) ?? "";
      public bool CanStartFitting() => Session.HiIds.Count > 0;
      public bool StartFitting() => Session.StartFitting();
      public bool WriteToInstruments() => Session.SaveToInstruments();
      public bool RestoreInstruments() => Session.RestoreInstruments();
      public int GetMaxPasswordLength() => HiSystem.MaxPasswordLength;
      public bool HasPasswordExpirationDate() => false;
      public DateTime GetPasswordExpirationDate() => DateTime.MaxValue;
      public bool SetPassword(string password) => HiSystem.CreatePassword(password, password);
      public void Dispose() { }
   }
}
