/*
 * Two experience levels; an unset field of this type reads as FirstTimeUser.
 */
namespace Evvonex.Gui.BLFacade
{
   public enum ExperienceLevel { FirstTimeUser, ExperiencedUser }
}
