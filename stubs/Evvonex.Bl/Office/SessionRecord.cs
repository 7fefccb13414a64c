// Stand-in for a session of a client in the office database (part of the business-layer stand-in).
using System;

namespace Evvonex.Bl.Office
{
   public class SessionRecord
   {
      public DateTime Date;
      public string Comment;
      public string LeftHI;
      public string RightHI;
      /// <summary>The session was saved with a started fitting, which it takes up again when opened.</summary>
      public bool FittingStarted;
   }
}
