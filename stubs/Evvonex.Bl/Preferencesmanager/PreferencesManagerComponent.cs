// Stand-in for the business layer's preferences manager component (Evvonex.Bl.Preferencesmanager).
namespace Evvonex.Bl.Preferencesmanager
{
   public class PreferencesManagerComponent : IPreferencesManagerComponent
   {
      public IPreferencesManager CreatePreferencesManager(bool isEditor) => new PreferencesManager(isEditor);

      public void Dispose()
      {
      }
   }
}
