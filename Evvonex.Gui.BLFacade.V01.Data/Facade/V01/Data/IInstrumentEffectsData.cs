/*
 * Adds a mute effect to the instrument's effects data.
 */
namespace Evvonex.Gui.BLFacade.V01.Data
{
   public interface IInstrumentEffectsData : IEffectsData
   {
      IMuteEffect Mute { get; }
   }
}
