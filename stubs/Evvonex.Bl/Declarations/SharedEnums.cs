// Stand-in for the enums the business layer shares with the facade: the facade (part 001) passes
// these values between the business layer and the presenters unconverted, so the business layer
// declares them under the facade's namespace and the facade API takes them from here.
namespace Evvonex.Gui.BLFacade
{
   public enum Gender { Unknown, female, male, Female = female, Male = male }
   public enum AudiogramSource { Office, InSitu, FittingOffice, OfficeAudiogram = Office, BaseData = FittingOffice }
   public enum AudiogramMeasurement { AirConduction, BoneConduction, UncomfortableLevel, MostComfortableLevel, Htl = AirConduction, HTL = AirConduction, Bcl = BoneConduction, BCL = BoneConduction, Ucl = UncomfortableLevel }
   public enum PersonalDataEditingConflict { Resolved, AgeGroup, Gender }
   public enum PersonalDataEditingConflictResolution { Keep, Discard }
   public enum ConnectionState { ConnectionState_Unknown = 1, ConnectionState_NoHiAvailable, ConnectionState_Connected, ConnectionState_Disconnected, CONNECTED = ConnectionState_Connected }
   public enum BatteryState { Unknown, Ok, PreWarning, Low }
   public enum CommunicationState { Unknown, Idle, Reading, Writing, Suspended }
   public enum AcousticsConsequence { None, ResolutionRequired }
   public enum AcousticsResolution { Keep, Discard }
   public enum AudiometryDataEditingResolution { TakeCurrentAudiogram, TakeNewestOfficeAudiogram }
   public enum LifestyleEditingResolution { SAVE, DISCARD }
   public enum RemDataEditingResolution { KeepChanges, DiscardChanges }
   public enum CalculationModelConflictResolution { NoResolution, Resolve }
   public enum RemDataSource { Predicted, ClientSpecific }
}

namespace Evvonex.Gui.BLFacade.V01.Data
{
   public enum LockState { Invalid, Unlocked, Locked, LockedExpired }
   public enum InformationType { UnknownItem, Success, Warning, Error, GetMeasurementSite }
   public enum LoggingAvailability { NotAvailable, Available, NotEnabled }
}

namespace Evvonex.Gui.BLFacade
{
   public enum RemDataType { REUG, REAG, RECD }
}

namespace Evvonex.Gui.BLFacade
{
   public enum LearningType { Volume, Program, Environment }
}
