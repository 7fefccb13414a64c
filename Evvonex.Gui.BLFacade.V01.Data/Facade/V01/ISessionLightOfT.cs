using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Detection / Session.Selection: the flow's data, its sides, and per side its acoustics and graph.</summary>
   public interface ISessionLight<T> : ISessionLight, ISideProvider<ISelectionSide> where T : class, IBaseData
   {
      T Data { get; }
      new ISelectionSide this[Side side] { get; }
   }
}
