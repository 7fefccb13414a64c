/*
 * Four-valued rating; an unset field of this type reads as None.
 */
namespace Evvonex.Gui.BLFacade
{
   public enum AcousticsRating { None, Recommended, Possible, NotRecommended }
}
