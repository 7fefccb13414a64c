using Evvonex.Bl.Fitting.Graphviewprovider;
using Evvonex.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>
   /// A response graph of one side: the business-layer graph view from the session, the
   /// detection or the selection (by provider type), or of a slot.
   /// </summary>
   internal class ResponseGraphData : BaseData, IResponseGraphData
   {
      private IGraphView _blGraphView;

      internal ResponseGraphData(SessionNode session, GraphViewProviderType providerType, Side side, string graphType) : base(session)
      {
         Side = side;
         GraphType = graphType;
         IGraphViewProviderDataInternal provider;
         switch (providerType)
         {
            case GraphViewProviderType.Detection:
               provider = (IGraphViewProviderDataInternal)session.Detection.Data;
               break;
            case GraphViewProviderType.Selection:
               provider = (IGraphViewProviderDataInternal)session.Selection.Data;
               break;
            default:
               provider = SessionData;
               break;
         }
         _blGraphView = provider.GetDisposableBlGraphView(graphType, side, null);
      }

      internal ResponseGraphData(SessionNode session, SlotId slotId, Side side, string graphType) : base(session)
      {
         Side = side;
         GraphType = graphType;
         var slotsData = (SlotsData)session.Fitting.Slots.Data;
         _blGraphView = ((IGraphViewProviderDataInternal)SessionData).GetDisposableBlGraphView(graphType, side, slotsData.GetSlotName(slotId));
      }

      public Side Side { get; }
      public string GraphType { get; }
      public bool IsAvailable => _blGraphView != null;
      internal IGraphView BlGraphView => _blGraphView;

      protected override void DoDisposeManagedResources()
      {
         DisposeSafely(ref _blGraphView);
         base.DoDisposeManagedResources();
      }
   }
}
