// Stand-in for the business layer's component registry, instrument half (Evvonex.Bl): the components that reach
// the instruments through Fusion, by the names the facade asks for.
using Evvonex.Bl.Fitting;
using Evvonex.Bl.Instruments;

namespace Evvonex.Bl
{
   internal static class InstrumentComponents
   {
      internal static void Register()
      {
         ComponentManager.Register("ConnectionController", () => new ConnectionControllerComponent());
         ComponentManager.Register("HIDetection", () => new HIDetectionComponent());
         ComponentManager.Register("HISelection", () => new HISelectionComponent());
         ComponentManager.Register("AcousticOptionsEditor", () => new AcousticOptionsEditorComponent());
         ComponentManager.Register("SlotConceptModel", () => new SlotConceptModelComponent());
         ComponentManager.Register("SlotConceptControl", () => new SlotConceptControlComponent());
         ComponentManager.Register("DataLogging", () => new DataLoggingComponent());
         ComponentManager.Register("GraphViewProvider", () => new GraphViewProviderComponent());
         ComponentManager.Register("FittingHelper", () => new FittingHelperComponent());
         ComponentManager.Register("FittingModuleNavigator", () => new FittingModuleNavigatorComponent());
         ComponentManager.Register("SessionInstruments", () => new SessionInstruments());
         ComponentManager.Register("InSituAudiometry", () => new InSituAudiometryComponent());
      }
   }
}
