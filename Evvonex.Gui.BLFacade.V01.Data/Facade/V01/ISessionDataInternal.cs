using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>What the session node needs of its session data beyond the public facade.</summary>
   public interface ISessionDataInternal : ISessionData
   {
      GetIDisposable GetUpdaterDelegate { get; }
   }
}
