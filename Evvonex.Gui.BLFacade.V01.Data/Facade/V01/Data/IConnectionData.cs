/*
 * Reports hearing-instrument connection, battery and communication state per side, and manages
 * programming-channel selection. A connection-failed flow can be started or handed out as a flow
 * controller. Each state has a change event that tells presenters when to re-read it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of ConnectionData, as the presenters read it.</summary>
   public interface IConnectionData : IBaseData
   {
      event EventHandler WritingToHIFailed;
      event EventHandler HiBatteryStateChanged;
      event EventHandler HiConnectionStateChanged;
      event EventHandler CommunicationStateChanged;
      event EventHandler ProgrammingChannelConfigurationChanged;
      bool StartConnectionFailedFlow();
      string Status { get; }
      string StatusInformation { get; }
      IFlowController GetDisposableConnectionFailedFlowController();
      IList<Gui.Common.ProgrammingChannel> AvailableProgrammingChannels { get; }
      /// <summary>
      /// SelectedProgrammingChannel can be set, while ActiveProgrammingChannel is read-only; the
      /// two are separate properties and need not match.
      /// </summary>
      Gui.Common.ProgrammingChannel SelectedProgrammingChannel { get; set; }
      Gui.Common.ProgrammingChannel ActiveProgrammingChannel { get; }
      Evvonex.Localization.Token ActiveProgrammingChannelName { get; }
      BLFacade.BatteryState GetHIBatteryState(Side side);
      BLFacade.ConnectionState GetHIConnectionState(Side side);
      BLFacade.CommunicationState GetCommunicationState();
      /// <summary>
      /// SuspendCommunication and ResumeCommunication form a pair, so a suspend calls for a later
      /// resume.
      /// </summary>
      void SuspendCommunication();
      void ResumeCommunication();
      bool HasPassword(Side side);
      void CheckForConnectionFailedCondition();
   }
}
