/*
 * Audiometry node with lazily created editors and audiogram views as children.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   public class AudiometryNode : DataNode<IAudiometryData>, IAudiometry
   {
      private EditorsNode _editors;
      private AudiogramViewsNode _views;

      internal AudiometryNode(SessionNode session) : base(session, () => SessionNode.Factory.CreateAudiometryData(session)) { }

      public EditorsNode Editors => Child(ref _editors, () => new EditorsNode(Session));
      public AudiogramViewsNode Views => Child(ref _views, () => new AudiogramViewsNode(Session));
   }
}
