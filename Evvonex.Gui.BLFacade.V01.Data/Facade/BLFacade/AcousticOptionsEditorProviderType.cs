/*
 * Three sources for acoustic option data; AcousticsNode passes the chosen one to the factory.
 */
namespace Evvonex.Gui.BLFacade
{
   public enum AcousticOptionsEditorProviderType { FittingSelection, PatientDetection, RecommendedFittingSelection }
}
