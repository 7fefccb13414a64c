/*
 * Lists five wearing periods; Fitting, numbered zero, is the enum's default value.
 */
namespace Evvonex.Gui.BLFacade
{
   public enum WearingPeriod { Fitting, FinalWearing, FullDay, Day, Night }
}
