// Stand-in for the business layer's client data editor (Evvonex.Bl.Clientdataeditor): the selected
// client's personal data, audiograms, REM data and lifestyle, kept in the office database.
using System;
using System.Collections.Specialized;
using System.Linq;
using Evvonex.Bl.Office;
using Evvonex.Bl.Sessionmanager;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;

namespace Evvonex.Bl.Clientdataeditor
{
   public class ClientDataEditor : IClientDataEditor
   {
      private readonly PublicSession _session;
      private OfficeDatabase _database = OfficeDatabase.Acquire();

      public ClientDataEditor(PublicSession session)
      {
         _session = session;
         _database.CurrentChanged += Database_CurrentChanged;
         _session.InstrumentsJoined += Session_InstrumentsJoined;
      }

      internal OfficeDatabase Database => _database;

      internal ClientRecord Client => _database.Current;

      internal PublicSession Session => _session;

      public IPublicPersonalDataEditor CreatePublicPersonalDataEditor() => new PublicPersonalDataEditor(Client);

      /// <summary>Takes the edited personal data into the client and saves the client.</summary>
      public void SetPublicPersonalDataEditor(IPublicPersonalDataEditor editor)
      {
         ((PublicPersonalDataEditor)editor).CopyTo(Client);
         _database.SaveCurrent();
      }

      public IPrivatePersonalDataEditor GetPrivatePersonalDataEditor() => new PrivatePersonalDataEditor(this);

      /// <summary>Hints for the fitting, from what the client's data lacks or says.</summary>
      public StringCollection GetFittingHints()
      {
         var hints = new StringCollection();
         if (!Client.Audiograms.Any(a => a.Source == AudiogramSource.BaseData && a.Type == AudiogramMeasurement.AirConduction && a.Points.Count > 0))
         {
            hints.Add("ID_FITTING_HINT_NO_AUDIOGRAM");
         }
         if (Client.ExperienceLevel == EExperienceLevel.FirstTimeUser)
         {
            hints.Add("ID_FITTING_HINT_FIRST_TIME_USER");
         }
         if (Client.AgeGroup == EAgeGroup.Child && Client.FittingRationale != EFittingRationalId.DslV5)
         {
            hints.Add("ID_FITTING_HINT_CHILD_RATIONALE");
         }
         return hints;
      }

      public IAudiogramSourceEditor GetAudiogramSourceEditor() => new AudiogramSourceEditor(this);

      public IAudiogramView GetAudiogramView(AudiogramSource source, Side side) => new AudiogramView(() => Client.Audiograms, source, side);

      /// <summary>
      /// The editor of the session's audiogram, or of the in-situ one: with the instrument half's "InSituAudiometry"
      /// component that one also measures in situ through the connected instruments (the component gives none when it
      /// cannot); otherwise the plain editor of the audiogram.
      /// </summary>
      public IAudiogramEditor CreateAudiogramEditor(AudiogramSource source)
      {
         var inSitu = source == AudiogramSource.InSitu ? new ComponentManager().GetComponent("InSituAudiometry") as IInSituAudiometryComponent : null;
         return (IAudiogramEditor)inSitu?.CreateInSituAudiogramEditor(this) ?? new AudiogramEditor(this, source);
      }

      /// <summary>Takes the edited audiogram into the client (the session's and the office's, or the in-situ one) and saves the client.</summary>
      public void SetAudiogramEditor(IAudiogramEditor editor)
      {
         ((AudiogramEditor)editor).CopyTo(Client);
         _database.SaveCurrent();
         (editor is IInSituAudiogramEditor ? InSituAudiometryChanged : OfficeAudiometryChanged)?.Invoke(this, EventArgs.Empty);
      }

      public bool HasLifestyleEditor() => LifestyleEditor.Definitions != null;

      public ILifestyleEditor GetLifestyleEditor() => HasLifestyleEditor() ? new LifestyleEditor(this) : null;

      public IRemDataEditor GetRemDataEditor() => new RemDataEditor(this);

      public event EventHandler OfficeAudiometryChanged;
      public event EventHandler InSituAudiometryChanged;
      public event EventHandler CanPerformInSituAudiometryChanged;

      private void Database_CurrentChanged(object sender, EventArgs e)
      {
         OfficeAudiometryChanged?.Invoke(this, EventArgs.Empty);
         InSituAudiometryChanged?.Invoke(this, EventArgs.Empty);
         CanPerformInSituAudiometryChanged?.Invoke(this, EventArgs.Empty);
      }

      /// <summary>Instruments detected for the session can measure in situ.</summary>
      private void Session_InstrumentsJoined(object sender, EventArgs e) => CanPerformInSituAudiometryChanged?.Invoke(this, EventArgs.Empty);

      public void Dispose()
      {
         if (_database != null)
         {
            _database.CurrentChanged -= Database_CurrentChanged;
            _session.InstrumentsJoined -= Session_InstrumentsJoined;
            _database = null;
            OfficeDatabase.Release();
         }
      }
   }
}
