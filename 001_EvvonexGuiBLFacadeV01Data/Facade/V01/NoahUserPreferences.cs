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

      public bool HasAutoFit => BlPreferencesManager.GetCategoryIdList().Contains("ID_PREFERENCE_CATEGORY_AUTOFIT");

      public bool HasHcpContactDetails => BlPreferencesManager.GetCategoryIdList().Contains("ID_PREFERENCE_CATEGORY_ORDER_FORM");

      /// <summary>Drops the manager, so the next read sees the store as it is now.</summary>
      public void ClearCache()
      {
         _blPreferencesManager?.Dispose();
         _blPreferencesManager = null;
      }

      public void Dispose() => ClearCache();
   }
}
