/*
 * Builds the detection node from a factory call for the detection data, the sides that data
 * reports as available, and the patient detection editor and detection graph provider types.
 */
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   public class DetectionNode : SessionLightNode<IDetectionData>, IDetection
   {
      internal DetectionNode(SessionNode session)
         : base(session, () => SessionNode.Factory.CreateDetectionData(session), d => d.AvailableSides, AcousticOptionsEditorProviderType.PatientDetection, GraphViewProviderType.Detection)
      {
      }
   }
}
