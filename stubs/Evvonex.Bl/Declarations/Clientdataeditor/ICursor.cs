// Stand-in for the business layer's client data editor (Evvonex.Bl.Clientdataeditor): personal data,
// audiograms per source and side with their curves and cursor, REM data and the lifestyle profile.
using System;
using System.Collections.Specialized;
using Evvonex.Basetype;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Service.Componentmanager;
using Evvonex.Bl.Sessionmanager;

namespace Evvonex.Bl.Clientdataeditor
{
   public interface ICursor : IDisposable
   {
      bool IsObjectValid(); double GetCursorFrequency(); double GetCursorLevel(); bool Set(double frequency, double level); IPoint Snap(double frequency, double level);
      bool CanIncreaseFrequency(); bool CanDecreaseFrequency(); bool CanIncreaseLevel(); bool CanDecreaseLevel();
      bool IncreaseFrequency(); bool DecreaseFrequency(); bool IncreaseLevel(); bool DecreaseLevel(); event EventHandler Moved;
   }
}
