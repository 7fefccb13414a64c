// Stand-in for the instrument half of the business layer (connection controller, detection,
// selection, acoustic options, graph views, HI transfer, client interactive, REM fit, module
// navigator): declarations only. The working stand-in reaches the instruments through Fusion.
using System;
using System.Collections.Specialized;
using Evvonex.Basetype;
using Evvonex.Common;
using Evvonex.Flowcontroller;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Service.Componentmanager;
using Evvonex.Bl.Sessionmanager;

namespace Evvonex.Bl.Hiselection
{
   public interface IHISelection : IDisposable
   {
      bool IsObjectValid(); string GetFamilyId(); StringCollection GetFamilyIdList(); StringCollection GetStyleIdList(); StringCollection GetFeatureIdList();
      StringCollection GetHearingInstrumentIdList(StringCollection familyIds, StringCollection styleIds, StringCollection featureIds);
      bool IsSet(Side side); string Get(Side side); bool Set(Side side, string hiId); void Clear(Side side); bool IsValid(); bool IsBinauralCompatible(string hiId1, string hiId2);
      bool MustShowHITransferChoice(Side side); string GetHITransferChoiceText(Side side); StringCollection GetAvailableHITransferChoices(Side side);
      string GetSelectedHITransferChoice(Side side); void SelectHITransferChoice(Side side, string choiceId);
      bool MustShowHITransferSelectableItems(Side side); StringCollection GetAvailableHITransferSelectableItems(Side side);
      string GetSelectedHITransferSelectableItem(Side side); void SelectHITransferSelectableItem(Side side, string itemId);
      Evvonex.Bl.Acousticoptionseditor.IAcousticOptionsEditor GetAcousticOptionsEditor(Side side);
      Evvonex.Bl.Fitting.Graphviewprovider.IGraphView GetGraphView(string graphType, Side side);
   }
}
