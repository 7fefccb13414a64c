// Stand-in for the business layer's office session manager (Evvonex.Bl.Officesessionmanager): the
// clients of the office database, their sessions, .nha import and export, database up- and downgrade.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Evvonex.Bl.Office;

namespace Evvonex.Bl.Officesessionmanager
{
   public class OfficeSessionManager : IOfficeSessionManager
   {
      private OfficeDatabase _database = OfficeDatabase.Acquire();
      private OfficeDatabase.Content _importable;

      private List<ClientRecord> SortedClients => _database.Clients.OrderBy(c => c.Get("LastName")).ThenBy(c => c.Get("FirstName")).ThenBy(c => c.Id).ToList();

      public int GetClientCount() => _database.Clients.Count;

      public IClientOverview GetClientOverview(int index)
      {
         var clients = SortedClients;
         return index >= 0 && index < clients.Count ? new ClientOverview(_database, clients[index]) : null;
      }

      public string GetNewClientID() => _database.NewClientId();

      public void SetSelectedClient(string clientId) => _database.Select(clientId);

      public void ReloadClient(string clientId) => _database.Reload(clientId);

      public void ReloadAllClients() => _database.Reload();

      public void DeleteClient(string clientId) => _database.Delete(clientId);

      /// <summary>Reads the clients of a .nha file (this stand-in's own XML form of an export).</summary>
      public void SetImportableClients(string nhaFilePath) => _importable = OfficeDatabase.Read(nhaFilePath) ?? new OfficeDatabase.Content();

      public int GetImportableClientCount() => _importable?.Clients.Count ?? 0;

      public IClientOverview GetImportableClientOverview(int index)
      {
         return _importable != null && index >= 0 && index < _importable.Clients.Count ? new ClientOverview(null, _importable.Clients[index]) : null;
      }

      public bool ExportClients(StringCollection clientIds, string nhaFilePath)
      {
         var export = new OfficeDatabase.Content();
         foreach (string id in clientIds)
         {
            var client = _database.Find(id);
            if (client == null)
            {
               return false;
            }
            export.Clients.Add(client.Clone());
         }
         OfficeDatabase.Write(nhaFilePath, export);
         return true;
      }

      /// <summary>Adds the chosen clients of the importable file under numbers of their own; a client already there (same
      /// first name, last name and birthday, as the facade's IsSameClient) takes the file's data, keeping its number, its
      /// sessions and its measured data.</summary>
      public bool ImportClients(StringCollection clientIds, EImportingResolution resolution)
      {
         if (_importable == null)
         {
            return false;
         }
         foreach (string id in clientIds)
         {
            var client = _importable.Clients.FirstOrDefault(c => c.Id == id);
            if (client == null)
            {
               return false;
            }
            var existing = _database.Clients.FirstOrDefault(c => c.Get("FirstName") == client.Get("FirstName") && c.Get("LastName") == client.Get("LastName") && c.BirthDate == client.BirthDate);
            if (existing != null && resolution == EImportingResolution.EImportResolutionKeep)
            {
               continue;
            }
            var imported = client.Clone();
            imported.Id = existing?.Id ?? _database.NewClientId();
            if (existing != null)
            {
               imported.Sessions = existing.Sessions;
               imported.Audiograms = existing.Audiograms;
               imported.Transducers = existing.Transducers;
               imported.CurrentAudiogramSource = existing.CurrentAudiogramSource;
               imported.RemCurves = existing.RemCurves;
               existing.CopyFrom(imported);
            }
            else
            {
               _database.Clients.Add(imported);
            }
         }
         _database.Save();
         return true;
      }

      public bool IsDatabaseUpgradeNeeded() => _database.IsUpgradeNeeded;

      public bool IsDatabaseDowngradeNeeded() => _database.IsDowngradeNeeded;

      public bool UpgradeDatabase(EUpgradingResolution resolution) => _database.IsUpgradeNeeded && _database.Migrate(resolution == EUpgradingResolution.EUpgradingMakeBackup);

      public bool DowngradeDatabase(EDowngradingResolution resolution) => _database.IsDowngradeNeeded && _database.Migrate(resolution == EDowngradingResolution.EDowngradingMakeBackup);

      public void Dispose()
      {
         if (_database != null)
         {
            _database = null;
            OfficeDatabase.Release();
         }
      }
   }
}
