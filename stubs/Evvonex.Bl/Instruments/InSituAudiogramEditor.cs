// Stand-in for the business layer's in-situ audiometry (Evvonex.Bl.Clientdataeditor, instrument half), registered
// as the component "InSituAudiometry": an audiogram editor whose tones are played through the session's detected
// instruments (Fusion), the thresholds kept per side as the curves of the client's in-situ audiogram (the in-situ
// dialog picks the ear receiver level threshold or the uncomfortable level).
using System;
using System.Linq;
using Evvonex.Bl.Clientdataeditor;
using Evvonex.Bl.Office;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;

namespace Evvonex.Bl.Instruments
{
   internal class InSituAudiometryComponent : IInSituAudiometryComponent
   {
      /// <summary>None when the session has no instrument detected through the programming device.</summary>
      public IInSituAudiogramEditor CreateInSituAudiogramEditor(ClientDataEditor clientDataEditor)
      {
         var session = InstrumentSession.Of(clientDataEditor.Session);
         return session.Detected && session.Sides.Any(HiSystem.IsConnected) ? new InSituAudiogramEditor(clientDataEditor, session) : null;
      }

      public void Dispose() { }
   }

   internal class InSituAudiogramEditor : AudiogramEditor, IInSituAudiogramEditor
   {
      /// <summary>The tone generator's range before the program's gain: its softest and its loudest tone.</summary>
      const double SoftestTone = 20, LoudestTone = 90;

      readonly InstrumentSession _session;
      bool _tone, _talkOver, _connectionError;

      public InSituAudiogramEditor(ClientDataEditor editor, InstrumentSession session) : base(editor, AudiogramSource.InSitu)
      {
         _session = session;
         SetActiveSide(session.Sides.Contains(Side.Right) ? Side.Right : Side.Left);
      }

      /// <summary>The gains of the audible program on a side's chip, per audiogram frequency: [frequency index] lowest, highest.</summary>
      double[][] ProgramGains(Side side)
      {
         int[,] chip = HiSystem.IsConnected(side) ? HiSystem.Gains(side, _session.Fitting.Program(_session.Fitting.AudibleSlot)) : null;
         return AudiogramGrid.Frequencies.Select((frequency, i) =>
         {
            if (chip == null) return new double[] { 0, 0 };
            int band = Math.Min(chip.GetLength(0) - 1, i * chip.GetLength(0) / AudiogramGrid.Frequencies.Length);
            var levels = Enumerable.Range(0, chip.GetLength(1)).Select(l => (double)chip[band, l]).ToList();
            return new[] { levels.Min(), levels.Max() };
         }).ToArray();
      }

      public IInSituAudiogramView GetInSituAudiogramView(Side side) => new InSituAudiogramView(ProgramGains(side));

      /// <summary>
      /// The stimulus plays the cursor's tone on the active side's instrument, the other instrument muted meanwhile;
      /// it cannot when the instrument is not reached or the level is outside what the instrument can give.
      /// </summary>
      public void SetStimulus(bool pressed)
      {
         Side side = GetActiveSide();
         bool reached = _session.Sides.Contains(side) && HiSystem.IsConnected(side) && HiSystem.IsOpen(side);
         int index = Array.IndexOf(AudiogramGrid.Frequencies, GetCursor().GetCursorFrequency());
         double[] gains = reached && index >= 0 ? ProgramGains(side)[index] : null;
         double level = GetCursor().GetCursorLevel();
         bool play = pressed && gains != null && level >= SoftestTone + gains[0] && level <= LoudestTone + gains[1];
         if (pressed || _tone)
         {
            Side other = side == Side.Left ? Side.Right : Side.Left;
            reached = HiSystem.TryWrite(() =>
            {
               if (reached) HiSystem.Mute(side, false);
               if (_session.Sides.Contains(other) && HiSystem.IsConnected(other)) HiSystem.Mute(other, play);
            }) && reached;
         }
         SetConnectionError(pressed && !reached);
         if (_tone == play) return;
         _tone = play;
         TonePlayingChanged?.Invoke(this, EventArgs.Empty);
      }

      /// <summary>Talking over the instruments: busy while pressed and the active side's instrument is reached.</summary>
      public void SetTalkOver(bool pressed)
      {
         bool busy = pressed && HiSystem.IsConnected(GetActiveSide());
         SetConnectionError(pressed && !busy);
         if (_talkOver == busy) return;
         _talkOver = busy;
         TalkOverBusyChanged?.Invoke(this, EventArgs.Empty);
      }

      void SetConnectionError(bool error)
      {
         if (_connectionError == error) return;
         _connectionError = error;
         ConnectionErrorChanged?.Invoke(this, EventArgs.Empty);
      }

      public bool IsTonePlaying() => _tone;
      public bool IsTalkOverBusy() => _talkOver;
      public bool HasConnectionError() => _connectionError;

      /// <summary>An in-situ audiogram is printed once a side has an in-situ threshold.</summary>
      public bool CanPrint() => new[] { Side.Left, Side.Right }.Any(side => GetAudiogramView(side).HasCurve(AudiogramMeasurement.EarReceiverLevelThreshold));

      /// <summary>Standby stops the tone and the talk-over; resume lets them be played again.</summary>
      public void Standby()
      {
         SetStimulus(false);
         SetTalkOver(false);
      }

      public void Resume() => SetConnectionError(false);

      /// <summary>A dropped editor plays on no longer: its tone ends and the other instrument is no longer muted.</summary>
      public override void OnEditorClose() => Standby();

      public event EventHandler TonePlayingChanged;
      public event EventHandler TalkOverBusyChanged;
      public event EventHandler ConnectionErrorChanged;
      public event EventHandler CanPrintChanged { add { } remove { } }

      class InSituAudiogramView : IInSituAudiogramView
      {
         readonly double[][] _gains;
         public InSituAudiogramView(double[][] gains) { _gains = gains; }
         ICurve Level(double tone, int gain) => new Curve(AudiogramGrid.Frequencies.Select((f, i) => new ClientRecord.Point { Frequency = f, Level = tone + _gains[i][gain] }));
         public ICurve GetMaximumInstrumentLevel() => Level(LoudestTone, 1);
         public ICurve GetMinimumInstrumentLevel() => Level(SoftestTone, 0);
         public void Dispose() { }
      }
   }
}
