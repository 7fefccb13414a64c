// Stand-in for the enums the business layer shares with the facade: the facade (part 001) passes
// these values between the business layer and the presenters unconverted, so the business layer
// declares them under the facade's namespace and the facade API takes them from here.

namespace Evvonex.Gui.BLFacade
{
   public enum AudiogramSource
   {
      Office, InSitu, FittingOffice, OfficeAudiogram = Office, BaseData = FittingOffice,
      // the presenters' names: the newest office (NOAH) audiogram, the one entered by hand or in the editor, the
      // plain (old-style) graph; the in-situ one and its searching display; the fitting's working copy
      NewNoah = Office, Manual = Office, AudiogramEditor = Office, Old = Office,
      INSITU = InSitu, InSituDisplay = InSitu, Searches = InSitu, WORKING_SUPRAL = FittingOffice
   }
}
