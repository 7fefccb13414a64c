// Stand-in for the business layer's session manager (Evvonex.Bl.Sessionmanager): makes the public
// session of the selected client.
namespace Evvonex.Bl.Sessionmanager
{
   public class PublicSessionManager : IPublicSessionManager
   {
      public IPublicSession CreateSession() => new PublicSession();

      public void DestroySession(IPublicSession session) => ((PublicSession)session).Destroy();

      /// <summary>A frozen session is kept for the next one of the same client.</summary>
      public void FreezeSession(IPublicSession session) => ((PublicSession)session).IsFrozen = true;

      /// <summary>The next session continues the selected client's last session when it has one.</summary>
      public bool NextSessionHasContent()
      {
         var database = Office.OfficeDatabase.Acquire();
         try
         {
            return database.SelectedClientId != null && database.Current.Sessions.Count > 0;
         }
         finally
         {
            Office.OfficeDatabase.Release();
         }
      }

      public void Dispose()
      {
      }
   }
}
