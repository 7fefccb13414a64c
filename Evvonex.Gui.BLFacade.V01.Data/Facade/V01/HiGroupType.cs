/*
 * Lists the group types: Other, AuthorModelParameter and LifeStyleYearly.
 */
namespace Evvonex.Gui.BLFacade.V01
{
   public enum HiGroupType { Other, AuthorModelParameter, LifeStyleYearly }
}
