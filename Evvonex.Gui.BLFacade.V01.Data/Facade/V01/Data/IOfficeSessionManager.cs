/*
 * Manages office clients and sessions. It lists clients, selects one, creates, loads, saves,
 * reloads and deletes clients, and deletes sessions along with their dependencies. It also moves
 * clients between the database and files, and upgrades or downgrades the database. Client edits go
 * through the Client property and are then saved.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of OfficeSessionManager, as the presenters read it.</summary>
   public interface IOfficeSessionManager : IBaseData
   {
      ClientInfoDataSet ClientList { get; }
      void SetSelectedClient(string clientId);
      /// <summary>
      /// This overload also picks a session by its index.
      /// </summary>
      void SetSelectedClient(string clientId, int sessionIndex);
      bool CanStartFollowUp(string clientId);
      /// <summary>
      /// NewClient and LoadClient both return details that are edited and then stored with
      /// SaveClient.
      /// </summary>
      IClientDetails NewClient();
      IClientDetails LoadClient(string clientId);
      IClientDetails Client { get; }
      bool SaveClient();
      void ReloadClient(string clientId);
      void ReloadAllClients();
      bool DeleteClient(string clientId);
      /// <summary>
      /// DeleteSession takes the list, the client id, the session row and its index together, so
      /// the caller passes all of them.
      /// </summary>
      bool DeleteSession(ClientInfoDataSet list, string clientId, ClientInfoDataSet.SessionRow sessionRow, int sessionIndex);
      /// <summary>
      /// Lists the session rows that depend on a given session.
      /// </summary>
      IList<ClientInfoDataSet.SessionRow> GetSessionDependencies(string clientId, string sessionId);
      string ExportNhaFilePath { get; set; }
      string ImportNhaFilePath { get; set; }
      List<IClientIdentification> AllClientsFromDB { get; }
      List<IClientIdentification> AllClientsFromNhaFile { get; }
      /// <summary>
      /// The selected clients passed in come from AllClientsFromDB; the import takes them from
      /// AllClientsFromNhaFile.
      /// </summary>
      bool ExportClientsFromDBToNhaFile(List<IClientIdentification> selectedClientIdentifications);
      bool ImportClientsFromNhaFileToDB(List<IClientIdentification> selectedClientIdentifications);
      bool IsSameClient(IClientIdentification clientIdentification1, IClientIdentification clientIdentification2);
      /// <summary>
      /// Upgrade and downgrade checks pair with UpgradeDatabase and DowngradeDatabase, whose flag
      /// asks for a backup first.
      /// </summary>
      bool IsDatabaseUpgradeNeeded();
      bool IsDatabaseDowngradeNeeded();
      bool UpgradeDatabase(bool makeBackupFirst);
      bool DowngradeDatabase(bool makeBackupFirst);
   }
}
