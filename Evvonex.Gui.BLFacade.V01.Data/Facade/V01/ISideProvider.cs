using Evvonex.Common;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>A node that has a child per side.</summary>
   public interface ISideProvider<T>
   {
      T this[Side side] { get; }
   }
}
