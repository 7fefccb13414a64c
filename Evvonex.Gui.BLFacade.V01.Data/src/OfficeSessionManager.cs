/*
 * Adapts the business layer office session manager and client data editor, both read from the
 * session's SessionData, to the GUI's client list, client details, session, import/export and
 * database version operations. The current client is held in _clientDetails. NewClient or
 * LoadClient selects a client in the business layer, then opens a public personal data editor to
 * fill the details, and SaveClient writes them back through a fresh editor. Most operations walk
 * all client overviews by index, match the client id and dispose each overview. ClientInfoDataSet
 * rows are built from session overviews by FillClientRowAndSessions and rebuilt after a session
 * deletion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvonex.Common;
using Evvonex.Basetype;
using Evvonex.Bl.Clientdataeditor;
using Evvonex.Bl.Officesessionmanager;
using Evvonex.Gui.Common;
using System.Collections.Specialized;


namespace Evvonex.Gui.BLFacade.V01.Data
{
    public class OfficeSessionManager : BaseData, IOfficeSessionManager
    {
        private readonly SessionData _sessionData;


        /// <summary>
        /// Setting this path makes the business layer load the importable clients that
        /// AllClientsFromNhaFile reads.
        /// </summary>
        private string _importNhaFilePath;
        /// <summary>
        /// Null until NewClient or LoadClient runs. A non-null value makes the next NewClient or
        /// LoadClient destroy the business layer session first.
        /// </summary>
        private ClientDetails _clientDetails;


        internal OfficeSessionManager(SessionNode session)
            : base(session)
        {
            // The cast throws if the session's data is not a SessionData.
            _sessionData = (SessionData)session.Data;
        }




        #region OfficeSessionManager Implementation

        /// <summary>
        /// Each read builds a fresh dataset and queries the business layer again.
        /// </summary>
        public ClientInfoDataSet ClientList
        {
            get
            {
                ClientInfoDataSet list = new ClientInfoDataSet();

                try
                {
                    // The client count is asked again on every pass of the loop.
                    for (int i = 0; i < BlOfficeSessionManager.GetClientCount(); i++)
                    {
                        using (IClientOverview clientOverview = BlOfficeSessionManager.GetClientOverview(i))
                        {
                            if (clientOverview != null)
                            {
                                // FillClientRowAndSessions below sets LastSession, RightHI and
                                // LeftHI from the sessions, and nulls a MinValue birth date.
                                ClientInfoDataSet.ClientRow clientRow = list.Client.AddClientRow(
                                    clientOverview.GetClientID(), clientOverview.GetLastName(),
                                    clientOverview.GetFirstName(),
                                    clientOverview.GetBirthDate(), DateTime.Now, string.Empty, string.Empty);

                                FillClientRowAndSessions(clientRow, clientOverview, list, true);
                            }
                            else 
                            {
                                // A missing overview is skipped, so the list can hold fewer rows
                                // than the client count.
                                Log.Warning("Can not load client overview. Client at index: {0} not found.", i);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.Error(e, "Failed to fill the client list");
                    // The error is logged here and then passed on unchanged to the caller.
                    throw;
                }
                return list;
            }
        }


        /// <summary>
        /// An index of -1 selects the client without touching its selected session.
        /// </summary>
        public void SetSelectedClient(string clientId)
        {
            SetSelectedClient(clientId, -1);
        }


        public void SetSelectedClient(string clientId, int sessionIndex)
        {
            if (string.IsNullOrEmpty(clientId))
            {
                Log.Warning("Can not select a client with an empty client id.");
                return;
            }

            // The client is selected in the business layer before any search, whether or not the
            // session index is valid.
            BlOfficeSessionManager.SetSelectedClient(clientId);

            if (sessionIndex >= 0)
            {
                for (int i = 0; i < BlOfficeSessionManager.GetClientCount(); i++)
                {
                    using (IClientOverview clientOverview = BlOfficeSessionManager.GetClientOverview(i))
                    {
                        if (clientOverview != null && clientOverview.GetClientID() == clientId)
                        {
                            // The index must be below the session count. With 3 sessions, index 3
                            // only logs a warning and leaves the session selection unchanged.
                            if (clientOverview.GetSessionCount() > sessionIndex)
                            {
                                clientOverview.SetSelectedSession(sessionIndex);
                            }
                            else
                            {
                                Log.Warning("For client: '{0}'. Can not select a session. The session index {1} exceeds " +
                                            "the session count ({2}).",
                                    clientId, sessionIndex, clientOverview.GetSessionCount());
                            }
                            // The search stops at the first matching client, even when the index
                            // was out of range.
                            break;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Returns true only when a client with this id exists and has at least one session. An
        /// unknown id gives false.
        /// </summary>
        public bool CanStartFollowUp(string clientId)
        {
            bool canStartFollowup = false;
            for (int i = 0; i < BlOfficeSessionManager.GetClientCount(); i++)
            {
                using (IClientOverview clientOverview = BlOfficeSessionManager.GetClientOverview(i))
                {
                    if (clientOverview != null && clientOverview.GetClientID() == clientId)
                    {
                        if (clientOverview.GetSessionCount() > 0)
                        {
                            canStartFollowup = true;
                        }
                        break;
                    }
                }
            }
            return canStartFollowup;
        }


        /// <summary>
        /// Creates a new business layer client id and a ClientDetails object for it. Only the field
        /// restrictions and the creation date are copied in.
        /// </summary>
        public IClientDetails NewClient()
        {
            if (_clientDetails != null)
            {
                // Any previous client's business layer session is discarded before a new one is
                // selected.
                _sessionData.DestroyBlSession();
            }

            string clientId = BlOfficeSessionManager.GetNewClientID();

            // KEEP THIS ORDER: make new id the selected client, create details object, then
            // retrieve default data into it.
            //
            SetSelectedClient(clientId);
            _clientDetails = new ClientDetails(clientId);
            using (IPublicPersonalDataEditor ppde = CreateBlPublicPersonalDataEditor())
            {
                // With initRestrictionsOnly true, each string field gets only its maximum length,
                // and birth date and gender are left at their defaults.
                InitClientDetails(ppde, true);
            }

            // The creation date from the editor is replaced by today's date without a time.
            _clientDetails.CreationDate = DateTime.Today;
            return _clientDetails;
        }

        public IClientDetails LoadClient(string clientId)
        {
            if (string.IsNullOrEmpty(clientId))
            {
                // A null or empty id is treated as a request for a new client.
                return NewClient();
            }

            if (_clientDetails != null)
            {
                _sessionData.DestroyBlSession();
            }

            SetSelectedClient(clientId);

            using (IPublicPersonalDataEditor ppde = CreateBlPublicPersonalDataEditor())
            {
                using (IStringField stringField = ppde.GetClientID())
                {
                    // A mismatch is only logged. The details below are still keyed by the
                    // requested id, not the one the business layer returned.
                    if ( ! string.Equals( stringField.GetValue(), clientId ) )
                    {
                        Log.Warning("REQUESTED to load client: '{0}'. GOT from BL client: '{1}'.",
                            clientId, stringField.GetValue());
                    }
                }
                _clientDetails = new ClientDetails(clientId);
                // Full load: values, maximum lengths, birth date and gender are all copied.
                InitClientDetails(ppde, false);
            }
            return _clientDetails;
        }

        public IClientDetails Client
        {
            get
            {
                // Reading this property on an empty manager creates a new client as a side effect.
                if (_clientDetails == null)
                {
                    NewClient();
                }
                return _clientDetails;
            }
        }


        /// <summary>
        /// Writes every detail field into a fresh editor, hands it to the client data editor, and
        /// reloads the client's overview. It returns true, and failures surface only as exceptions.
        /// </summary>
        public bool SaveClient()
        {
            if (_clientDetails == null)
            {
                throw new InvalidOperationException("OfficeSessionManager.SaveClient(): no client defined -- call LoadClient() or NewClient() first!");
            }
            if (string.IsNullOrEmpty(_clientDetails.ClientId))
            {
                throw new InvalidOperationException("OfficeSessionManager.SaveClient(): invalid (or empty) client defined -- the client id is empty!");
            }

            using (IPublicPersonalDataEditor ppde = CreateBlPublicPersonalDataEditor())
            {
                // DateTime.MinValue marks an unset date, so that date is not written at all.
                if (_clientDetails.CreationDate != DateTime.MinValue)
                {
                    ppde.SetCreationDate(_clientDetails.CreationDate);
                }
                if (_clientDetails.BirthDate != DateTime.MinValue)
                {
                    ppde.SetBirthDate(_clientDetails.BirthDate);
                }
                // Each field is cast to string, and null becomes an empty string, so the editor
                // never receives null.
                ppde.SetState((string)_clientDetails.State ?? string.Empty);
                ppde.SetCity((string)_clientDetails.City ?? string.Empty);
                ppde.SetZipCode((string)_clientDetails.ZipCode ?? string.Empty);

                // the order of index is important
                ppde.SetAddressLine(2, (string)_clientDetails.Address3 ?? string.Empty);
                ppde.SetAddressLine(1, (string)_clientDetails.Address2 ?? string.Empty);
                ppde.SetAddressLine(0, (string)_clientDetails.Address1 ?? string.Empty);

                ppde.SetLastName((string)_clientDetails.LastName ?? string.Empty);
                ppde.SetFirstName((string)_clientDetails.FirstName ?? string.Empty);
                ppde.SetTitle((string)_clientDetails.Title ?? string.Empty);

                // the order of index is important
                ppde.SetInsuranceNumber(1, (string)_clientDetails.Insurance2Number ?? string.Empty);
                ppde.SetInsuranceName(1, (string)_clientDetails.Insurance2 ?? string.Empty);
                ppde.SetInsuranceNumber(0, (string)_clientDetails.Insurance1Number ?? string.Empty);
                ppde.SetInsuranceName(0, (string)_clientDetails.Insurance1 ?? string.Empty);

                ppde.SetPhysician((string)_clientDetails.Physician ?? string.Empty);
                ppde.SetReferral((string)_clientDetails.Referral ?? string.Empty);
                ppde.SetSocialSecurityNumber((string)_clientDetails.SocialSecurityNumber ?? string.Empty);
                ppde.SetFaxNumber((string)_clientDetails.FaxNumber ?? string.Empty);
                ppde.SetEMail((string)_clientDetails.EmailAddress ?? string.Empty);
                ppde.SetWorkPhoneNumber((string)_clientDetails.BusinessPhone ?? string.Empty);
                ppde.SetMobilePhoneNumber((string)_clientDetails.MobilePhone ?? string.Empty);
                ppde.SetHomePhoneNumber((string)_clientDetails.HomePhone ?? string.Empty);
                ppde.SetComment((string)_clientDetails.Comment ?? string.Empty);

                ppde.SetGender(_clientDetails.Gender);

                // MUST set client id last!
                //
                ppde.SetClientID(_clientDetails.ClientId);
                // The filled editor is passed back to the client data editor while it is still
                // open. The using block disposes it afterwards.
                BlClientDataEditor.SetPublicPersonalDataEditor(ppde);
            }

            // Reloading makes later overviews and client lists show the saved data.
            BlOfficeSessionManager.ReloadClient(_clientDetails.ClientId);

            return true;
        }


        public void ReloadClient(string clientId)
        {
            BlOfficeSessionManager.ReloadClient(clientId);
        }


        public void ReloadAllClients()
        {
            BlOfficeSessionManager.ReloadAllClients();
        }


        public bool DeleteClient(string clientId)
        {
            // Always reports true. Any failure has to come from the business layer call itself.
            BlOfficeSessionManager.DeleteClient(clientId);
            return true;
        }


        /// <summary>
        /// Deletes the session in the business layer, marks its dataset row deleted, and then
        /// rebuilds all of that client's session rows from the reloaded business layer data. If no
        /// client matches, nothing is changed and false is returned.
        /// </summary>
        public bool DeleteSession(ClientInfoDataSet list, string clientId, ClientInfoDataSet.SessionRow sessionRow, int sessionIndex)
        {
            bool sessionDeleted = false;

            for (int i = 0; i < BlOfficeSessionManager.GetClientCount(); i++)
            {
                using (IClientOverview clientOverview = BlOfficeSessionManager.GetClientOverview(i))
                {
                    if (clientOverview != null && string.Equals(clientOverview.GetClientID(), clientId))
                    {
                        clientOverview.DeleteSession(sessionIndex);
                        sessionRow.Delete();
                        UpdateClientInList(clientId, list);
                        sessionDeleted = true;
                        break;
                    }
                }
            }

            return sessionDeleted;
        }


        /// <summary>
        /// Retrieves those sessions that are depend on a particular session associated with the given 
        /// client id and session id. If there are any (not permanently stored) data of subsequently in
        /// time performed tests that are depending on the given session these can be retrieved in the
        /// result. If the given session has no dependents on it the returned list is empty but not null.
        /// Also if the given client could not be found the returned list is empty but not null.
        /// </summary>
        public IList<ClientInfoDataSet.SessionRow> GetSessionDependencies(string clientId, string sessionId)
        {
            List<ClientInfoDataSet.SessionRow> dependentSessions = new List<ClientInfoDataSet.SessionRow>();
            for ( int i = 0; i < BlOfficeSessionManager.GetClientCount(); i++ )
            {
                using ( IClientOverview clientOverview = BlOfficeSessionManager.GetClientOverview(i) )
                {
                    if ( clientOverview != null && string.Equals(clientOverview.GetClientID(), clientId) )
                    {
                        // The dependencies come from whichever session is currently selected for
                        // this client in the business layer, for example through
                        // SetSelectedClient(clientId, sessionIndex), so that selection must be
                        // made first.
                        int dependentSessionCount = clientOverview.GetSelectedSessionDependencyCount();
                        
                        // The rows are created from this temporary table but are not added to it
                        // or to any dataset. Only date, both selections and comment are filled.
                        ClientInfoDataSet.SessionDataTable dependentSessionDataTable = new ClientInfoDataSet.SessionDataTable();
                        for ( int j = 0; j < dependentSessionCount; ++j )
                        {
                            using ( ISessionOverview dependentSession = clientOverview.GetSelectedSessionDependency(j) )
                            {
                                if ( dependentSession != null )
                                {
                                    ClientInfoDataSet.SessionRow sessionRow = dependentSessionDataTable.NewSessionRow();
                                    sessionRow.SessionDate = dependentSession.GetDate();
                                    sessionRow.LeftHI = dependentSession.GetSelection(ESide.ESideLeft);
                                    sessionRow.RightHI = dependentSession.GetSelection(ESide.ESideRight);
                                    sessionRow.Comment = dependentSession.GetComment();
                                    dependentSessions.Add(sessionRow);
                                }
                            }
                        }
                        // Only the first client with a matching id is examined.
                        break;
                    }
                }
            }
            return dependentSessions;
        }


        /// <summary>
        /// Read by ExportClientsFromDBToNhaFile, so it must be set before exporting.
        /// </summary>
        public string ExportNhaFilePath { get; set; }
        
        public string ImportNhaFilePath
        {
            get
            {
                return _importNhaFilePath;
            }

            set
            {
                _importNhaFilePath = value;
                BlOfficeSessionManager.SetImportableClients(_importNhaFilePath);
            }
        }

        /// <summary>
        /// Builds identification records for every loaded client. Overviews that cannot be loaded
        /// are skipped with a warning.
        /// </summary>
        public List<IClientIdentification> AllClientsFromDB 
        {
            get 
            {
                List<IClientIdentification> clients = new List<IClientIdentification>();
                for (int i = 0; i < BlOfficeSessionManager.GetClientCount(); i++)
                {
                    using (IClientOverview clientOverview = BlOfficeSessionManager.GetClientOverview(i))
                    {
                        if (clientOverview != null)
                        {
                            ClientIdentification clientIdentification = new ClientIdentification
                                                                            {
                                                                                Id = clientOverview.GetClientID(),
                                                                                LastName = clientOverview.GetLastName(),
                                                                                FirstName = clientOverview.GetFirstName(),
                                                                                Birthday = clientOverview.GetBirthDate()
                                                                            };

                            clients.Add(clientIdentification);
                        }
                        else
                        {
                            Log.Warning("Can not load client overview. Client at index: {0} not found.", i);
                        }
                    }
                }
                return clients;
            }
        }

        /// <summary>
        /// Reflects the clients loaded when ImportNhaFilePath was last set. It is empty if the path
        /// was never set and the business layer reports no importable clients.
        /// </summary>
        public List<IClientIdentification> AllClientsFromNhaFile
        {
            get
            {
                List<IClientIdentification> clients = new List<IClientIdentification>();
                for (int i = 0; i < BlOfficeSessionManager.GetImportableClientCount(); i++)
                {
                    using (IClientOverview clientOverview = BlOfficeSessionManager.GetImportableClientOverview(i))
                    {
                        if (clientOverview != null)
                        {
                            ClientIdentification clientIdentification = new ClientIdentification
                                                                            {
                                                                                Id = clientOverview.GetClientID(),
                                                                                LastName = clientOverview.GetLastName(),
                                                                                FirstName = clientOverview.GetFirstName(),
                                                                                Birthday = clientOverview.GetBirthDate()
                                                                            };

                            clients.Add(clientIdentification);
                        }
                        else
                        {
                            Log.Warning("Can not load client overview for an importable client. Client at index: {0} not found.", i);
                        }
                    }

                }
                return clients;
            }
        }

        public bool ExportClientsFromDBToNhaFile(List<IClientIdentification> selectedClientIdentifications)
        {
            StringCollection clientIds = new StringCollection();
            foreach (var clientIdentification in selectedClientIdentifications)
            {
                // Only the ids are passed on, in the order of the given list.
                clientIds.Add(clientIdentification.Id);
            }

            return BlOfficeSessionManager.ExportClients(clientIds, ExportNhaFilePath);
        }

        public bool ImportClientsFromNhaFileToDB(List<IClientIdentification> selectedClientIdentifications)
        {
            StringCollection clientIds = new StringCollection();
            foreach (var clientIdentification in selectedClientIdentifications)
            {
                clientIds.Add(clientIdentification.Id);
            }

            // Imports the selected ids with the EImportResolutionUnknown resolution value.
            return BlOfficeSessionManager.ImportClients(clientIds, EImportingResolution.EImportResolutionUnknown);
        }

       /// <summary>
       /// Matches by first name, last name and birthday only, ignoring the id. The name comparisons
       /// are ordinal and case sensitive, and two null names count as equal.
       /// </summary>
       public bool IsSameClient(IClientIdentification clientIdentification1, IClientIdentification clientIdentification2)
        {
            return string.Equals(clientIdentification1.FirstName, clientIdentification2.FirstName) &&
                   string.Equals(clientIdentification1.LastName, clientIdentification2.LastName) &&
                   DateTime.Equals(clientIdentification1.Birthday, clientIdentification2.Birthday);
        }

        public bool IsDatabaseUpgradeNeeded()
        {
            return BlOfficeSessionManager.IsDatabaseUpgradeNeeded();
        }

        public bool IsDatabaseDowngradeNeeded()
        {
            return BlOfficeSessionManager.IsDatabaseDowngradeNeeded();
        }
        public bool UpgradeDatabase(bool makeBackupFirst)
        {
            // true maps to EUpgradingMakeBackup, false to EUpgradingNoBackup.
            EUpgradingResolution upgradingResolution = makeBackupFirst
                                                           ? EUpgradingResolution.EUpgradingMakeBackup
                                                           : EUpgradingResolution.EUpgradingNoBackup;
            return BlOfficeSessionManager.UpgradeDatabase(upgradingResolution);
        }
        public bool DowngradeDatabase(bool makeBackupFirst)
        {
            // true maps to EDowngradingMakeBackup, false to EDowngradingNoBackup.
            EDowngradingResolution downgradingResolution = makeBackupFirst
                                                                ? EDowngradingResolution.EDowngradingMakeBackup
                                                                : EDowngradingResolution.EDowngradingNoBackup;
           return BlOfficeSessionManager.DowngradeDatabase(downgradingResolution);
        }
        #endregion OfficeSessionManager Implementation




        #region  Private Implementation

        private IClientDataEditor BlClientDataEditor
        {
            // Read from the session data on every access rather than cached, so it follows
            // whatever that object currently holds.
            get { return _sessionData.BlClientDataEditor; }
        }

       
        private Evvonex.Bl.Officesessionmanager.IOfficeSessionManager BlOfficeSessionManager
        {
            get { return _sessionData.BlOfficeSessionManager; }
        }


        /// <summary>
        /// The caller owns the returned editor and disposes it with a using block. The result goes
        /// through ThrowIfBLReturnsNull before it is returned.
        /// </summary>
        private IPublicPersonalDataEditor CreateBlPublicPersonalDataEditor()
        {
            IPublicPersonalDataEditor ppde = BlClientDataEditor.CreatePublicPersonalDataEditor();
            ThrowIfBLReturnsNull(ppde, "PublicPersonalDataEditor");
            return ppde;
        }


        /// <summary>
        /// Each getter result is passed inline to InitFromDisposable, which disposes it after
        /// copying. The creation date is always copied, but birth date and gender only on a full
        /// load.
        /// </summary>
        private void InitClientDetails(IPublicPersonalDataEditor ppde, bool initRestrictionsOnly)
        {
            _clientDetails.CreationDate = ppde.GetCreationDate();
            if (!initRestrictionsOnly)
            {
                _clientDetails.BirthDate = ppde.GetBirthDate();
                _clientDetails.Gender = ppde.GetGender();
            }

            _clientDetails.State.InitFromDisposable(ppde.GetState(), initRestrictionsOnly);
            _clientDetails.City.InitFromDisposable(ppde.GetCity(), initRestrictionsOnly);
            _clientDetails.ZipCode.InitFromDisposable(ppde.GetZipCode(), initRestrictionsOnly);

            // the order of index is important
            _clientDetails.Address3.InitFromDisposable(ppde.GetAddressLine(2), initRestrictionsOnly);
            _clientDetails.Address2.InitFromDisposable(ppde.GetAddressLine(1), initRestrictionsOnly);
            _clientDetails.Address1.InitFromDisposable(ppde.GetAddressLine(0), initRestrictionsOnly);

            _clientDetails.LastName.InitFromDisposable(ppde.GetLastName(), initRestrictionsOnly);
            _clientDetails.FirstName.InitFromDisposable(ppde.GetFirstName(), initRestrictionsOnly);
            _clientDetails.Title.InitFromDisposable(ppde.GetTitle(), initRestrictionsOnly);

            // the order of index is important
            _clientDetails.Insurance2Number.InitFromDisposable(ppde.GetInsuranceNumber(1), initRestrictionsOnly);
            _clientDetails.Insurance2.InitFromDisposable(ppde.GetInsuranceName(1), initRestrictionsOnly);
            _clientDetails.Insurance1Number.InitFromDisposable(ppde.GetInsuranceNumber(0), initRestrictionsOnly);
            _clientDetails.Insurance1.InitFromDisposable(ppde.GetInsuranceName(0), initRestrictionsOnly);

            _clientDetails.Physician.InitFromDisposable(ppde.GetPhysician(), initRestrictionsOnly);
            _clientDetails.Referral.InitFromDisposable(ppde.GetReferral(), initRestrictionsOnly);
            _clientDetails.SocialSecurityNumber.InitFromDisposable(ppde.GetSocialSecurityNumber(), initRestrictionsOnly);
            _clientDetails.FaxNumber.InitFromDisposable(ppde.GetFaxNumber(), initRestrictionsOnly);
            _clientDetails.EmailAddress.InitFromDisposable(ppde.GetEMail(), initRestrictionsOnly);
            _clientDetails.BusinessPhone.InitFromDisposable(ppde.GetWorkPhoneNumber(), initRestrictionsOnly);
            _clientDetails.MobilePhone.InitFromDisposable(ppde.GetMobilePhoneNumber(), initRestrictionsOnly);
            _clientDetails.HomePhone.InitFromDisposable(ppde.GetHomePhoneNumber(), initRestrictionsOnly);
            _clientDetails.Comment.InitFromDisposable(ppde.GetComment(), initRestrictionsOnly);
        }


        private void UpdateClientInList(string clientId, ClientInfoDataSet list)
        {
            // The client is reloaded first, so that the overview found below shows its current
            // sessions.
            BlOfficeSessionManager.ReloadClient(clientId);
            for (int i = 0; i < BlOfficeSessionManager.GetClientCount(); i++)
            {
                using (IClientOverview clientOverview = BlOfficeSessionManager.GetClientOverview(i))
                {
                    if (clientOverview != null && string.Equals(clientOverview.GetClientID(), clientId))
                    {
                        // If the client has no row in this dataset, the loop ends without changing
                        // anything.
                        ClientInfoDataSet.ClientRow clientRow = list.Client.FindByClientId(clientId);
                        if (clientRow != null)
                        {
                            foreach (ClientInfoDataSet.SessionRow sessionRow in clientRow.GetSessionRows())
                            {
                                // All of the client's existing session rows are marked deleted
                                // before the refill adds fresh rows.
                                sessionRow.Delete();
                            }

                            FillClientRowAndSessions(clientRow, clientOverview, list, true);
                        }
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// Takes the LastSession, RightHI and LeftHI summary from the session with the highest
        /// index, because each pass of the loop overwrites them. With 3 sessions, the values of
        /// index 2 are used. Both callers in this class pass addSessions as true.
        /// </summary>
        private static void FillClientRowAndSessions(ClientInfoDataSet.ClientRow clientRow, IClientOverview clientOverview,
                                                     ClientInfoDataSet list, bool addSessions)
        {
            DateTime lastSession = DateTime.MinValue;
            string rightHI = string.Empty;
            string leftHI = string.Empty;

            for (int j = 0; j < clientOverview.GetSessionCount(); j++)
            {
                using (ISessionOverview sessionOverview = clientOverview.GetSessionOverview(j))
                {
                    if (addSessions)
                    {
                        // The session index j is stored as the row's first value, and the right
                        // selection is passed before the left.
                        list.Session.AddSessionRow(j, clientRow, sessionOverview.GetComment(), sessionOverview.GetDate(),
                                                   sessionOverview.GetSelection(ESide.ESideRight),
                                                   sessionOverview.GetSelection(ESide.ESideLeft));
                    }
                    lastSession = sessionOverview.GetDate();
                    rightHI = sessionOverview.GetSelection(ESide.ESideRight);
                    leftHI = sessionOverview.GetSelection(ESide.ESideLeft);
                }
            }

            // The changes are grouped between BeginEdit and EndEdit, so the row is validated and
            // raises its change events once at EndEdit.
            clientRow.BeginEdit();
            // the birth date is optional; an unset birth date is returned as empty
            if (!clientRow.IsBirthDateNull() && clientRow.BirthDate == DateTime.MinValue)
            { 
                // A MinValue birth date stands for an unset date and is stored as null in the row.
                clientRow.SetBirthDateNull();
            }
            if (clientOverview.GetSessionCount() == 0)
            {
                clientRow.LastSession = DateTime.MinValue;
                clientRow.RightHI = string.Empty;
                clientRow.LeftHI = string.Empty;
                // Each column is first given a neutral value and then marked null, so a client
                // without sessions shows no last session or selections.
                clientRow.SetLastSessionNull();
                clientRow.SetRightHINull();
                clientRow.SetLeftHINull();
            }
            else
            {
                clientRow.LastSession = lastSession;
                clientRow.RightHI = rightHI;
                clientRow.LeftHI = leftHI;
            }
            clientRow.EndEdit();
        }
        #endregion  Private Implementation
    }
}
