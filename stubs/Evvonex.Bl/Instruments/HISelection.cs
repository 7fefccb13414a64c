// Stand-in for the business layer's instrument selection (Evvonex.Bl.Hiselection): families, styles, features
// and instruments to choose from (the data file), the instrument chosen per side, apply / cancel into the
// session, and the HI-transfer choices when a chosen instrument takes the place of another.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Evvonex.Bl.Acousticoptionseditor;
using Evvonex.Bl.Fitting;
using Evvonex.Bl.Fitting.Graphviewprovider;
using Evvonex.Bl.Fittinghelper.Hisystemtransfer;
using Evvonex.Bl.Hiselection;
using Evvonex.Bl.Sessionmanager;
using Evvonex.Common;

namespace Evvonex.Bl.Instruments
{
   internal class HISelectionComponent : IHISelectionComponent
   {
      static HITransferResult _lastResult;

      public IHISelection CreateHISelection(IPublicSession session) => new HISelection(InstrumentSession.Of(session));

      /// <summary>The chosen instruments become the session's; a side whose instrument stays keeps its fitting, a side whose instrument
      /// changed takes over what its transfer choice says.</summary>
      public bool ApplyHISelection(IHISelection selection)
      {
         var s = (HISelection)selection;
         if (!s.IsValid()) return false;
         var fittingBefore = s.Session.HiIds.Count > 0 ? s.Session.Fitting : null;
         Sides kept = Sides.None;
         foreach (Side side in Sides.Both)
         {
            string before = s.Session.HiId(side), chosen = s.Get(side);
            if (chosen == null) { s.Session.HiIds.Remove(side); continue; }
            if (before != null && before != chosen && s.MustShowHITransferSelectableItems(side))
            {
               s.Session.TransferChoices[side] = s.GetSelectedHITransferSelectableItem(side);
            }
            if (before == chosen) kept |= side;
            s.Session.HiIds[side] = chosen;
         }
         s.Session.Detected = false;
         _lastResult = HITransferResult.Of(s.Session.TransferChoices);
         s.Session.NewFitting(fittingBefore, kept);
         s.Session.HandOver();
         return true;
      }

      public bool CancelHISelection(IHISelection selection) { ((HISelection)selection).Cancel(); return true; }
      public IHITransferResult GetHITransferResult() => _lastResult;
      public bool MustShowHITransferResult(IHISelection selection, Side side) => ((HISelection)selection).MustShowHITransferSelectableItems(side);
      public void Dispose() { }
   }

   internal class HISelection : IHISelection
   {
      internal readonly InstrumentSession Session;
      internal readonly Dictionary<Side, string> Chosen = new Dictionary<Side, string>();
      readonly Dictionary<Side, string> _choices = new Dictionary<Side, string>();
      readonly Dictionary<Side, string> _items = new Dictionary<Side, string>();
      string _began;
      bool _disposed;

      public HISelection(InstrumentSession session)
      {
         Session = session;
         Cancel();
      }

      /// <summary>The draft goes back to the session's instruments.</summary>
      internal void Cancel()
      {
         Chosen.Clear();
         _choices.Clear();
         _items.Clear();
         foreach (var pair in Session.HiIds) Chosen[pair.Key] = pair.Value;
         _began = SessionHiIds;
      }

      string SessionHiIds => Session.HiId(Side.Left) + "," + Session.HiId(Side.Right);

      /// <summary>Once the session holds other instruments (a detection), the draft begun before is stale and the facade takes a new one.</summary>
      public bool IsObjectValid() => !_disposed && _began == SessionHiIds;
      public string GetFamilyId() => Catalog.FamilyOf(Get(Side.Left) ?? Get(Side.Right));
      public StringCollection GetFamilyIdList() => Catalog.Families;
      public StringCollection GetStyleIdList() => Catalog.List(Catalog.Instruments.Select(i => Catalog.Attr(i, "style")));
      public StringCollection GetFeatureIdList() => Catalog.List(Catalog.Instruments.SelectMany(i => Catalog.Attr(i, "features").Split(',')));

      /// <summary>The instruments of the families, styles and features given; an empty or null list does not filter.</summary>
      public StringCollection GetHearingInstrumentIdList(StringCollection familyIds, StringCollection styleIds, StringCollection featureIds)
      {
         bool In(StringCollection list, string value) => list == null || list.Count == 0 || list.Contains(value);
         return Catalog.List(Catalog.Instruments
            .Where(i => In(familyIds, Catalog.Attr(i.Parent, "id")) && In(styleIds, Catalog.Attr(i, "style"))
                        && (featureIds == null || featureIds.Cast<string>().All(f => Catalog.Split(Catalog.Attr(i, "features")).Contains(f))))
            .Select(i => Catalog.Attr(i, "id")));
      }

      public bool IsSet(Side side) => Get(side) != null;
      public string Get(Side side) => Chosen.TryGetValue(side, out string id) ? id : null;
      public bool Set(Side side, string hiId) { if (Catalog.Instrument(hiId) == null) return false; Chosen[side] = hiId; return true; }
      public void Clear(Side side) => Chosen.Remove(side);
      public bool IsValid() => Chosen.Count > 0 && (Chosen.Count == 1 || IsBinauralCompatible(Get(Side.Left), Get(Side.Right)));
      public bool IsBinauralCompatible(string hiId1, string hiId2) => Catalog.FamilyOf(hiId1) == Catalog.FamilyOf(hiId2);

      /// <summary>A transfer is offered where the side had another instrument than the one chosen now: how to proceed (the first
      /// choice, unless another is chosen), and with a transfer, what to take over (the first item, unless another is chosen).</summary>
      public bool MustShowHITransferChoice(Side side) => Session.HiId(side) != null && Get(side) != null && Session.HiId(side) != Get(side);
      public string GetHITransferChoiceText(Side side) => Session.HiId(side) + " > " + Get(side);
      public StringCollection GetAvailableHITransferChoices(Side side) => MustShowHITransferChoice(side) ? Catalog.Ids("HITransferChoice") : new StringCollection();
      public string GetSelectedHITransferChoice(Side side) => _choices.TryGetValue(side, out string c) ? c : Catalog.Ids("HITransferChoice")[0];
      public void SelectHITransferChoice(Side side, string choiceId) => _choices[side] = choiceId;
      public bool MustShowHITransferSelectableItems(Side side) => MustShowHITransferChoice(side) && GetSelectedHITransferChoice(side) == "Transfer";
      public StringCollection GetAvailableHITransferSelectableItems(Side side) => MustShowHITransferSelectableItems(side) ? Catalog.Ids("HITransferItem") : new StringCollection();
      public string GetSelectedHITransferSelectableItem(Side side) => _items.TryGetValue(side, out string i) ? i : Catalog.Ids("HITransferItem")[0];
      public void SelectHITransferSelectableItem(Side side, string itemId) => _items[side] = itemId;

      public IAcousticOptionsEditor GetAcousticOptionsEditor(Side side) => new AcousticOptionsEditor(Session, side);
      public IGraphView GetGraphView(string graphType, Side side) => new Fitting.GraphView(Session, graphType, side, null);
      public void Dispose() => _disposed = true;
   }
}
