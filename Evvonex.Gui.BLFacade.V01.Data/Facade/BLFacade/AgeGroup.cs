/*
 * Three age groups; an unset field of this type reads as Adult.
 */
namespace Evvonex.Gui.BLFacade
{
   public enum AgeGroup { Adult, Child, Senior }
}
