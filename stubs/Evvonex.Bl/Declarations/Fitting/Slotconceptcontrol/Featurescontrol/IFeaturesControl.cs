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

namespace Evvonex.Bl.Fitting.Slotconceptcontrol.Featurescontrol
{
   public interface IFeaturesControl : Evvonex.Bl.Fitting.Slotconceptcontrol.IControl
   {
      bool IsObjectValid(); StringCollection GetFeatureIdList(); bool HasBinauralFeature(string id); IFeature GetBinauralFeature(string id);
      bool HasMonauralFeature(string id, Side side); IFeature GetMonauralFeature(string id, Side side);
      bool HasSideCoupling(); bool CanSetSideCoupling(); bool GetSideCoupling(); bool SetSideCoupling(bool coupled);
      event EventHandler FeatureListChanged; event EventHandler FeaturesChanged; event EventHandler SideCouplingChanged;
   }
}
