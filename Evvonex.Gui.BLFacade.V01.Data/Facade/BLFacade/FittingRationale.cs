/*
 * Three fitting rationales; an unset field of this type reads as NalNl2.
 */
namespace Evvonex.Gui.BLFacade
{
   public enum FittingRationale { NalNl2, DslV5, Proprietary }
}
