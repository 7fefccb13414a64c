// Stand-in for the fitting half of the business layer (data logging and learning, fine-tuning
// proposals, slot concept model and control: slots, effects, features, tuning views and controls):
// declarations only. The working stand-in reaches the instruments through Fusion.
using System;
using System.Collections.Specialized;
using Evvonex.Basetype;
using Evvonex.Common;
using Evvonex.Flowcontroller;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;
using Evvonex.Service.Componentmanager;
using Evvonex.Bl.Sessionmanager;

namespace Evvonex.Bl.Fitting.Datalogging
{
   public enum EWearingPeriod { Fitting, FinalWearing, FullDay, Day, Night }
}
