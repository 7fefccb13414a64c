namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>
   /// The instrument's "Mute" effect by its state names. The business layer sets the state but does not
   /// report it, so the state is the one last set here (Off until then).
   /// </summary>
   internal class MuteEffect : IMuteEffect
   {
      private readonly IEffectsData _effects;
      private MuteState _state = MuteState.Off;

      internal MuteEffect(IEffectsData effects)
      {
         _effects = effects;
      }

      public MuteState GetState() => _state;

      public bool StateIs(MuteState state) => _state == state;

      public bool SetState(MuteState state)
      {
         bool result = _effects["Mute"].SetState(state.ToString());
         if (result)
         {
            _state = state;
         }
         return result;
      }
   }
}
