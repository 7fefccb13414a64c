using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Detection: the instruments found on the programming channels.</summary>
   public interface IDetection : ISessionLight<IDetectionData>
   {
   }
}
