using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   public class IndicatorsNode : DataNode<IIndicatorsData>, IIndicators
   {
      /// <summary>The indicators of the control <paramref name="controlName"/>; their demonstration is the control "Demonstrate" + that name.</summary>
      internal IndicatorsNode(SessionNode session, string controlName) : base(session, () => SessionNode.Factory.CreateIndicatorsData(session, controlName, "Demonstrate" + controlName)) { }

      public bool IsAvailable => Data.IsAvailable;
   }
}
