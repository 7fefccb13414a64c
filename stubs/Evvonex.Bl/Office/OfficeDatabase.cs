// Stand-in for the office database behind the business layer (the NOAH client database): the
// clients and their sessions, kept in memory while a business-layer object uses them and written
// to the file office.xml in the data folder. The file carries a version; an older or newer file
// must be up- or downgraded before use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace Evvonex.Bl.Office
{
   public class OfficeDatabase
   {
      public const int CurrentVersion = 2;

      [XmlRoot("OfficeDatabase")]
      public class Content
      {
         [XmlAttribute] public int Version = CurrentVersion;
         public List<ClientRecord> Clients = new List<ClientRecord>();
      }

      private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(Content));
      private static OfficeDatabase _instance;
      private static int _users;

      private Content _content;
      private ClientRecord _current;
      private readonly string _path = FilePath;

      private static string _closedPath, _closedClientId;

      private OfficeDatabase()
      {
         _content = Read(_path) ?? new Content();
         // the client selected when the database was last closed stays selected while the program runs
         if (_closedPath == _path) SelectedClientId = _closedClientId;
      }

      /// <summary>The database, read from its file when nobody held it before or when the data folder is another one.</summary>
      public static OfficeDatabase Acquire()
      {
         _users++;
         return _instance != null && _instance._path == FilePath ? _instance : (_instance = new OfficeDatabase());
      }

      /// <summary>When the last user lets go, the database is closed; what was not saved is gone, but for which client is selected.</summary>
      public static void Release()
      {
         if (_users > 0 && --_users == 0)
         {
            _closedPath = _instance?._path;
            _closedClientId = _instance?.SelectedClientId;
            _instance = null;
         }
      }

      public static string FilePath => DataFolder.File("office.xml");

      public int Version => _content.Version;

      public IList<ClientRecord> Clients => _content.Clients;

      public string SelectedClientId { get; private set; }

      public int SelectedSessionIndex { get; set; } = -1;

      /// <summary>Raised when the current client's data was replaced (a client selected, an undo, a reload).</summary>
      public event EventHandler CurrentChanged;

      /// <summary>The selected client; a client not saved yet lives only here until it is saved.</summary>
      public ClientRecord Current
      {
         get
         {
            if (_current == null || _current.Id != SelectedClientId)
            {
               _current = Find(SelectedClientId) ?? new ClientRecord { Id = SelectedClientId, CreationDate = DateTime.Today };
            }
            return _current;
         }
      }

      public ClientRecord Find(string clientId) => Clients.FirstOrDefault(c => c.Id == clientId);

      public void Select(string clientId)
      {
         SelectedClientId = clientId;
         SelectedSessionIndex = -1;
         RaiseCurrentChanged();
      }

      public void RaiseCurrentChanged() => CurrentChanged?.Invoke(this, EventArgs.Empty);

      /// <summary>The next free id: one more than the largest numeric id.</summary>
      public string NewClientId()
      {
         int max = 0;
         foreach (var client in Clients)
         {
            if (int.TryParse(client.Id, out int id))
            {
               max = Math.Max(max, id);
            }
         }
         return (max + 1).ToString();
      }

      /// <summary>Writes the current client into the database and the database to its file; a current client without a
      /// number (none selected) is no client of the office and stays in the session only.</summary>
      public void SaveCurrent()
      {
         var current = Current;
         if (!string.IsNullOrEmpty(current.Id) && Find(current.Id) == null)
         {
            Clients.Add(current);
         }
         Save();
      }

      public void Save()
      {
         Write(_path, _content);
      }

      /// <summary>Reads the clients again from the file; the current client's unsaved changes are dropped.</summary>
      public void Reload()
      {
         _content = Read(_path) ?? new Content();
         _current = null;
         RaiseCurrentChanged();
      }

      /// <summary>Reads one client again from the file.</summary>
      public void Reload(string clientId)
      {
         var stored = Read(_path)?.Clients.FirstOrDefault(c => c.Id == clientId);
         var client = Find(clientId);
         if (client != null)
         {
            Clients.Remove(client);
         }
         if (stored != null)
         {
            Clients.Add(stored);
         }
         if (_current != null && _current.Id == clientId)
         {
            _current = null;
            RaiseCurrentChanged();
         }
      }

      public bool Delete(string clientId)
      {
         var client = Find(clientId);
         if (client == null)
         {
            return false;
         }
         Clients.Remove(client);
         Save();
         return true;
      }

      public bool IsUpgradeNeeded => _content.Version < CurrentVersion;

      public bool IsDowngradeNeeded => _content.Version > CurrentVersion;

      /// <summary>Rewrites the file in the current version, after a copy of the old file if asked.</summary>
      public bool Migrate(bool makeBackup)
      {
         if (makeBackup && File.Exists(_path))
         {
            File.Copy(_path, _path + ".v" + _content.Version + ".bak", true);
         }
         _content.Version = CurrentVersion;
         Save();
         return true;
      }

      public static Content Read(string path)
      {
         if (!File.Exists(path))
         {
            return null;
         }
         using (var stream = File.OpenRead(path))
         {
            return (Content)Serializer.Deserialize(stream);
         }
      }

      public static void Write(string path, Content content)
      {
         string temp = path + ".tmp";
         using (var stream = File.Create(temp))
         {
            Serializer.Serialize(stream, content);
         }
         if (File.Exists(path))
         {
            File.Delete(path);
         }
         File.Move(temp, path);
      }
   }
}
