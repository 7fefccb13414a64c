// Stand-in for the business layer's private personal data editor (Evvonex.Bl.Clientdataeditor): the
// selected client's data the fitting uses (gender, age group, experience, fitting rationale, languages).
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using Evvonex.Bl.Base;
using Evvonex.Bl.Office;
using Evvonex.Gui.BLFacade;

namespace Evvonex.Bl.Clientdataeditor
{
   public class PrivatePersonalDataEditor : IPrivatePersonalDataEditor
   {
      private readonly ClientDataEditor _editor;
      private readonly EAgeGroup _ageGroupAtOpening;

      internal PrivatePersonalDataEditor(ClientDataEditor editor)
      {
         _editor = editor;
         _ageGroupAtOpening = Client.AgeGroup;
         _editor.Database.CurrentChanged += Database_CurrentChanged;
      }

      private ClientRecord Client => _editor.Client;

      public string GetFirstName() => Client.Get("FirstName");
      public string GetLastName() => Client.Get("LastName");
      public DateTime GetDateOfBirth() => Client.BirthDate;

      public Gender GetGender() => Client.Gender;

      public bool SetGender(Gender value)
      {
         if (!CanSetGender())
         {
            return false;
         }
         Client.Gender = value;
         GenderChanged?.Invoke(this, EventArgs.Empty);
         return true;
      }

      /// <summary>The gender can be changed until the fitting was calculated for it.</summary>
      public bool CanSetGender() => _editor.Session.GetState() != Sessionmanager.ESessionState.ESessionState_SessionLoaded;

      public EAgeGroup GetAgeGroup() => Client.AgeGroup;

      public bool SetAgeGroup(EAgeGroup value)
      {
         Client.AgeGroup = value;
         AgeGroupChanged?.Invoke(this, EventArgs.Empty);
         return true;
      }

      public bool HasAgeGroupChangedSinceTheLastSessionOpening() => Client.AgeGroup != _ageGroupAtOpening;

      public EExperienceLevel GetClientExperienceLevel() => Client.ExperienceLevel;

      public EPersonalDataEditingConflict SetClientExperienceLevel(EExperienceLevel value, PersonalDataEditingConflictResolution resolution)
      {
         Client.ExperienceLevel = value;
         ClientExperienceLevelChanged?.Invoke(this, EventArgs.Empty);
         return EPersonalDataEditingConflict.Resolved;
      }

      public int GetSupportedFittingRationaleCount() => Enum.GetValues(typeof(EFittingRationalId)).Length;

      public EFittingRationalId GetSupportedFittingRationale(int index) => (EFittingRationalId)Enum.GetValues(typeof(EFittingRationalId)).GetValue(index);

      public EFittingRationalId GetFittingRationale() => Client.FittingRationale;

      public EPersonalDataEditingConflict SetFittingRationale(EFittingRationalId value, PersonalDataEditingConflictResolution resolution)
      {
         Client.FittingRationale = value;
         FittingRationaleChanged?.Invoke(this, EventArgs.Empty);
         return EPersonalDataEditingConflict.Resolved;
      }

      /// <summary>The languages the system knows, by their ISO names.</summary>
      public StringCollection GetAllLanguages()
      {
         var all = new StringCollection();
         all.AddRange(CultureInfo.GetCultures(CultureTypes.NeutralCultures)
                                 .Select(c => c.TwoLetterISOLanguageName)
                                 .Where(n => n.Length == 2)
                                 .Distinct()
                                 .OrderBy(n => n)
                                 .ToArray());
         return all;
      }

      /// <summary>The client's languages; a client without one has the program's language.</summary>
      public StringCollection GetClientLanguages() => ToCollection(Client.Languages.Count > 0 ? Client.Languages : new System.Collections.Generic.List<string> { new CultureInfo(Evvonex.Localization.ApplicationStrings.CurrentCulture).TwoLetterISOLanguageName });

      public PersonalDataEditingConflict SetClientLanguages(StringCollection languages, PersonalDataEditingConflictResolution resolution)
      {
         Client.Languages = languages.Cast<string>().ToList();
         LanguagePropertiesChanged?.Invoke(this, EventArgs.Empty);
         return PersonalDataEditingConflict.Resolved;
      }

      public StringCollection GetPreferredLanguageShortlist() => ToCollection(Client.LanguageShortlist);

      public void AddPreferredLanguageToShortlist(string id)
      {
         if (!Client.LanguageShortlist.Contains(id))
         {
            Client.LanguageShortlist.Add(id);
            LanguagePropertiesChanged?.Invoke(this, EventArgs.Empty);
         }
      }

      public void RemovePreferredLanguageFromShortlist(string id)
      {
         if (Client.LanguageShortlist.Remove(id))
         {
            LanguagePropertiesChanged?.Invoke(this, EventArgs.Empty);
         }
      }

      /// <summary>A language has no default property or variation of its own here.</summary>
      public string GetLanguageProperty(string id, ELanguagePropertyType type) => "";

      private static StringCollection ToCollection(System.Collections.Generic.IEnumerable<string> items)
      {
         var collection = new StringCollection();
         collection.AddRange(items.ToArray());
         return collection;
      }

      private void Database_CurrentChanged(object sender, EventArgs e)
      {
         GenderChanged?.Invoke(this, EventArgs.Empty);
         AgeGroupChanged?.Invoke(this, EventArgs.Empty);
         ClientExperienceLevelChanged?.Invoke(this, EventArgs.Empty);
         FittingRationaleChanged?.Invoke(this, EventArgs.Empty);
         LanguagePropertiesChanged?.Invoke(this, EventArgs.Empty);
      }

      public event EventHandler GenderChanged;
      public event EventHandler AgeGroupChanged;
      public event EventHandler ClientExperienceLevelChanged;
      public event EventHandler FittingRationaleChanged;
      public event EventHandler LanguagePropertiesChanged;

      public void Dispose()
      {
         if (_editor.Database != null)
         {
            _editor.Database.CurrentChanged -= Database_CurrentChanged;
         }
      }
   }
}
