using Evvonex.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>A response graph of one side: the business-layer graph view behind it.</summary>
   public interface IResponseGraphData : IBaseData
   {
      Side Side { get; }
      string GraphType { get; }
      bool IsAvailable { get; }
   }
}
