/*
 * Wraps the business layer's preferences manager, made on first use from a short-lived component
 * manager and kept until disposal or a GUI preference write. Reads search every category for the
 * preference id and return "" when none matches. Writes are allowed only on an Editor, and each
 * successful change is applied to the store at once. A Default instance resets every preference
 * right after its manager is made, so its reads give defaults. Two category checks are cached
 * until ClearCache; all other reads ask the manager each time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvonex.Bl.Preferencesmanager;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>
   /// The user preferences store (as read by the client), its editor (whose changes are written to
   /// the store), or the defaults, reached through the business layer's preferences manager.
   /// </summary>
   public class NoahUserPreferences : IDisposable
   {
      /// <summary>
      /// Client makes its manager with false and Editor and Default with true; Default also resets
      /// each preference once when its manager is made.
      /// </summary>
      public enum PreferencesType { Client, Editor, Default }

      private const string AbrCorrectionsId = "ID_PREFERENCE_CATEGORY_ABR_NHL_CORRECTION";
      private const string UIModeId = "ID_PREFERENCE_UI_MODE";
      private const string UIModeEasyFit = "ID_PREFERENCE_VALUE_UI_MODE_EASYFIT";
      private const string UIModeStandard = "ID_PREFERENCE_VALUE_UI_MODE_STANDARD";
      private const string On = "ID_PREFERENCE_VALUE_ON";
      private const string Off = "ID_PREFERENCE_VALUE_OFF";

      /// <summary>The preferences of the screens themselves; they are written to the store from any instance.</summary>
      public class GuiPreferences
      {
         private const string ShowTooltipsId = "ID_PREFERENCE_SHOW_TOOLTIPS_IN_FAMILY_SELECTOR";
         private readonly NoahUserPreferences _owner;

         internal GuiPreferences(NoahUserPreferences owner)
         {
            _owner = owner;
         }

         public bool ShowTooltipsInFamilySelector
         {
            // Any value but Off counts as on, so a missing preference, which Get turns into "",
            // shows the tooltips.
            get => _owner.Get(ShowTooltipsId) != Off;
            set
            {
               // The write goes through a new editor disposed right away, so even a Client or
               // Default owner can change this one preference.
               using (var editor = new NoahUserPreferences(PreferencesType.Editor))
               {
                  editor.Set(ShowTooltipsId, value ? On : Off);
               }
               // Dropping the owner's manager makes its next read build a fresh one that sees the
               // written value; the cached category flags stay as they were.
               _owner._blPreferencesManager?.Dispose();
               _owner._blPreferencesManager = null;
            }
         }
      }

      private GuiPreferences _guiSpecificPreferences;

      /// <summary>
      /// Null until first use, and again after Dispose or a GUI preference write;
      /// BlPreferencesManager then makes a new one.
      /// </summary>
      private IPreferencesManager _blPreferencesManager;
      /// <summary>
      /// Null means not read yet; set on the first read and kept until ClearCache.
      /// </summary>
      private bool? _hasAutoFit;
      private bool? _hasHcpContactDetails;

      public NoahUserPreferences(PreferencesType type)
      {
         Type = type;
      }

      public PreferencesType Type { get; }

      public IPreferencesManager BlPreferencesManager
      {
         get
         {
            if (_blPreferencesManager == null)
            {
               // The component manager is needed only to reach the component and is disposed once
               // the preferences manager exists.
               using (var componentManager = FacadeV01.GetDisposableComponentManager())
               {
                  var component = (IPreferencesManagerComponent)componentManager.GetComponent("PreferencesManager");
                  _blPreferencesManager = component.CreatePreferencesManager(Type != PreferencesType.Client);
               }
               if (Type == PreferencesType.Default)
               {
                  // The field is already set here, so AllPreferences reuses this manager instead
                  // of building another one.
                  foreach (var preference in AllPreferences())
                  {
                     preference.SetToDefault();
                  }
               }
            }
            return _blPreferencesManager;
         }
      }

      private IEnumerable<IPreference> AllPreferences()
      {
         // Enumerated lazily, and each call asks the manager for its category and id lists again.
         foreach (string categoryId in BlPreferencesManager.GetCategoryIdList())
         {
            var category = BlPreferencesManager.GetCategory(categoryId);
            foreach (string id in category.GetPreferenceIdList())
            {
               yield return category.GetPreference(id);
            }
         }
      }

      /// <summary>
      /// A linear scan where the first match wins; null when no category holds the id.
      /// </summary>
      private IPreference Find(string id) => AllPreferences().FirstOrDefault(p => p.GetId() == id);

      /// <summary>
      /// Both a missing preference and a null value read as "".
      /// </summary>
      private string Get(string id) => Find(id)?.GetValue() ?? "";

      /// <summary>An editor writes a value to the store at once; the store and the defaults are read only.</summary>
      private void Set(string id, string value)
      {
         // Client and Default throw even when the value would not change.
         if (Type != PreferencesType.Editor)
         {
            throw new InvalidOperationException("NoahUserPreferences: only the editor changes preferences!");
         }
         var preference = Find(id);
         // A null value is stored as "", an unknown id is ignored, and Apply runs only when
         // SetValue reports success.
         if (preference != null && preference.SetValue(value ?? ""))
         {
            BlPreferencesManager.Apply();
         }
      }

      /// <summary>Whether the preferences have an auto-fit category.</summary>
      public bool HasAutoFit => (_hasAutoFit ?? (_hasAutoFit = BlPreferencesManager.GetCategoryIdList().Contains("ID_PREFERENCE_CATEGORY_AUTOFIT"))).Value;

      /// <summary>Whether the preferences have the order form (the care professional's contact details).</summary>
      public bool HasHcpContactDetails => (_hasHcpContactDetails ?? (_hasHcpContactDetails = BlPreferencesManager.GetCategoryIdList().Contains("ID_PREFERENCE_CATEGORY_ORDER_FORM"))).Value;

      /// <summary>
      /// Not cached: each read asks the manager.
      /// </summary>
      public bool HasNewProgrammingDevice => BlPreferencesManager.HasNewProgrammingDevice();

      /// <summary>
      /// Made on first read and kept, so every read gives the same instance for this owner.
      /// </summary>
      public GuiPreferences GuiSpecificPreferences => _guiSpecificPreferences ?? (_guiSpecificPreferences = new GuiPreferences(this));

      /// <summary>The user interface the fitting starts with: easy fit, or the standard (expert) one.</summary>
      public UIMode UIMode
      {
         // Any value but the easy-fit one, missing included, reads as Expert.
         get => Get(UIModeId) == UIModeEasyFit ? UIMode.EasyFit : UIMode.Expert;
         set => Set(UIModeId, value == UIMode.EasyFit ? UIModeEasyFit : UIModeStandard);
      }

      /// <summary>Sets a preference to its default (written only by an editor's apply).</summary>
      public void ResetToDefault(string id)
      {
         // An unknown id does nothing; this does not call Apply.
         Find(id)?.SetToDefault();
      }

      public string Language { get => Get("ID_PREFERENCE_LANGUAGE"); set => Set("ID_PREFERENCE_LANGUAGE", value); }

      public string HcpCompany1 { get => Get("ID_PREFERENCE_HCP_COMPANY1"); set => Set("ID_PREFERENCE_HCP_COMPANY1", value); }
      public string HcpAddress1 { get => Get("ID_PREFERENCE_HCP_ADDRESS1"); set => Set("ID_PREFERENCE_HCP_ADDRESS1", value); }
      public string HcpAddress2 { get => Get("ID_PREFERENCE_HCP_ADDRESS2"); set => Set("ID_PREFERENCE_HCP_ADDRESS2", value); }
      public string HcpCityTown { get => Get("ID_PREFERENCE_HCP_CITY_TOWN"); set => Set("ID_PREFERENCE_HCP_CITY_TOWN", value); }
      public string HcpZipPostalCode { get => Get("ID_PREFERENCE_HCP_ZIP_POSTAL_CODE"); set => Set("ID_PREFERENCE_HCP_ZIP_POSTAL_CODE", value); }
      public string HcpTelephone { get => Get("ID_PREFERENCE_HCP_TELEPHONE"); set => Set("ID_PREFERENCE_HCP_TELEPHONE", value); }
      public string HcpFax { get => Get("ID_PREFERENCE_HCP_FAX"); set => Set("ID_PREFERENCE_HCP_FAX", value); }
      public string HcpEmail { get => Get("ID_PREFERENCE_HCP_EMAIL"); set => Set("ID_PREFERENCE_HCP_EMAIL", value); }

      /// <summary>The ABR corrections as (frequency, correction) pairs, stored as "frequency:correction;...".</summary>
      public List<KeyValuePair<int, int>> GetAbrCorrections()
      {
         // For example "250:10;500:-5;" gives [(250,10),(500,-5)]; RemoveEmptyEntries drops the
         // empty piece after the last ';', and an empty value gives an empty list.
         return Get(AbrCorrectionsId).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                                     .Select(pair => pair.Split(':'))
                                     .Select(pair => new KeyValuePair<int, int>(int.Parse(pair[0]), int.Parse(pair[1])))
                                     .ToList();
      }

      public void SetAbrCorrections(List<KeyValuePair<int, int>> corrections)
      {
         // The inverse of GetAbrCorrections; an empty list is stored as "".
         Set(AbrCorrectionsId, string.Join(";", corrections.Select(c => c.Key + ":" + c.Value)));
      }

      /// <summary>Forgets what was read of the preferences, so the next read asks the business layer again.</summary>
      public void ClearCache()
      {
         // Only the two category flags are cached; all other reads already ask the manager each
         // time.
         _hasAutoFit = null;
         _hasHcpContactDetails = null;
      }

      public void Dispose()
      {
         // Nulling the field lets a later read make a new manager, so the instance stays usable
         // after Dispose.
         _blPreferencesManager?.Dispose();
         _blPreferencesManager = null;
      }
   }
}
