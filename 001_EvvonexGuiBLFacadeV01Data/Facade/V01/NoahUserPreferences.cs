using System;
using Evvonex.Bl.Preferencesmanager;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>
   /// The user preferences store (as read by the client) or its editor (changed, then applied to
   /// the store), reached through the business layer's preferences manager.
   /// </summary>
   public class NoahUserPreferences : IDisposable
   {
      public enum PreferencesType { Client, Editor }

      private IPreferencesManager _blPreferencesManager;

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
               using (var componentManager = FacadeV01.GetDisposableComponentManager())
               {
                  var component = (IPreferencesManagerComponent)componentManager.GetComponent("PreferencesManager");
                  _blPreferencesManager = component.CreatePreferencesManager(Type == PreferencesType.Editor);
               }
            }
            return _blPreferencesManager;
         }
      }

      private bool? _hasAutoFit;
      private bool? _hasHcpContactDetails;

      /// <summary>Whether the preferences have an auto-fit category.</summary>
      public bool HasAutoFit => (_hasAutoFit ?? (_hasAutoFit = BlPreferencesManager.GetCategoryIdList().Contains("ID_PREFERENCE_CATEGORY_AUTOFIT"))).Value;

      /// <summary>Whether the preferences have the order form (the care professional's contact details).</summary>
      public bool HasHcpContactDetails => (_hasHcpContactDetails ?? (_hasHcpContactDetails = BlPreferencesManager.GetCategoryIdList().Contains("ID_PREFERENCE_CATEGORY_ORDER_FORM"))).Value;

      /// <summary>Forgets what was read of the preferences, so the next read asks the business layer again.</summary>
      public void ClearCache()
      {
         _hasAutoFit = null;
         _hasHcpContactDetails = null;
      }

      public void Dispose()
      {
         _blPreferencesManager?.Dispose();
         _blPreferencesManager = null;
      }
   }
}
