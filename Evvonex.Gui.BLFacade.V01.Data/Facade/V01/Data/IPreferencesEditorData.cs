/*
 * Loads preferences grouped into categories and gives them as bands by id. It resets one to its
 * default, raises PreferenceChanged and applies the changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of PreferencesData, as the presenters read it.</summary>
   public interface IPreferencesEditorData : IBaseData
   {
      string ToString();
      bool IsEditor { get; }
      /// <summary>
      /// Presumed to run before reading Preferences, since both are separate members.
      /// </summary>
      void LoadPreferences();
      IList<ISingleGroupBand> Preferences { get; }
      ISingleGroupBand GetPreferenceById(String id);
      /// <summary>
      /// Resets a single preference, chosen by id, to its default.
      /// </summary>
      void ResetToDefault(String id);
      StringCollection Categories { get; }
      bool HasNewProgrammingDevice { get; }
      bool HasHcpContactDetails { get; }
      bool HasAutoFit { get; }
      ILastTab LastTab { get; }
      event EventHandler<PreferenceChangedEventArgs> PreferenceChanged;
      /// <summary>
      /// Changes are applied through a separate call, not each time a band changes.
      /// </summary>
      void ApplyChanges();
   }
}
