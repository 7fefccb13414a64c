// Stand-in for the business layer's preferences manager (Evvonex.Bl.Preferencesmanager): categories of
// preferences, each with its value, value list and optional action.
using System;
using System.Collections.Specialized;
using Evvonex.Service.Componentmanager;

namespace Evvonex.Bl.Preferencesmanager
{
   public interface IPreferenceCategory : IDisposable { StringCollection GetPreferenceIdList(); IPreference GetPreference(string id); IPreference GetPreference(int index); }
}
