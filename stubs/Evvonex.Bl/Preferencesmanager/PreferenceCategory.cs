// Stand-in for a category of user preferences (Evvonex.Bl.Preferencesmanager).
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;

namespace Evvonex.Bl.Preferencesmanager
{
   public class PreferenceCategory : IPreferenceCategory
   {
      private readonly PreferencesManager _manager;
      private readonly XElement _definition;

      internal PreferenceCategory(PreferencesManager manager, XElement definition)
      {
         _manager = manager;
         _definition = definition;
      }

      public StringCollection GetPreferenceIdList()
      {
         var ids = new StringCollection();
         ids.AddRange(_definition.Elements("Preference").Select(p => (string)p.Attribute("id")).ToArray());
         return ids;
      }

      public IPreference GetPreference(string id)
      {
         var preference = _definition.Elements("Preference").FirstOrDefault(p => (string)p.Attribute("id") == id);
         return preference == null ? null : _manager.GetPreference(preference);
      }

      public IPreference GetPreference(int index) => _manager.GetPreference(_definition.Elements("Preference").ElementAt(index));

      public void Dispose()
      {
      }
   }
}
