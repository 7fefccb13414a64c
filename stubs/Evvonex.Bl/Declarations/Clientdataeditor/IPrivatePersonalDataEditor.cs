// Stand-in for the business layer's client data editor (Evvonex.Bl.Clientdataeditor): personal data,
// audiograms per source and side with their curves and cursor, REM data and the lifestyle profile.
using System;
using System.Collections.Specialized;
using Evvonex.Basetype;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Service.Componentmanager;
using Evvonex.Bl.Sessionmanager;

namespace Evvonex.Bl.Clientdataeditor
{
   public interface IPrivatePersonalDataEditor : IDisposable
   {
      string GetFirstName(); string GetLastName(); DateTime GetDateOfBirth();
      Gender GetGender(); bool SetGender(Gender value); bool CanSetGender(); event EventHandler GenderChanged;
      EAgeGroup GetAgeGroup(); bool SetAgeGroup(EAgeGroup value); bool HasAgeGroupChangedSinceTheLastSessionOpening(); event EventHandler AgeGroupChanged;
      EExperienceLevel GetClientExperienceLevel(); EPersonalDataEditingConflict SetClientExperienceLevel(EExperienceLevel value, PersonalDataEditingConflictResolution resolution); event EventHandler ClientExperienceLevelChanged;
      int GetSupportedFittingRationaleCount(); EFittingRationalId GetSupportedFittingRationale(int index);
      EFittingRationalId GetFittingRationale(); EPersonalDataEditingConflict SetFittingRationale(EFittingRationalId value, PersonalDataEditingConflictResolution resolution); event EventHandler FittingRationaleChanged;
      StringCollection GetAllLanguages(); StringCollection GetClientLanguages(); PersonalDataEditingConflict SetClientLanguages(StringCollection languages, PersonalDataEditingConflictResolution resolution);
      StringCollection GetPreferredLanguageShortlist(); void AddPreferredLanguageToShortlist(string id); void RemovePreferredLanguageFromShortlist(string id);
      string GetLanguageProperty(string id, Evvonex.Bl.Base.ELanguagePropertyType type); event EventHandler LanguagePropertiesChanged;
   }
}
