/*
 * One source's audiograms, with one child node per side, each built for the same source and side.
 */
using System;
using Evvonex.Common;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>The audiograms of one source, and per side its audiogram.</summary>
   public class AudiogramsNode : DataNode<IAudiogramsData>
   {
      private readonly SideNodes<AudiogramNode> _sides;

      internal AudiogramsNode(SessionNode session, AudiogramSource source) : base(session, () => SessionNode.Factory.CreateAudiogramsData(session, source))
      {
         _sides = new SideNodes<AudiogramNode>(side => new AudiogramNode(session, () => SessionNode.Factory.CreateAudiogramData(session, source, side)));
      }

      public IAudiogram this[Side side] => _sides[side];

      /// <summary>
      /// Reads the data directly, so the data must be available.
      /// </summary>
      public Sides AvailableSides => Data.AvailableSides;
   }
}
