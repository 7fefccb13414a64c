using System;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Preferences.Editor: the preferences as the preference pages edit them.</summary>
   public interface IPreferencesEditor
   {
      IPreferencesEditorDataInternal Data { get; }
      event EventHandler NodeChanged;
   }
}
