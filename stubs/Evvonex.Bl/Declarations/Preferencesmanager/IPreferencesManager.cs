// Stand-in for the business layer's preferences manager (Evvonex.Bl.Preferencesmanager): categories of
// preferences, each with its value, value list and optional action.
using System;
using System.Collections.Specialized;
using Evvonex.Service.Componentmanager;

namespace Evvonex.Bl.Preferencesmanager
{
   public interface IPreferencesManager : IDisposable
   {
      StringCollection GetCategoryIdList(); IPreferenceCategory GetCategory(string id); bool HasNewProgrammingDevice(); void Update(); void Apply();
   }
}
