// Stand-in for the business layer's preferences manager (Evvonex.Bl.Preferencesmanager): the user's
// preferences by category. Which preferences there are, their values and defaults, is read from
// Preferences.xml beside the program; the values the user chose are kept in preferences.xml in
// the data folder. An editor works on a copy whose changes Apply writes to the store.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Evvonex.Bl.Office;

namespace Evvonex.Bl.Preferencesmanager
{
   public class PreferencesManager : IPreferencesManager
   {
      private readonly bool _isEditor;
      private readonly XElement _definitions;
      private Dictionary<string, string> _values;
      private readonly HashSet<string> _changed = new HashSet<string>();
      private readonly Dictionary<string, Preference> _preferences = new Dictionary<string, Preference>();

      public PreferencesManager(bool isEditor)
      {
         _isEditor = isEditor;
         string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Preferences.xml");
         _definitions = File.Exists(path) ? XElement.Load(path) : new XElement("Preferences");
         Update();
      }

      public static string StorePath => DataFolder.File("preferences.xml");

      /// <summary>The values the user chose, as stored.</summary>
      public static Dictionary<string, string> ReadStore()
      {
         if (!File.Exists(StorePath))
         {
            return new Dictionary<string, string>();
         }
         return XElement.Load(StorePath).Elements("Preference").ToDictionary(e => (string)e.Attribute("id"), e => (string)e.Attribute("value"));
      }

      /// <summary>Reads the stored values again; an editor's changes not applied are dropped.</summary>
      public void Update()
      {
         _values = ReadStore();
         _changed.Clear();
         foreach (var preference in _preferences.Values)
         {
            preference.RaiseValueChanged();
         }
      }

      /// <summary>Writes the editor's changes to the store; what others stored meanwhile stays.</summary>
      public void Apply()
      {
         Dictionary<string, string> stored = ReadStore();
         foreach (string id in _changed)
         {
            stored[id] = _values[id];
         }
         _changed.Clear();
         new XElement("Preferences", stored.Select(v => new XElement("Preference", new XAttribute("id", v.Key), new XAttribute("value", v.Value)))).Save(StorePath);
      }

      internal bool IsEditor => _isEditor;

      internal string GetValue(XElement definition)
      {
         string id = (string)definition.Attribute("id");
         return _values.TryGetValue(id, out var value) ? value : (string)definition.Attribute("default");
      }

      internal void SetValue(XElement definition, string value)
      {
         _values[(string)definition.Attribute("id")] = value;
         _changed.Add((string)definition.Attribute("id"));
      }

      public StringCollection GetCategoryIdList()
      {
         var ids = new StringCollection();
         ids.AddRange(_definitions.Elements("Category").Select(c => (string)c.Attribute("id")).ToArray());
         return ids;
      }

      public IPreferenceCategory GetCategory(string id)
      {
         var category = _definitions.Elements("Category").FirstOrDefault(c => (string)c.Attribute("id") == id);
         return category == null ? null : new PreferenceCategory(this, category);
      }

      internal Preference GetPreference(XElement definition)
      {
         string id = (string)definition.Attribute("id");
         if (!_preferences.TryGetValue(id, out var preference))
         {
            _preferences[id] = preference = new Preference(this, definition);
         }
         return preference;
      }

      /// <summary>The programming device chosen in the communication preferences is not among the devices found.</summary>
      public bool HasNewProgrammingDevice()
      {
         XElement definition = _definitions.Descendants("Preference").FirstOrDefault(p => (string)p.Attribute("id") == "ID_PREFERENCE_PROGRAMMING_DEVICE");
         return definition != null && !Instruments.HiSystem.Channels().Contains(GetValue(definition));
      }

      public void Dispose()
      {
         _preferences.Clear();
      }
   }
}
