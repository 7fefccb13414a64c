// Stand-in for the business layer's data logging, data learning and fine-tuning proposals
// (Evvonex.Bl.Fitting.Datalogging, .Datalearning, .Finetuning): logging and learning are switched on per session
// (switching logging on clears the chip's recorded data through Fusion); the logged period runs from then until it is
// switched off, a program's usage is the share of it that its slot was audible, its environment its program's own;
// learned data and proposals come only from what was logged.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Evvonex.Basetype;
using Evvonex.Bl.Fitting.Datalearning;
using Evvonex.Bl.Fitting.Datalogging;
using Evvonex.Bl.Fitting.Finetuning;
using Evvonex.Bl.Fitting.Slotconceptcontrol.Tuningcontrol;
using Evvonex.Bl.Instruments;
using Evvonex.Bl.Sessionmanager;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Bl.Fitting
{
   internal class DataLoggingComponent : IDataLoggingComponent
   {
      public IDataLogging CreateDataLogging(IPublicSession session) => new DataLogging(InstrumentSession.Of(session));
      public IDataLoggingControl CreateDataLoggingControl(IPublicSession session) => new DataLogging(InstrumentSession.Of(session));
      public IDataLearning CreateDataLearning(IPublicSession session) => new DataLogging(InstrumentSession.Of(session));
      public IFineTuning CreateFineTuning(IPublicSession session) => new DataLogging(InstrumentSession.Of(session));
      public bool ApplyDataLearning(IDataLearning learning) => ((DataLogging)learning).Decide(true);
      public bool RejectDataLearning(IDataLearning learning) => ((DataLogging)learning).Decide(false);
      public bool IsDataLearningApplied(IDataLearning learning) => ((DataLogging)learning).Model.LearningApplied;
      public bool IsDataLearningRejected(IDataLearning learning) => ((DataLogging)learning).Model.LearningRejected;
      public void Dispose() { }
   }

   internal class SideSet : ISides
   {
      readonly Sides _sides;
      public SideSet(Sides sides) { _sides = sides; }
      public bool Contains(Side side) => _sides.Contains(side);
      public Sides ToSides() => _sides;
      public void Dispose() { }
   }

   internal class DataLogging : IDataLogging, IDataLoggingControl, IDataLearning, ILearnedDataControl, IFineTuning, ILoggingData
   {
      readonly InstrumentSession _session;
      Sides _selectedSides;
      /// <summary>The programs unticked for learning, per side.</summary>
      readonly HashSet<string> _unselected = new HashSet<string>();
      internal FittingModel Model => _session.Fitting;

      public DataLogging(InstrumentSession session) { _session = session; _selectedSides = session.Sides; }

      Sides All => _session.Sides;
      internal bool Decide(bool apply)
      {
         if (!IsPending()) return false;
         if (apply) Model.LearningApplied = true; else Model.LearningRejected = true;
         return true;
      }

      public bool IsObjectValid() => true;
      public void Dispose() { }

      // Control
      public bool CanShowDataLogging() => _session.Detected;
      public bool CanEnableDataLogging() => _session.Detected;
      public bool IsDataLoggingEnabled() => Model.LoggingEnabled;
      public bool EnableDataLogging(bool enable)
      {
         if (!CanEnableDataLogging()) return false;
         if (enable && !Model.LoggingEnabled)
         {
            foreach (Side side in All) HiSystem.Chip(side).IDataRecording.ClearAllRecordedData(true);
            Model.Played.Clear();
            Model.PlayedSince = Model.LoggingSince = DateTime.Now;
            _session.Logged = Model;
         }
         else if (!enable && Model.LoggingEnabled) Model.Played[Model.AudibleSlot] = Model.PlayedFor(Model.AudibleSlot);   // the period ends
         Model.LoggingEnabled = enable;
         return true;
      }
      public string GetDataLoggingInfo() => Model.LoggingEnabled ? Model.LoggingSince.ToString("d") : "";
      public bool CanShowDataLearning() => _session.Detected;
      public bool CanShowDataLearningSide(Side side) => _session.Detected && All.Contains(side);
      public bool CanEnableDataLearning() => Model.LoggingEnabled;
      public bool IsDataLearningEnabled() => Model.LearningEnabled;
      public bool EnableDataLearning(bool enable) { if (enable && !CanEnableDataLearning()) return false; Model.LearningEnabled = enable; return true; }
      public string GetDataLearningInfo() => Model.LearningEnabled ? Model.LoggingSince.ToString("d") : "";

      // Logging: the period the session's instruments logged last, while logging runs and once it ended (a new detection keeps it)
      FittingModel Logged => _session.Logged ?? Model;
      public ESides GetAvailableSides(EWearingPeriod period) => _session.Logged == null ? ESides.ENone : All.HasBoth ? ESides.EBoth : All.HasLeft ? ESides.ELeft : ESides.ERight;
      public LoggingAvailability GetLoggingAvailability(EWearingPeriod period, ESides sides) =>
         !_session.Detected ? LoggingAvailability.NotAvailable : _session.Logged != null ? LoggingAvailability.Available : LoggingAvailability.NotEnabled;
      public ILoggingData GetLoggingData(EWearingPeriod period, ESides sides) => GetLoggingAvailability(period, sides) == LoggingAvailability.Available ? this : null;
      public bool GetDisplayVCAdjustButtonVisible() => All.Any(side => Model.Sides[side].Features[FittingModel.InstrumentWide]["VolumeControl"] == 1);
      public bool GetDisplayFeedbackRiskButtonVisible() => false;
      public bool GetDisplayFineTuningProposalButtonVisible() => true;
      public bool GetDisplayInputDependentVCButtonVisible() => false;
      public bool GetDisplayLoopGainFeedbackButtonVisible() => false;
      public bool GetDisplayUsageDurationButtonVisible() => false;

      // Logged data: the period since logging was switched on, until it was switched off (the time played in it, in seconds); one
      // statistic per slot, a slot without a program has none of the period
      public DateTime GetStartDate() => Logged.LoggingSince;
      public DateTime GetEndDate() => Logged.LoggingSince + new TimeSpan(Logged.SlotIds.Sum(slot => Logged.PlayedFor(slot).Ticks));
      public double GetTotalWearingTime() => (GetEndDate() - GetStartDate()).TotalSeconds;
      public double GetAvgWearingTimePerDay() => GetTotalWearingTime() / Math.Max(1, (GetEndDate() - GetStartDate()).TotalDays);
      public double GetRebootsPerDay() => 0;
      public double GetProgramChangesPerDay() => 0;
      public double GetVCChangesPerDay() => 0;
      public string GetReasonForNoVCAdjust() => "NoVolumeControlChanges";
      public StringCollection GetSlotIdList() => Catalog.List(Logged.SlotIds);
      public bool HasProgramStatistic(string slotId) => Logged.SlotIds.Contains(slotId);
      public IProgramStatistic GetProgramStatistic(string slotId) => HasProgramStatistic(slotId) ? new ProgramStatistic(Logged, slotId) : null;
      public bool HasUsageDurationHistogram() => false;
      public IHistogram GetUsageDurationHistogram() => null;
      public bool GetDisplayProgramChangeStatsVisible() => true;
      public bool GetDisplayProgramChangeStatsEnabled() => true;
      public bool GetDisplayVCAdjustStatsVisible() => false;
      public bool GetDisplayVCAdjustStatsEnabled() => false;
      public bool GetDisplayVCAdjustsGraphsVisible() => false;

      // A program used in the logged period (for any time: its share is at least 1 %) has its data: the period in its program's own listening situation (the
      // program's content is its environment), with no volume changes and no feedback recorded; the shares in whole percent, the largest
      // remainders rounded up (or what the programs lifted to 1 % are over taken back from the largest share), add up to 100
      class ProgramStatistic : IProgramStatistic, IProgramData, IEnvironmentData
      {
         readonly FittingModel _model;
         readonly string _slot;
         public ProgramStatistic(FittingModel model, string slot) { _model = model; _slot = slot; }
         public string GetProgramTemplateId() => _model.IsAssigned(_slot) ? _model.Contents[_slot] : null;
         public int GetProgramUsagePercent()
         {
            var played = _model.SlotIds.Where(_model.IsAssigned).ToDictionary(slot => slot, slot => _model.PlayedFor(slot).TotalSeconds);
            double total = played.Values.Sum();
            var exact = played.Where(p => p.Value > 0).ToDictionary(p => p.Key, p => 100 * p.Value / total);
            var shares = exact.ToDictionary(p => p.Key, p => Math.Max(1, (int)p.Value));
            foreach (var slot in exact.Keys.OrderByDescending(slot => exact[slot] - shares[slot]).Take(100 - shares.Values.Sum())) shares[slot]++;
            foreach (var slot in exact.Keys.OrderByDescending(slot => shares[slot]).Take(1)) shares[slot] -= Math.Max(0, shares.Values.Sum() - 100);
            return shares.TryGetValue(_slot, out int share) ? share : 0;
         }
         public bool HasProgramData() => GetProgramUsagePercent() > 0;
         public IProgramData GetProgramData() => HasProgramData() ? this : null;
         public void Dispose() { }

         public StringCollection GetEnvironmentIdList() => Catalog.List(new[] { GetProgramTemplateId() });
         public IEnvironmentData GetEnvironmentData(string environmentId) => environmentId == GetProgramTemplateId() ? this : null;
         public double GetUsagePercent() => 100;
         public double GetVCOffset() => 0;
         public ERisk GetFeedbackRisk() => ERisk.ENone;
         public double GetFeedbackLikelihood() => 0;
         public bool SupportsTimeInWindNoise() => false;
         public double GetTimeInWindNoise() => 0;
         public double GetVCChangesPerDay() => 0;
         public bool HasFeedbackHistogram() => false;
         public IHistogram GetFeedbackHistogram() => null;
         public bool HasLoopGainFeedbackHistogram() => false;
         public IHistogram GetLoopGainFeedbackHistogram() => null;
         public bool HasInputDependentVCHistogram() => false;
         public IHistogram GetInputDependentVCHistogram() => null;
      }

      // Learning: nothing is learned without logged volume changes
      public bool IsPending() => Model.LearningEnabled && !Model.LearningApplied && !Model.LearningRejected;
      public ISides GetAvailableSides(LearningType type) => new SideSet(Model.LearningEnabled ? All : Sides.None);
      public StringCollection GetSlotIdList(Side side) => All.Contains(side) ? GetAvailableSlotIds() : new StringCollection();
      public string GetReasonForNoLearnedData(LearningType type, Side side) => Model.LearningEnabled ? "NoVolumeControlChanges" : "LearningNotEnabled";
      public ILearnedDataControl GetLearnedDataControl(LearningType type) => this;
      public ISides GetSelectableSides() => new SideSet(All);
      public ISides GetSelectedSides() => new SideSet(_selectedSides);
      public bool SelectSide(Side side) { if (!All.Contains(side)) return false; _selectedSides = side; return true; }
      public bool SelectBothSides() { if (!All.HasBoth) return false; _selectedSides = Sides.Both; return true; }
      public bool IsSlotSelected(string slotId, Side side) => _selectedSides.Contains(side) && Model.IsAssigned(slotId) && !_unselected.Contains(side + slotId);
      public bool SelectSlot(string slotId, Side side, bool select)
      {
         if (!All.Contains(side) || !Model.IsAssigned(slotId)) return false;
         if (select) _unselected.Remove(side + slotId); else _unselected.Add(side + slotId);
         return true;
      }

      // Fine-tuning proposals come from logged feedback and volume data, of which there is none
      ISides IFineTuning.GetAvailableSides() => new SideSet(All);
      public StringCollection GetAvailableSlotIds() => Catalog.List(Model.SlotIds.Where(Model.IsAssigned));
      public bool HasFineTuningProposals1(Side side) => false;
      public string GetReasonForNoFineTuningProposals1(Side side) => Model.LoggingEnabled ? "NoLoggedData" : "LoggingNotEnabled";
      public bool HasFineTuningProposals2(Side side, string slotId) => false;
      public string GetReasonForNoFineTuningProposals2(Side side, string slotId) => GetReasonForNoFineTuningProposals1(side);
      public int GetFineTuningProposalCount(Side side, string slotId) => 0;
      public IFineTuningProposal GetFineTuningProposal(Side side, string slotId, int index) => null;
      public IFineTuningProposalOverviewControl GetFineTuningProposalOverviewControl(Side side, string slotId) => new NoProposals();

      class NoProposals : IFineTuningProposalOverviewControl
      {
         public bool IsApplicable() => false;
         public bool Apply() => false;
         public StringCollection GetEffectChangeMessages() => new StringCollection();
         public IIntegerMatrix GetGainChangeMatrix() => new Matrix(FittingModel.Levels, FittingModel.Frequencies, (l, f) => 0);
         public IIntegerMatrix GetMpoChangeMatrix() => new Matrix(1, FittingModel.Frequencies, (l, f) => 0);
         public void Dispose() { }
         public event EventHandler ChangeMessagesChanged { add { } remove { } }
         public event EventHandler GainChangeMatrixChanged { add { } remove { } }
         public event EventHandler MpoChangeMatrixChanged { add { } remove { } }
      }
   }
}
