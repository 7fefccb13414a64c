// Stand-in for the business layer's preferences manager (Evvonex.Bl.Preferencesmanager): categories of
// preferences, each with its value, value list and optional action.
using System;
using System.Collections.Specialized;
using Evvonex.Service.Componentmanager;

namespace Evvonex.Bl.Preferencesmanager
{
   public interface IPreference : IDisposable
   {
      string GetId(); string GetValue(); bool SetValue(string value); void SetToDefault();
      bool HasValueIdList(); StringCollection GetValueIdList(); bool IsValueIdAvailable(string valueId); bool IsAvailable();
      bool HasAction(); string GetActionId(); bool IsActionEnabled(); void StartAction();
      event EventHandler<ValueChangedEventArgs> ValueChanged; event EventHandler<AvailabilityChangedEventArgs> AvailabilityChanged;
      event EventHandler<ActionEnabledChangedEventArgs> ActionEnabledChanged; event EventHandler<ActionFinishedEventArgs> ActionFinished;

      public class ValueChangedEventArgs : EventArgs { }
      public class AvailabilityChangedEventArgs : EventArgs { }
      public class ActionEnabledChangedEventArgs : EventArgs { public ActionEnabledChangedEventArgs(bool enabled) { Enabled = enabled; } public bool Enabled { get; } }
      public class ActionFinishedEventArgs : EventArgs { public ActionFinishedEventArgs(bool success) { Success = success; } public bool Success { get; } }
   }
}
