// Stand-in for the business layer's office session manager component (Evvonex.Bl.Officesessionmanager).
namespace Evvonex.Bl.Officesessionmanager
{
   public class OfficeSessionManagerComponent : IOfficeSessionManagerComponent
   {
      public IOfficeSessionManager GetOfficeSessionManager() => new OfficeSessionManager();

      public void Dispose()
      {
      }
   }
}
