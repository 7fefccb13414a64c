// Stand-in for the business layer's connection controller (Evvonex.Bl.Connectioncontroller): programming
// channels, the instruments' connection, battery and communication states and the writing-to-HI-failed flow,
// read through Fusion from the programming device.
using System;
using System.Collections.Specialized;
using Evvonex.Basetype;
using Evvonex.Bl.Connectioncontroller;
using Evvonex.Bl.Sessionmanager;
using Evvonex.Common;
using Evvonex.Flowcontroller;
using Evvonex.Gui.BLFacade;

namespace Evvonex.Bl.Instruments
{
   internal class ConnectionControllerComponent : IConnectionControllerComponent
   {
      public IConnectionController CreateConnectionController(IPublicSession session) => new ConnectionController(InstrumentSession.Of(session));
      public void Dispose() { }
   }

   internal class ConnectionController : IConnectionController
   {
      readonly InstrumentSession _session;
      bool _disposed;

      public ConnectionController(InstrumentSession session)
      {
         _session = session;
         HiSystem.Changed += HiSystem_Changed;
         HiSystem.WritingFailed += HiSystem_WritingFailed;
         HiSystem.CommunicationChanged += HiSystem_CommunicationChanged;
      }

      void HiSystem_WritingFailed(object sender, EventArgs e) => WritingToHIFailed?.Invoke(this, EventArgs.Empty);
      void HiSystem_CommunicationChanged(object sender, EventArgs e) => HiCommunicationChanged?.Invoke(this, EventArgs.Empty);

      void HiSystem_Changed(object sender, EventArgs e)
      {
         HiConnectionStateChanged?.Invoke(this, EventArgs.Empty);
         ProgrammingChannelConfigurationChanged?.Invoke(this, EventArgs.Empty);
      }

      public bool IsObjectValid() => !_disposed;
      public StringCollection GetAvailableProgrammingChannels() => HiSystem.Channels();
      public string GetActiveProgrammingChannel() => HiSystem.ActiveChannel;
      public string GetSelectedProgrammingChannel() => HiSystem.SelectedChannel;
      public bool SetSelectedProgrammingChannel(string channel) { HiSystem.SelectedChannel = channel; return true; }
      public bool IsHIAvailable(Side side) => _session.HiId(side) != null;
      public bool IsHIAvailable(ESide side) => IsHIAvailable((Side)side);
      public IProductInfo GetProductInfo(Side side) => IsHIAvailable(side) ? new ProductInfo(_session.HiId(side), _session.Detected ? HiSystem.SerialNumber(side) : "") : null;
      public IProductInfo GetProductInfo(ESide side) => GetProductInfo((Side)side);
      public bool HasPassword(Side side) => HiSystem.LockState(side) != Gui.BLFacade.V01.Data.LockState.Unlocked && HiSystem.LockState(side) != Gui.BLFacade.V01.Data.LockState.Invalid;

      public ConnectionState GetHIConnectionState(Side side) => !IsHIAvailable(side) ? ConnectionState.ConnectionState_NoHiAvailable
         : _session.Detected ? HiSystem.ConnectionState(side) : ConnectionState.ConnectionState_Disconnected;

      public BatteryState GetHIBatteryState(Side side) => _session.Detected ? HiSystem.Battery(side) : BatteryState.Unknown;
      public CommunicationState GetCommunicationState() => HiSystem.Communication;
      public void SuspendCommunication() => HiSystem.Communication = CommunicationState.Suspended;
      public void ResumeCommunication() => HiSystem.Communication = CommunicationState.Idle;

      public bool HasWritingToHIFailedFlow() => HiSystem.FailedWrite != null;
      public IWritingToHIFailedFlow GetWritingToHIFailedFlow() => HiSystem.FailedWrite;

      /// <summary>The session's connection controller goes with the session.</summary>
      public void Dispose()
      {
         _disposed = true;
         _session.End();
         HiSystem.Changed -= HiSystem_Changed;
         HiSystem.WritingFailed -= HiSystem_WritingFailed;
         HiSystem.CommunicationChanged -= HiSystem_CommunicationChanged;
      }

      public event EventHandler HiConnectionStateChanged;
      public event EventHandler HiBatteryStateChanged { add { } remove { } }
      public event EventHandler HiCommunicationChanged;
      public event EventHandler ProgrammingChannelConfigurationChanged;
      public event EventHandler WritingToHIFailed;
   }

   /// <summary>A write that failed: retry it, or give up.</summary>
   internal class WritingToHIFailedFlow : IWritingToHIFailedFlow
   {
      readonly InstrumentFlow _flow = new InstrumentFlow("WritingFailed");
      readonly string _reason;
      string _status = "Failed";

      public WritingToHIFailedFlow(string reason, Action write)
      {
         _reason = reason;
         _flow.Status = () => _reason;
         _flow.Action("retry", () =>
         {
            HiSystem.Reconnect();
            if (!HiSystem.TryWrite(write, true)) { _flow.RaiseRetried(); return false; }
            SetStatus("Written");
            _flow.State = "Finished";
            return true;
         });
         _flow.Action("abort", () => { SetStatus("Canceled"); _flow.RaiseCanceled(); _flow.State = "Finished"; return true; });
      }

      void SetStatus(string status) { _status = status; StatusChanged?.Invoke(this, EventArgs.Empty); }

      public bool Start() { _flow.State = "WritingFailed"; return true; }
      public string GetStatus() => _status;
      public bool HasFlowController() => true;
      public IFlowController GetFlowController() => _flow;
      public string GetStatusInformation() => _reason;
      public void Dispose() { }
      public event EventHandler StatusChanged;
   }

   internal class ProductInfo : IProductInfo
   {
      readonly string _hiId, _serial;
      public ProductInfo(string hiId, string serial) { _hiId = hiId; _serial = serial; }
      public string GetMarketingFamily() => Catalog.FamilyOf(_hiId);
      public string GetMarketingName() => _hiId;
      public string GetSerialNumber() => _serial;
      public bool IsFlexInstrument() => Catalog.Attr(Catalog.Instrument(_hiId), "flex") == "true";
      public void Dispose() { }
   }
}
