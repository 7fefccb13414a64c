/*
 * Typed DataSet with a Client table and a Session table joined by ClientId. Custom table classes
 * make NewRow return typed ClientRow and SessionRow objects with column properties. The relation
 * lets a client row list its sessions. Rows are added through Add methods that fill ItemArray in
 * column order.
 */
using System;
using System.Data;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>
   /// The client list as a typed data set: one Client row per client of the office database, with
   /// its sessions as Session rows (related by ClientId).
   /// </summary>
   public class ClientInfoDataSet : DataSet
   {
      public ClientInfoDataSet()
      {
         DataSetName = "ClientInfoDataSet";
         Client = new ClientDataTable();
         Session = new SessionDataTable();
         Tables.Add(Client);
         Tables.Add(Session);
         // Both tables must already be in Tables. Relations.Add also creates constraints, so a
         // session's ClientId must match an existing client while constraints are enforced.
         Relations.Add("Client_Session", Client.ClientIdColumn, Session.ClientIdColumn);
      }

      public ClientDataTable Client { get; }
      public SessionDataTable Session { get; }

      public class ClientDataTable : DataTable
      {
         public ClientDataTable() : base("Client")
         {
            // Kept as a property because both the primary key and the relation need the column
            // object.
            ClientIdColumn = Columns.Add("ClientId", typeof(string));
            Columns.Add("LastName", typeof(string));
            Columns.Add("FirstName", typeof(string));
            Columns.Add("BirthDate", typeof(DateTime));
            Columns.Add("LastSession", typeof(DateTime));
            Columns.Add("RightHI", typeof(string));
            Columns.Add("LeftHI", typeof(string));
            // The key makes a duplicate ClientId throw on Rows.Add, and it is what makes Rows.Find
            // work.
            PrimaryKey = new[] { ClientIdColumn };
         }

         public DataColumn ClientIdColumn { get; }

         public ClientRow AddClientRow(string clientId, string lastName, string firstName, DateTime birthDate, DateTime lastSession, string rightHI, string leftHI)
         {
            var row = (ClientRow)NewRow();
            // Values must follow the column order above: id, last name, first name, birth date,
            // last session, right HI, left HI.
            row.ItemArray = new object[] { clientId, lastName, firstName, birthDate, lastSession, rightHI, leftHI };
            Rows.Add(row);
            return row;
         }

         /// <summary>
         /// Find returns null for an unknown id, and the cast keeps it null.
         /// </summary>
         public ClientRow FindByClientId(string clientId) => (ClientRow)Rows.Find(clientId);

         public ClientRow this[int index] => (ClientRow)Rows[index];

         public int Count => Rows.Count;

         protected override Type GetRowType() => typeof(ClientRow);

         /// <summary>
         /// Overriding both members makes NewRow and Rows hold ClientRow instances, so the casts in
         /// this class succeed.
         /// </summary>
         protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new ClientRow(builder);
      }

      public class ClientRow : DataRow
      {
         internal ClientRow(DataRowBuilder builder) : base(builder) { }

         /// <summary>
         /// Direct cast: a DBNull id throws; the string columns below use as, which gives null
         /// instead.
         /// </summary>
         public string ClientId { get => (string)this["ClientId"]; set => this["ClientId"] = value; }
         public string LastName { get => this["LastName"] as string; set => this["LastName"] = value; }
         public string FirstName { get => this["FirstName"] as string; set => this["FirstName"] = value; }
         /// <summary>
         /// Throws on a null value; check IsBirthDateNull first.
         /// </summary>
         public DateTime BirthDate { get => (DateTime)this["BirthDate"]; set => this["BirthDate"] = value; }
         public DateTime LastSession { get => (DateTime)this["LastSession"]; set => this["LastSession"] = value; }
         public string RightHI { get => this["RightHI"] as string; set => this["RightHI"] = value; }
         public string LeftHI { get => this["LeftHI"] as string; set => this["LeftHI"] = value; }
         public bool IsBirthDateNull() => IsNull("BirthDate");
         public bool IsLastNameNull() => IsNull("LastName");
         public bool IsFirstNameNull() => IsNull("FirstName");
         public void SetBirthDateNull() => this["BirthDate"] = DBNull.Value;
         public void SetLastSessionNull() => this["LastSession"] = DBNull.Value;
         public void SetRightHINull() => this["RightHI"] = DBNull.Value;
         public void SetLeftHINull() => this["LeftHI"] = DBNull.Value;
         /// <summary>
         /// Follows the Client_Session relation and casts each child to SessionRow.
         /// </summary>
         public SessionRow[] GetSessionRows() => Array.ConvertAll(GetChildRows("Client_Session"), r => (SessionRow)r);
      }

      public class SessionDataTable : DataTable
      {
         public SessionDataTable() : base("Session")
         {
            // No primary key on this table, so SessionId values may repeat.
            Columns.Add("SessionId", typeof(int));
            ClientIdColumn = Columns.Add("ClientId", typeof(string));
            Columns.Add("Comment", typeof(string));
            Columns.Add("SessionDate", typeof(DateTime));
            Columns.Add("RightHI", typeof(string));
            Columns.Add("LeftHI", typeof(string));
         }

         public DataColumn ClientIdColumn { get; }

         public SessionRow NewSessionRow() => (SessionRow)NewRow();

         public SessionRow AddSessionRow(int sessionId, ClientRow client, string comment, DateTime sessionDate, string rightHI, string leftHI)
         {
            var row = NewSessionRow();
            // The client id is read from the given row, so client must be non-null.
            row.ItemArray = new object[] { sessionId, client.ClientId, comment, sessionDate, rightHI, leftHI };
            Rows.Add(row);
            return row;
         }

         public SessionRow this[int index] => (SessionRow)Rows[index];

         public int Count => Rows.Count;

         protected override Type GetRowType() => typeof(SessionRow);

         /// <summary>
         /// Makes NewSessionRow's cast valid.
         /// </summary>
         protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new SessionRow(builder);
      }

      public class SessionRow : DataRow
      {
         internal SessionRow(DataRowBuilder builder) : base(builder) { }

         public int SessionId { get => (int)this["SessionId"]; set => this["SessionId"] = value; }
         public string ClientId { get => this["ClientId"] as string; set => this["ClientId"] = value; }
         public string Comment { get => this["Comment"] as string; set => this["Comment"] = value; }
         /// <summary>
         /// Throws on a null date; the string columns give null instead.
         /// </summary>
         public DateTime SessionDate { get => (DateTime)this["SessionDate"]; set => this["SessionDate"] = value; }
         public string RightHI { get => this["RightHI"] as string; set => this["RightHI"] = value; }
         public string LeftHI { get => this["LeftHI"] as string; set => this["LeftHI"] = value; }
      }
   }
}
