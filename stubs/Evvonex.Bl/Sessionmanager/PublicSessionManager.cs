// Stand-in for the business layer's session manager (Evvonex.Bl.Sessionmanager): makes the public
// session of the selected client, or continues the one frozen for it.
namespace Evvonex.Bl.Sessionmanager
{
   public class PublicSessionManager : IPublicSessionManager
   {
      private PublicSession _frozen;
      private Office.ClientRecord _frozenClient;

      /// <summary>A new session; the next one of the client a session was frozen for continues that session (once), unless the
      /// client was read again meanwhile.</summary>
      public IPublicSession CreateSession()
      {
         var session = new PublicSession();
         if (_frozen?.IsFrozen == true && session.Database.Current == _frozenClient) session.Continue(_frozen);
         _frozen = null;
         return session;
      }

      public void DestroySession(IPublicSession session) => ((PublicSession)session).Destroy();

      /// <summary>A frozen session is kept for the next one of the same client: the client of its fitting, once one is started.</summary>
      public void FreezeSession(IPublicSession session)
      {
         _frozen = (PublicSession)session;
         _frozen.IsFrozen = true;
         _frozenClient = _frozen.FittingClientId == null ? _frozen.Database?.Current : _frozen.Database?.Find(_frozen.FittingClientId);
      }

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
