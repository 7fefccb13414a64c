// Stand-in for the business layer's instrument detection (Evvonex.Bl.Hidetection): connects the instruments on
// the selected programming channel through Fusion, identifies each side's chip (family and instrument from the
// data file) and keeps a locked instrument out until its own password is given (meanwhile its side's information asks for it).
using System;
using Evvonex.Bl.Acousticoptionseditor;
using Evvonex.Bl.Fitting.Graphviewprovider;
using Evvonex.Bl.Fittinghelper.Hisystemtransfer;
using Evvonex.Bl.Hidetection;
using Evvonex.Bl.Sessionmanager;
using Evvonex.Common;
using Evvonex.Flowcontroller;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Bl.Instruments
{
   internal class HIDetectionComponent : IHIDetectionComponent
   {
      public IHIDetection CreateHIDetection(IPublicSession session) => new HIDetection(InstrumentSession.Of(session));
      public void Dispose() { }
   }

   internal class HIDetection : IHIDetection
   {
      readonly InstrumentSession _session;
      readonly InstrumentFlow _flow = new InstrumentFlow("Idle");
      const string PasswordInformation = "ID_DET_INFO_PASSWORD";
      string _status = "Idle";
      bool _disposed;

      public HIDetection(InstrumentSession session)
      {
         _session = session;
         _flow.Instrument = side => HiSystem.Chip(side) == null ? null : new[] { Catalog.FamilyOf(HiId(side)), HiId(side) };
         _flow.Status = () => _status;
         // while detection waits for passwords, a locked side asks for its own
         _flow.InformationIds = side => new[] { _flow.InformationId(side), _flow.State == "PasswordEntry" && HiSystem.LockState(side) == LockState.Locked ? PasswordInformation : null };
         _flow.InformationKind = id => id == PasswordInformation ? InformationType.Warning : InformationType.UnknownItem;
         _flow.Action("retry", () => { Detect(); _flow.RaiseRetried(); return true; });
         _flow.Action("accept", () => { _session.TakeDetected(); _session.Owner?.TakeUpSavedFitting(); _flow.State = "Finished"; return true; });
         _flow.Action("abort", () => { _flow.RaiseCanceled(); return true; });
      }

      static string HiId(Side side) => Catalog.Identify(HiSystem.ChipFamily(side), HiSystem.HiNumber(side));

      void Detect()
      {
         Sides found = HiSystem.Detect();
         SetStatus(found.IsEmpty ? "NoHiFound" : found.HasBoth ? "BothFound" : found.HasLeft ? "LeftFound" : "RightFound");
         _flow.State = HasLocked ? "PasswordEntry" : "Detected";
         _session.TakeDetected();
      }

      bool HasLocked => HiSystem.LockState(Side.Left) == LockState.Locked || HiSystem.LockState(Side.Right) == LockState.Locked;

      void SetStatus(string status) { _status = status; StatusChanged?.Invoke(this, EventArgs.Empty); }

      public bool IsObjectValid() => !_disposed;
      public bool Start() { Detect(); return true; }
      public string GetStatus() => _status;
      public string GetStatusInformation() => _status;
      public bool HasFlowController() => true;
      public IFlowController GetFlowController() => _flow;

      public LockState GetLockState(Side side) => HiSystem.LockState(side);
      public int GetMaxPasswordLength() => HiSystem.MaxPasswordLength;
      public string GetSerialNumber(Side side) => HiSystem.SerialNumber(side);

      /// <summary>Opens a locked side with its own password; once open, the instrument joins the session.</summary>
      public bool SetPasswordToCheck(Side side, string password)
      {
         bool open = HiSystem.CheckPassword(side, password);
         if (open)
         {
            _session.TakeDetected();
            _flow.State = HasLocked ? "PasswordEntry" : "Detected";
         }
         return open;
      }

      public IAcousticOptionsEditor GetAcousticOptionsEditor(Side side) => new AcousticOptionsEditor(_session, side);
      public IGraphView GetGraphView(string graphType, Side side) => new Fitting.GraphView(_session, graphType, side, null);
      public IHITransferResult GetHITransferResult() => null;
      public void Dispose() => _disposed = true;
      public event EventHandler StatusChanged;
   }
}
