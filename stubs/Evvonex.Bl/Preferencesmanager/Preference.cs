// Stand-in for one user preference (Evvonex.Bl.Preferencesmanager): its value, chosen from its value
// list when it has one, and its default.
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;

namespace Evvonex.Bl.Preferencesmanager
{
   public class Preference : IPreference
   {
      private readonly PreferencesManager _manager;
      private readonly XElement _definition;

      internal Preference(PreferencesManager manager, XElement definition)
      {
         _manager = manager;
         _definition = definition;
      }

      public string GetId() => (string)_definition.Attribute("id");

      public string GetValue() => _manager.GetValue(_definition);

      /// <summary>Only an editor changes values, and only to one of the value list when there is one.</summary>
      public bool SetValue(string value)
      {
         if (!_manager.IsEditor || (HasValueIdList() && !IsValueIdAvailable(value)))
         {
            return false;
         }
         if (value != GetValue())
         {
            _manager.SetValue(_definition, value);
            RaiseValueChanged();
         }
         return true;
      }

      public void SetToDefault() => SetValue((string)_definition.Attribute("default"));

      internal void RaiseValueChanged() => ValueChanged?.Invoke(this, new IPreference.ValueChangedEventArgs());

      public bool HasValueIdList() => _definition.Elements("Value").Any();

      public StringCollection GetValueIdList()
      {
         var ids = new StringCollection();
         ids.AddRange(_definition.Elements("Value").Select(v => (string)v.Attribute("id")).ToArray());
         return ids;
      }

      public bool IsValueIdAvailable(string valueId) => GetValueIdList().Contains(valueId);

      public bool IsAvailable() => true;

      public bool HasAction() => false;
      public string GetActionId() => null;
      public bool IsActionEnabled() => false;

      public void StartAction()
      {
      }

      public event EventHandler<IPreference.ValueChangedEventArgs> ValueChanged;
      public event EventHandler<IPreference.AvailabilityChangedEventArgs> AvailabilityChanged { add { } remove { } }
      public event EventHandler<IPreference.ActionEnabledChangedEventArgs> ActionEnabledChanged { add { } remove { } }
      public event EventHandler<IPreference.ActionFinishedEventArgs> ActionFinished { add { } remove { } }

      public void Dispose()
      {
      }
   }
}
