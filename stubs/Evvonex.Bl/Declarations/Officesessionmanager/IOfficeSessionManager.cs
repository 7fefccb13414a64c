// Stand-in for the business layer's office session manager (Evvonex.Bl.Officesessionmanager): the
// office database of clients and their sessions, with .nha import / export.
using System;
using System.Collections.Specialized;
using Evvonex.Basetype;
using Evvonex.Service.Componentmanager;

namespace Evvonex.Bl.Officesessionmanager
{
   public interface IOfficeSessionManager : IDisposable
   {
      int GetClientCount(); IClientOverview GetClientOverview(int index); string GetNewClientID(); void SetSelectedClient(string clientId);
      void ReloadClient(string clientId); void ReloadAllClients(); void DeleteClient(string clientId);
      void SetImportableClients(string nhaFilePath); int GetImportableClientCount(); IClientOverview GetImportableClientOverview(int index);
      bool ExportClients(StringCollection clientIds, string nhaFilePath); bool ImportClients(StringCollection clientIds, EImportingResolution resolution);
      bool IsDatabaseUpgradeNeeded(); bool IsDatabaseDowngradeNeeded(); bool UpgradeDatabase(EUpgradingResolution resolution); bool DowngradeDatabase(EDowngradingResolution resolution);
   }
}
