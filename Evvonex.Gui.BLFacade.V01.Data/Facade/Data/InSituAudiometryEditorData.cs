/*
 * In-situ audiometry editor data over the business layer's audiogram editor. When that editor is
 * in-situ capable, tone, talk-over, standby, resume and print calls are forwarded to it and its
 * change events are re-raised. With no such editor every query returns false and every command
 * does nothing. Changes in the client data editor's in-situ capability surface as this object's
 * Changed event. Apply hands the edited audiogram editor over to the client data editor.
 */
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
      private readonly SessionNode _session;
      private IInSituAudiogramEditor _subscribed;

      internal InSituAudiometryEditorData(SessionNode session) : base(session, AudiogramSource.InSitu)
      {
         _session = session;
         // Removed again in DoDisposeManagedResources; the handler only raises Changed.
         BlClientDataEditor.CanPerformInSituAudiometryChanged += BlClientDataEditor_Changed;
      }

      /// <summary>The sides with a connected instrument.</summary>
      public override Sides AvailableSides => SessionData.ConnectedSides;

      /// <summary>Whether to warn that the client has no office audiogram to start the in-situ one from.</summary>
      public bool ShouldShowAudiogramWarning => !_session.Client.Audiometry.Data.HasAudiogram(AudiogramSource.Office);

      /// <summary>
      /// Needs both at least one connected side and an in-situ capable editor; either one missing
      /// gives false.
      /// </summary>
      public override bool CanPerformInSituAudiometry => !AvailableSides.IsEmpty && BlInSituAudiogramEditor_ReadOnly != null;

      /// <summary>
      /// The base editor cast to the in-situ interface, or null if it is not one. Each new editor
      /// instance is subscribed once, compared against _subscribed.
      /// </summary>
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

      /// <summary>
      /// Write-only: pressing and releasing are forwarded as true and false; with no editor the
      /// value is dropped.
      /// </summary>
      public override bool StimulusPress { set { BlInSituAudiogramEditor_ReadOnly?.SetStimulus(value); } }
      public override bool TalkOverPress { set { BlInSituAudiogramEditor_ReadOnly?.SetTalkOver(value); } }
      public override bool ToneIsPlaying => BlInSituAudiogramEditor_ReadOnly?.IsTonePlaying() ?? false;
      public override bool IsTalkOverBusy => BlInSituAudiogramEditor_ReadOnly?.IsTalkOverBusy() ?? false;
      public override bool HasConnectionError => BlInSituAudiogramEditor_ReadOnly?.HasConnectionError() ?? false;
      public override bool CanPrint => BlInSituAudiogramEditor_ReadOnly?.CanPrint() ?? false;
      public override void Standby() => BlInSituAudiogramEditor_ReadOnly?.Standby();
      public override void Resume() => BlInSituAudiogramEditor_ReadOnly?.Resume();

      public event EventHandler ToneIsPlayingChanged;
      public event EventHandler TalkOverBusyChanged;
      public event EventHandler HasConnectionErrorChanged;
      public event EventHandler CanPrintChanged;

      /// <summary>
      /// Returns false and changes nothing when CanApply is false.
      /// </summary>
      public override bool Apply()
      {
         if (!CanApply)
         {
            return false;
         }
         using (GetUpdater())
         {
            // Inside the updater scope the editor is given to the client data editor and this
            // object's reference is cleared, so it holds no editor afterwards.
            BlClientDataEditor.SetAudiogramEditor(BlAudiogramEditor);
            BlAudiogramEditor = null;
         }
         return true;
      }

      private void BlClientDataEditor_Changed(object sender, EventArgs e) => RaiseChanged();

      protected override void DoDisposeManagedResources()
      {
         BlClientDataEditor.CanPerformInSituAudiometryChanged -= BlClientDataEditor_Changed;
         // Forgetting the editor means a later access would subscribe to it again.
         _subscribed = null;
         base.DoDisposeManagedResources();
      }
   }
}
