/*
 * Node for an audiometry editor of data type T. It creates per-side audiogram nodes from the
 * in-situ or office factory, and exposes the in-situ events. Those events attach only when the
 * data is in-situ capable.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Client.Audiometry.Editors.Office / .InSitu.</summary>
   public class AudiometryEditorNode<T> : DataNode<T>, IBaseAudiometryEditor where T : class, IBaseAudiometryEditorData
   {
      private readonly SideNodes<AudiogramNode> _audiograms;

      internal AudiometryEditorNode(SessionNode session, Func<T> create) : base(session, create)
      {
         // Exact type test: only T equal to IInSituAudiometryEditorDataInternal gets in-situ
         // audiograms; any other T, even a type that implements that interface, gets office ones.
         _audiograms = new SideNodes<AudiogramNode>(side => new AudiogramNode(session, () => typeof(T) == typeof(IInSituAudiometryEditorDataInternal)
            ? SessionNode.Factory.CreateInSituAudiogramData(session, side)
            : SessionNode.Factory.CreateOfficeAudiogramData(session, side)));
      }

      /// <summary>The audiogram of one side as this editor holds it (with what is not applied yet).</summary>
      public IAudiogram this[Side side] => _audiograms[side];

      /// <summary>
      /// Explicit so the interface sees the data typed as the base editor data.
      /// </summary>
      IBaseAudiometryEditorData IBaseAudiometryEditor.Data => Data;

      /// <summary>
      /// Null for office editor data.
      /// </summary>
      private IInSituAudiometryEditorDataInternal InSitu => Data as IInSituAudiometryEditorDataInternal;

      public event EventHandler CursorChanged { add { Data.CursorChanged += value; } remove { Data.CursorChanged -= value; } }
      /// <summary>
      /// When the data is not in-situ, adding or removing these handlers does nothing, so they are
      /// never called.
      /// </summary>
      public event EventHandler ToneIsPlayingChanged { add { if (InSitu != null) InSitu.ToneIsPlayingChanged += value; } remove { if (InSitu != null) InSitu.ToneIsPlayingChanged -= value; } }
      public event EventHandler TalkOverBusyChanged { add { if (InSitu != null) InSitu.TalkOverBusyChanged += value; } remove { if (InSitu != null) InSitu.TalkOverBusyChanged -= value; } }
      public event EventHandler HasConnectionErrorChanged { add { if (InSitu != null) InSitu.HasConnectionErrorChanged += value; } remove { if (InSitu != null) InSitu.HasConnectionErrorChanged -= value; } }
      public event EventHandler CanPrintChanged { add { if (InSitu != null) InSitu.CanPrintChanged += value; } remove { if (InSitu != null) InSitu.CanPrintChanged -= value; } }
   }
}
