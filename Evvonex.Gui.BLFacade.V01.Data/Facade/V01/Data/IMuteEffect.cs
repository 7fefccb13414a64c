namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The mute effect of an instrument: its state, read and set.</summary>
   public interface IMuteEffect
   {
      MuteState GetState();
      bool StateIs(MuteState state);
      bool SetState(MuteState state);
   }
}
