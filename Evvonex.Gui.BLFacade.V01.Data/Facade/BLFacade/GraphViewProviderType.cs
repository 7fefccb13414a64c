/*
 * Picks which response-graph data a graph node is built from, passed on to the factory.
 */
namespace Evvonex.Gui.BLFacade
{
   public enum GraphViewProviderType { Session, Detection, Selection }
}
