// Stand-in for the business layer's client data editor (Evvonex.Bl.Clientdataeditor): personal data,
// audiograms per source and side with their curves and cursor, REM data and the lifestyle profile.
using System;
using System.Collections.Specialized;
using Evvonex.Basetype;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Service.Componentmanager;
using Evvonex.Bl.Sessionmanager;

namespace Evvonex.Bl.Clientdataeditor
{
   public interface IClientDataEditor : IDisposable
   {
      IPublicPersonalDataEditor CreatePublicPersonalDataEditor(); void SetPublicPersonalDataEditor(IPublicPersonalDataEditor editor);
      IPrivatePersonalDataEditor GetPrivatePersonalDataEditor(); StringCollection GetFittingHints();
      IAudiogramSourceEditor GetAudiogramSourceEditor(); IAudiogramView GetAudiogramView(AudiogramSource source, Side side);
      IAudiogramEditor CreateAudiogramEditor(AudiogramSource source); void SetAudiogramEditor(IAudiogramEditor editor);
      bool HasLifestyleEditor(); ILifestyleEditor GetLifestyleEditor(); IRemDataEditor GetRemDataEditor();
      event EventHandler OfficeAudiometryChanged; event EventHandler InSituAudiometryChanged; event EventHandler CanPerformInSituAudiometryChanged;
   }
}
