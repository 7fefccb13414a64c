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

namespace Evvonex.Bl.Connectioncontroller
{
   public interface IConnectionController : IDisposable
   {
      bool IsObjectValid(); StringCollection GetAvailableProgrammingChannels(); string GetActiveProgrammingChannel();
      string GetSelectedProgrammingChannel(); bool SetSelectedProgrammingChannel(string channel);
      bool IsHIAvailable(Side side); IProductInfo GetProductInfo(Side side); bool IsHIAvailable(ESide side); IProductInfo GetProductInfo(ESide side); bool HasPassword(Side side);
      ConnectionState GetHIConnectionState(Side side); BatteryState GetHIBatteryState(Side side); CommunicationState GetCommunicationState();
      void SuspendCommunication(); void ResumeCommunication(); bool HasWritingToHIFailedFlow(); IWritingToHIFailedFlow GetWritingToHIFailedFlow();
      event EventHandler HiConnectionStateChanged; event EventHandler HiBatteryStateChanged; event EventHandler HiCommunicationChanged;
      event EventHandler ProgrammingChannelConfigurationChanged; event EventHandler WritingToHIFailed;
   }
}
