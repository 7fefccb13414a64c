// Stand-in for the business layer's component manager (Evvonex.Bl): gives the business-layer
// components by the names the facade asks for.
using System;
using System.Collections.Generic;
using Evvonex.Service.Componentmanager;

namespace Evvonex.Bl
{
   public class ComponentManager : IComponentManager
   {
      private static readonly Dictionary<string, Func<IComponent>> _components = new Dictionary<string, Func<IComponent>>
      {
         { "SessionManager", () => new Sessionmanager.PublicSessionManager() },
         { "OfficeSessionManager", () => new Officesessionmanager.OfficeSessionManagerComponent() },
         { "ClientDataEditor", () => new Clientdataeditor.ClientDataEditorComponent() },
         { "PreferencesManager", () => new Preferencesmanager.PreferencesManagerComponent() },
         { "ReportManager", () => new Reportmanager.ReportManagerComponent() },
      };

      /// <summary>
      /// Registers how a component is made. The instrument half (ConnectionController, HIDetection,
      /// HISelection, SlotConceptModel, SlotConceptControl, FittingHelper, DataLogging,
      /// GraphViewProvider, AcousticOptionsEditor, FittingModuleNavigator, SessionInstruments)
      /// registers its own.
      /// </summary>
      public static void Register(string name, Func<IComponent> create) => _components[name] = create;

      public object GetComponent(string name)
      {
         return _components.TryGetValue(name, out var create) ? create() : null;
      }

      public void Dispose()
      {
      }
   }
}
