using System;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>REM values were checked: whether all of them are valid.</summary>
   public class RemValidatedEventArgs : EventArgs
   {
      public RemValidatedEventArgs(bool isValid)
      {
         IsValid = isValid;
      }

      public bool IsValid { get; }
   }
}
