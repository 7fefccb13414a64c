namespace Evvonex.Gui.BLFacade.V01.Data
{
   public interface IInSituAudiometryEditorDataInternal : IBaseAudiometryEditorData
   {
      bool CanPerformInSituAudiometry { get; }
   }
}
