namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The states of an instrument's mute effect (the business layer's state names).</summary>
   public enum MuteState
   {
      Off,
      Muting,
      Silenced
   }
}
