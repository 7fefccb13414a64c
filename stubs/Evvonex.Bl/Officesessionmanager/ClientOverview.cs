// Stand-in for a client overview of the office session manager (Evvonex.Bl.Officesessionmanager).
using System;
using Evvonex.Bl.Office;

namespace Evvonex.Bl.Officesessionmanager
{
   public class ClientOverview : IClientOverview
   {
      private readonly OfficeDatabase _database;
      private readonly ClientRecord _client;

      public ClientOverview(OfficeDatabase database, ClientRecord client)
      {
         _database = database;
         _client = client;
      }

      public string GetClientID() => _client.Id;
      public string GetFirstName() => _client.Get("FirstName");
      public string GetLastName() => _client.Get("LastName");
      public DateTime GetBirthDate() => _client.BirthDate;
      public int GetSessionCount() => _client.Sessions.Count;
      public ISessionOverview GetSessionOverview(int index) => new SessionOverview(_client.Sessions[index]);

      public void SetSelectedSession(int index)
      {
         if (_database != null && _database.SelectedClientId == _client.Id)
         {
            _database.SelectedSessionIndex = index;
         }
      }

      /// <summary>Deletes the session and the later ones, which were continued from it.</summary>
      public void DeleteSession(int index)
      {
         if (index >= 0 && index < _client.Sessions.Count)
         {
            _client.Sessions.RemoveRange(index, _client.Sessions.Count - index);
            _database?.Save();
         }
      }

      private int SelectedSession => _database != null && _database.SelectedClientId == _client.Id ? _database.SelectedSessionIndex : -1;

      /// <summary>The sessions continued from the selected one: all later sessions.</summary>
      public int GetSelectedSessionDependencyCount() => SelectedSession < 0 ? 0 : _client.Sessions.Count - SelectedSession - 1;

      public ISessionOverview GetSelectedSessionDependency(int index) => new SessionOverview(_client.Sessions[SelectedSession + 1 + index]);

      public void Dispose()
      {
      }
   }
}
