/*
 * Builds the selection's light session. Its sides come from the selection data, and each side's
 * instrument reads that data instead of the session's instrument.
 */
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   public class SelectionNode : SessionLightNode<ISelectionData>, ISelection
   {
      internal SelectionNode(SessionNode session)
         : base(session, () => SessionNode.Factory.CreateSelectionData(session), d => d.AvailableSides, AcousticOptionsEditorProviderType.FittingSelection, GraphViewProviderType.Selection,
                side => new InstrumentNode(session, () => new SelectionInstrumentData(session, session.Selection.Data, side)))
      {
      }
   }
}
