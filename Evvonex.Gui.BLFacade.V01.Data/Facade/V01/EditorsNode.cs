using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Client.Audiometry.Editors: the office and in-situ audiogram editors.</summary>
   public class EditorsNode : Node
   {
      private AudiometryEditorNode<IOfficeAudiometryEditorDataInternal> _office;
      private AudiometryEditorNode<IInSituAudiometryEditorDataInternal> _inSitu;

      internal EditorsNode(SessionNode session) : base(session) { }

      public AudiometryEditorNode<IOfficeAudiometryEditorDataInternal> Office => Child(ref _office, () => new AudiometryEditorNode<IOfficeAudiometryEditorDataInternal>(Session, () => SessionNode.Factory.CreateOfficeAudiometryEditorData(Session)));
      public AudiometryEditorNode<IInSituAudiometryEditorDataInternal> InSitu => Child(ref _inSitu, () => new AudiometryEditorNode<IInSituAudiometryEditorDataInternal>(Session, () => SessionNode.Factory.CreateInSituAudiometryEditorData(Session)));

      /// <summary>The editor of an audiogram source: the in-situ one, or the office one for any other.</summary>
      public IBaseAudiometryEditor this[AudiogramSource source] => source == AudiogramSource.InSitu ? (IBaseAudiometryEditor)InSitu : Office;

      /// <summary>The audiogram of one side as the office editor holds it (with what is not applied yet).</summary>
      public IAudiogramData OfficeAudiogram(Side side) => SessionNode.Factory.CreateOfficeAudiogramData(Session, side);

      /// <summary>The audiogram of one side as the in-situ editor holds it.</summary>
      public IAudiogramData InSituAudiogram(Side side) => SessionNode.Factory.CreateInSituAudiogramData(Session, side);
   }
}
