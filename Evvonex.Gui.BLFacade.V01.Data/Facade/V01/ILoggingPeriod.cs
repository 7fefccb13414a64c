using Evvonex.Common;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>A logging period node: the period's data, and the data per side (or both sides).</summary>
   public interface ILoggingPeriod
   {
      Data.ILoggingPeriodData Data { get; }
      ILoggingPeriodSides this[Sides sides] { get; }
   }
}
