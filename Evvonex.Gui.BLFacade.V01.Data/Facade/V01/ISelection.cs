using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Selection: the instruments chosen in the selection wizard.</summary>
   public interface ISelection : ISessionLight<ISelectionData>
   {
   }
}
