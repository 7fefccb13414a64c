/*
 * Presents a client's personal data for fitting: name, gender, birth date, age group, languages,
 * experience level and fitting rationale. Each index property or method selects from its matching
 * token list. Setters that can clash with stored data take a
 * PersonalDataEditingConflictResolution.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Common;
using Evvonex.Localization;
using Evvonex.Gui.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The facade of ClientData, as the presenters read it.</summary>
   public interface IClientData : IBaseData
   {
      string FirstName { get; }
      string LastName { get; }
      Evvonex.Gui.BLFacade.Gender Gender { get; set; }
      /// <summary>
      /// Gender has a setter, and CanSetGender lets the UI check before it writes.
      /// </summary>
      bool CanSetGender { get; }
      string DateOfBirth { get; }
      IList<Token> AgeGroupList { get; }
      int AgeGroupIndex { get; set; }
      bool HasAgeGroupChangedSinceTheLastSessionOpening { get; }
      IList<Token> LanguageListShort { get; }
      ICollection<Token> LanguageListFull { get; }
      IDictionary<int, Token> GetLanguageList();
      /// <summary>
      /// Takes the resolution up front and returns the PersonalDataEditingConflict it met, unlike
      /// the index setters, which return bool.
      /// </summary>
      PersonalDataEditingConflict SetLanguageList(IDictionary<int, Token> newLanguageList, PersonalDataEditingConflictResolution resolution);
      void AddLanguageToShortlist(Token item);
      void RemoveLanguageFromShortlist(Token item);
      /// <summary>
      /// The event carries plain EventArgs, so handlers must re-read the language lists and
      /// shortlist themselves.
      /// </summary>
      event EventHandler LanguagePropertiesChanged;
      IList<Token> ExperienceLevelList { get; }
      int GetExperienceLevelIndex();
      bool SetExperienceLevelIndex(int index, PersonalDataEditingConflictResolution resolution);
      IList<Token> FittingRationaleList { get; }
      int GetFittingRationaleIndex();
      bool SetFittingRationaleIndex(int index, PersonalDataEditingConflictResolution resolution);
      IList<Evvonex.Localization.Token> FittingHints { get; }
   }
}
