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

namespace Evvonex.Bl.Fittinghelper.Clientinteractive
{
   public interface ICITreeLeaf : ICITreeElementBase
   {
      bool CanApply(bool left, bool right, StringCollection slotIds); bool Apply(bool left, bool right, StringCollection slotIds); StringCollection GetApplicableSlotIds(Side side);
      Evvonex.Bl.Fitting.Slotconceptcontrol.Tuningcontrol.IBooleanMatrix GetGainSelection(Side side, string slotId);
      Evvonex.Bl.Fitting.Slotconceptcontrol.Tuningcontrol.IBooleanMatrix GetMpoSelection(Side side, string slotId);
      event EventHandler ElementChanged;
   }
}
