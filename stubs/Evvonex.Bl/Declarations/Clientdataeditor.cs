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
   public enum EAgeGroup { Adult, Child, Senior }
   public enum EExperienceLevel { FirstTimeUser, ExperiencedUser }
   public enum EFittingRationalId { NalNl2, DslV5, Proprietary }
   public enum EAudiogramState { Invalid, Valid }
   public enum EAudiometryDataEditingConsequence { Nothing, ResolutionRequired, ResolutionRequestedTakeCurrentAudiogram }
   public enum EAudiometryDataEditingResolution { TakeCurrentAudiogram, TakeNewestOfficeAudiogram }
   public enum ELifestyleEditingConsequence { a_NONE, a_PROGRAM, a_RESULTING }
   public enum ELifestyleEditingResolution { a_SAVE, a_DISCARD }
   public enum EPersonalDataEditingConflict { Resolved, Conflict }
   public enum ERemCondition { OpenEar, ClosedEar, WithVent }
   public enum ERemDataEditingConsequence { None, DisableManualChanges, RequestResolution }
   public enum ERemDataEditingResolution { KeepChanges, DiscardChanges }
   public enum ERemDataSource { Predicted, ClientSpecific }

   public interface IClientDataEditorComponent : IComponent { IClientDataEditor GetClientDataEditor(IPublicSession session); }
   public interface IClientDataEditor : IDisposable
   {
      IPublicPersonalDataEditor CreatePublicPersonalDataEditor(); void SetPublicPersonalDataEditor(IPublicPersonalDataEditor editor);
      IPrivatePersonalDataEditor GetPrivatePersonalDataEditor(); StringCollection GetFittingHints();
      IAudiogramSourceEditor GetAudiogramSourceEditor(); IAudiogramView GetAudiogramView(AudiogramSource source, Side side);
      IAudiogramEditor CreateAudiogramEditor(); void SetAudiogramEditor(IAudiogramEditor editor);
      bool HasLifestyleEditor(); ILifestyleEditor GetLifestyleEditor(); IRemDataEditor GetRemDataEditor();
      event EventHandler OfficeAudiometryChanged; event EventHandler InSituAudiometryChanged; event EventHandler CanPerformInSituAudiometryChanged;
   }
   public interface IStringField : IDisposable { string GetValue(); int GetMaximumSize(); }
   public interface IPublicPersonalDataEditor : IDisposable
   {
      IStringField GetClientID(); void SetClientID(string value); IStringField GetFirstName(); void SetFirstName(string value);
      IStringField GetLastName(); void SetLastName(string value); IStringField GetTitle(); void SetTitle(string value);
      IStringField GetAddressLine(int index); void SetAddressLine(int index, string value); IStringField GetCity(); void SetCity(string value);
      IStringField GetState(); void SetState(string value); IStringField GetZipCode(); void SetZipCode(string value);
      IStringField GetInsuranceName(int index); void SetInsuranceName(int index, string value);
      IStringField GetInsuranceNumber(int index); void SetInsuranceNumber(int index, string value);
      IStringField GetPhysician(); void SetPhysician(string value); IStringField GetReferral(); void SetReferral(string value);
      IStringField GetSocialSecurityNumber(); void SetSocialSecurityNumber(string value); IStringField GetFaxNumber(); void SetFaxNumber(string value);
      IStringField GetEMail(); void SetEMail(string value); IStringField GetWorkPhoneNumber(); void SetWorkPhoneNumber(string value);
      IStringField GetMobilePhoneNumber(); void SetMobilePhoneNumber(string value); IStringField GetHomePhoneNumber(); void SetHomePhoneNumber(string value);
      IStringField GetComment(); void SetComment(string value);
      Gender GetGender(); void SetGender(Gender value); DateTime GetBirthDate(); void SetBirthDate(DateTime value);
      DateTime GetCreationDate(); void SetCreationDate(DateTime value);
   }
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
   public interface ICurve : IDisposable { int Count(); double GetFrequency(int index); double GetValue(int index); }
   public interface IAudiogramView : IDisposable
   {
      bool IsObjectValid(); EAudiogramState GetState(); bool HasCurve(AudiogramMeasurement type); ICurve GetCurve(AudiogramMeasurement type);
   }
   public interface IAudiogramSourceEditor : IDisposable
   {
      AudiogramSource GetCurrentAudiogramSource(); bool SetCurrentAudiogramSource(AudiogramSource source);
      bool HasAudiogram(AudiogramSource source, ESide side); bool HasAudiogram(AudiogramSource source, Side side); bool IsAudiogramEmpty(AudiogramSource source, Side side); DateTime GetDateOfCreation(AudiogramSource source);
      bool IsNewOfficeAudiogramAvailable(); DateTime GetDateOfCreationOfNewestOfficeAudiogram(); bool ImportNewestOfficeAudiogram();
      int GetAvailableMeasurementTransducerCount(AudiogramSource source); Evvonex.Audiology.EMeasurementTransducer GetAvailableMeasurementTransducer(AudiogramSource source, int index);
      Evvonex.Audiology.EMeasurementTransducer GetMeasurementTransducer(AudiogramSource source); void SetMeasurementTransducer(AudiogramSource source, Evvonex.Audiology.EMeasurementTransducer value);
      EAudiometryDataEditingConsequence GetConsequence(); bool ApplyResolution(EAudiometryDataEditingResolution resolution); bool ApplyResolution(AudiometryDataEditingResolution resolution);
      event EventHandler AudiogramSourceChanged; event EventHandler AvailableAudiogramSourcesChanged; event EventHandler MeasurementTransducerChanged;
   }
   public interface ICursor : IDisposable
   {
      bool IsObjectValid(); double GetCursorFrequency(); double GetCursorLevel(); bool Set(double frequency, double level); IPoint Snap(double frequency, double level);
      bool CanIncreaseFrequency(); bool CanDecreaseFrequency(); bool CanIncreaseLevel(); bool CanDecreaseLevel();
      bool IncreaseFrequency(); bool DecreaseFrequency(); bool IncreaseLevel(); bool DecreaseLevel(); event EventHandler Moved;
   }
   public interface IAudiogramEditor : IDisposable
   {
      bool IsObjectValid(); void OnEditorShow(); void OnEditorClose();
      Side GetActiveSide(); bool SetActiveSide(Side side); AudiogramMeasurement GetActiveCurveType(); bool SetActiveCurveType(AudiogramMeasurement type);
      int GetAvailableCurveTypeCount(); AudiogramMeasurement GetAvailableCurveType(int index); IAudiogramView GetAudiogramView(Side side); ICursor GetCursor();
      void SavePoint(); bool CanDeleteActivePoint(); bool DeleteActivePoint(); bool CanDeleteActiveCurve(); bool DeleteActiveCurve();
      bool CanDeleteAudiogramActiveSide(); bool DeleteAudiogramActiveSide(); bool CanCopyActiveCurve(Side source, Side destination); void CopyActiveCurve(Side source, Side destination);
      bool IsAudiogramValid();
   }
   public interface ICriterion : IDisposable
   {
      int GetIndex(); StringCollection GetCriterionValueList(); string GetSelectedCriterionValue(); bool SetSelectedCriterionValue(string value); bool IsSelectable(string value);
   }
   public interface ISubCategory : IDisposable { string GetId(); int GetCriterionCount(); ICriterion GetCriterion(int index); }
   public interface ICategory : IDisposable { StringCollection GetSubCategoryIdList(); ISubCategory GetSelectedSubCategory(); bool SetSelectedSubCategory(string id); }
   public interface ILifestyleEditor : IDisposable
   {
      StringCollection GetCategoryIdList(); ICategory GetSelectedCategory(); bool SetSelectedCategory(string id);
      string GetResultingListeningSituationId(); bool CanAddResultingListeningSituation(); bool AddResultingListeningSituation(string note);
      StringCollection GetListeningSituationIdList(); string GetListeningSituationNote(string id); bool SetListeningSituationNote(string id, string note);
      int GetMaxNoteLength(); int GetPriorityCount(); bool DeleteListeningSituation(int index); bool MovePriority(int sourceIndex, int destinationIndex);
      ELifestyleEditingConsequence GetConsequence(); bool ApplyResolution(ELifestyleEditingResolution resolution); bool ApplyResolution(LifestyleEditingResolution resolution);
   }
   public interface IRemDataEditor : IDisposable
   {
      int GetAvailableRemDataCount(); RemDataType GetAvailableRemData(int index); bool CanImportOfficeRemData(RemDataType type); bool ImportOfficeRemData(RemDataType type);
      bool HaveOfficeRemDataBeenImported(); bool HaveOfficeRemDataSinceLastSession(); bool AreRemDataValid();
      int GetEditableFrequencyCount(); double GetEditableFrequency(int index); double GetMinimumLevel(); double GetMaximumLevel(); double GetLevelRangeMin(); double GetLevelRangeMax();
      int GetAvailableMeasurementConditionCount(RemDataType type); ERemCondition GetAvailableMeasurementCondition(RemDataType type, int index);
      ERemCondition GetMeasurementCondition(RemDataType type, Side side); bool SetMeasurementCondition(RemDataType type, Side side, ERemCondition condition);
      ERemCondition GetPredictedMeasurementCondition(RemDataType type, Side side); DateTime GetClientSpecificRemDataModificationDate(RemDataType type, Side side);
      RemDataSource GetRemDataSource(RemDataType type, Side side); bool SetRemDataSource(RemDataType type, Side side, RemDataSource source);
      ICurve GetRemData(RemDataType type, Side side, ERemDataSource source); ICurve GetRemData(RemDataType type, Side side, RemDataSource source);
      bool SetClientSpecificRemDataLevel(RemDataType type, Side side, double frequency, double level); bool DeleteClientSpecificRemDataLevel(RemDataType type, Side side, double frequency);
      ERemDataEditingConsequence GetConsequence(); bool ApplyResolution(ERemDataEditingResolution resolution); bool ApplyResolution(RemDataEditingResolution resolution);
      event EventHandler RemDataChanged; event EventHandler RemDataSourceChanged; event EventHandler RemConditionChanged; event EventHandler RemDataValidityChanged; event EventHandler CanImportOfficeRemDataChanged;
   }
}

namespace Evvonex.Bl.Clientdataeditor
{
   /// <summary>An audiogram editor that measures through the instruments (in-situ audiometry).</summary>
   public interface IInSituAudiogramEditor : IAudiogramEditor
   {
      IInSituAudiogramView GetInSituAudiogramView(Side side);
      void SetStimulus(bool pressed); void SetTalkOver(bool pressed); bool IsTonePlaying(); bool IsTalkOverBusy(); bool HasConnectionError(); bool CanPrint();
      void Standby(); void Resume();
      event EventHandler TonePlayingChanged; event EventHandler TalkOverBusyChanged; event EventHandler ConnectionErrorChanged; event EventHandler CanPrintChanged;
   }
   public interface IInSituAudiogramView : IDisposable { ICurve GetMaximumInstrumentLevel(); ICurve GetMinimumInstrumentLevel(); }
}
