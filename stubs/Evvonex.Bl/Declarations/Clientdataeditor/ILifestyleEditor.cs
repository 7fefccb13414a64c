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
   public interface ILifestyleEditor : IDisposable
   {
      StringCollection GetCategoryIdList(); ICategory GetSelectedCategory(); bool SetSelectedCategory(string id);
      string GetResultingListeningSituationId(); bool CanAddResultingListeningSituation(); bool AddResultingListeningSituation(string note);
      StringCollection GetListeningSituationIdList(); string GetListeningSituationNote(string id); bool SetListeningSituationNote(string id, string note);
      int GetMaxNoteLength(); int GetPriorityCount(); bool DeleteListeningSituation(int index); bool MovePriority(int sourceIndex, int destinationIndex);
      ELifestyleEditingConsequence GetConsequence(); bool ApplyResolution(ELifestyleEditingResolution resolution); bool ApplyResolution(LifestyleEditingResolution resolution);
   }
}
