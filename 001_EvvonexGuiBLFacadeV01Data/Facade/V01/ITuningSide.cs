using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>One side (or both) of a tuning screen: its combined tuning control.</summary>
   public interface ITuningSide
   {
      DataNode<ITuningControlData> TuningControl { get; }
   }
}
