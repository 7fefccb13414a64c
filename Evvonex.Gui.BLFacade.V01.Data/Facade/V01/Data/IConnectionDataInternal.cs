/*
 * Internal extension of IConnectionData that adds no members.
 */
namespace Evvonex.Gui.BLFacade.V01.Data
{
   public interface IConnectionDataInternal : IConnectionData { }
}
