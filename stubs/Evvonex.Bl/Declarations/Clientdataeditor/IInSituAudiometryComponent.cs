// Stand-in for the business layer's client data editor (Evvonex.Bl.Clientdataeditor): the in-situ
// audiometry of the instrument half, registered as the component "InSituAudiometry".
using Evvonex.Service.Componentmanager;

namespace Evvonex.Bl.Clientdataeditor
{
   /// <summary>
   /// Makes the audiogram editor that also measures in situ through the connected instruments
   /// (an AudiogramEditor of the client data editor with the in-situ part), or null when it cannot.
   /// </summary>
   public interface IInSituAudiometryComponent : IComponent
   {
      IInSituAudiogramEditor CreateInSituAudiogramEditor(ClientDataEditor clientDataEditor);
   }
}
