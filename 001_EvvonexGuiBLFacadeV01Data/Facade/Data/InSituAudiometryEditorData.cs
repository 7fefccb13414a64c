using System;
using Evvonex.Bl.Clientdataeditor;
using Evvonex.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>
   /// The in-situ audiogram editor: audiometry through the connected instruments, which play the
   /// tones. Without an in-situ capable editor from the business layer nothing can be played.
   /// </summary>
   internal class InSituAudiometryEditorData : BaseAudiometryEditorData, IInSituAudiometryEditorDataInternal
   {
      private IInSituAudiogramEditor _subscribed;

      internal InSituAudiometryEditorData(SessionNode session) : base(session, AudiogramSource.InSitu)
      {
         BlClientDataEditor.CanPerformInSituAudiometryChanged += BlClientDataEditor_Changed;
      }

      /// <summary>The sides with a connected instrument.</summary>
      public override Sides AvailableSides => SessionData.ConnectedSides;

      public bool CanPerformInSituAudiometry => !AvailableSides.IsEmpty && BlInSituAudiogramEditor_ReadOnly != null;

      internal IInSituAudiogramEditor BlInSituAudiogramEditor_ReadOnly
      {
         get
         {
            var editor = BlAudiogramEditor_ReadOnly as IInSituAudiogramEditor;
            if (editor != null && editor != _subscribed)
            {
               editor.TonePlayingChanged += (s, e) => ToneIsPlayingChanged?.Invoke(this, e);
               editor.TalkOverBusyChanged += (s, e) => TalkOverBusyChanged?.Invoke(this, e);
               editor.ConnectionErrorChanged += (s, e) => HasConnectionErrorChanged?.Invoke(this, e);
               editor.CanPrintChanged += (s, e) => CanPrintChanged?.Invoke(this, e);
               _subscribed = editor;
            }
            return editor;
         }
      }

      public bool StimulusPress { set { BlInSituAudiogramEditor_ReadOnly?.SetStimulus(value); } }
      public bool TalkOverPress { set { BlInSituAudiogramEditor_ReadOnly?.SetTalkOver(value); } }
      public bool ToneIsPlaying => BlInSituAudiogramEditor_ReadOnly?.IsTonePlaying() ?? false;
      public bool IsTalkOverBusy => BlInSituAudiogramEditor_ReadOnly?.IsTalkOverBusy() ?? false;
      public bool HasConnectionError => BlInSituAudiogramEditor_ReadOnly?.HasConnectionError() ?? false;
      public bool CanPrint => BlInSituAudiogramEditor_ReadOnly?.CanPrint() ?? false;
      public void Standby() => BlInSituAudiogramEditor_ReadOnly?.Standby();
      public void Resume() => BlInSituAudiogramEditor_ReadOnly?.Resume();

      public event EventHandler ToneIsPlayingChanged;
      public event EventHandler TalkOverBusyChanged;
      public event EventHandler HasConnectionErrorChanged;
      public event EventHandler CanPrintChanged;

      public override bool Apply()
      {
         if (!CanApply)
         {
            return false;
         }
         using (GetUpdater())
         {
            BlClientDataEditor.SetAudiogramEditor(BlAudiogramEditor);
            BlAudiogramEditor = null;
         }
         return true;
      }

      private void BlClientDataEditor_Changed(object sender, EventArgs e) => RaiseChanged();

      protected override void DoDisposeManagedResources()
      {
         BlClientDataEditor.CanPerformInSituAudiometryChanged -= BlClientDataEditor_Changed;
         _subscribed = null;
         base.DoDisposeManagedResources();
      }
   }
}
