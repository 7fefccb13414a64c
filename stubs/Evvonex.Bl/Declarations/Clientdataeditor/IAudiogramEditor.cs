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
   public interface IAudiogramEditor : IDisposable
   {
      bool IsObjectValid(); void OnEditorShow(); void OnEditorClose();
      Side GetActiveSide(); bool SetActiveSide(Side side); AudiogramMeasurement GetActiveCurveType(); bool SetActiveCurveType(AudiogramMeasurement type);
      int GetAvailableCurveTypeCount(); AudiogramMeasurement GetAvailableCurveType(int index); IAudiogramView GetAudiogramView(Side side); ICursor GetCursor();
      void SavePoint(); bool CanDeleteActivePoint(); bool DeleteActivePoint(); bool CanDeleteActiveCurve(); bool DeleteActiveCurve();
      bool CanDeleteAudiogramActiveSide(); bool DeleteAudiogramActiveSide(); bool CanCopyActiveCurve(Side source, Side destination); void CopyActiveCurve(Side source, Side destination);
      bool IsAudiogramValid();
   }
}
