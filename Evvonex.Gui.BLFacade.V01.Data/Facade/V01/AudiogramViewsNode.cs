/*
 * Indexes audiogram nodes by source, building each one the first time that source is asked for.
 */
using System;
using System.Collections.Generic;
using Evvonex.Gui.BLFacade;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Client.Audiometry.Views[source]: the audiograms of a source, and [source][side] each side's.</summary>
   public class AudiogramViewsNode : Node
   {
      private readonly Dictionary<AudiogramSource, AudiogramsNode> _sources = new Dictionary<AudiogramSource, AudiogramsNode>();

      internal AudiogramViewsNode(SessionNode session) : base(session) { }

      public AudiogramsNode this[AudiogramSource source]
      {
         get
         {
            if (!_sources.TryGetValue(source, out var node))
            {
               // The local starts null, so Child always builds here; the dictionary, not a field,
               // keeps one node per source.
               AudiogramsNode made = null;
               _sources[source] = node = Child(ref made, () => new AudiogramsNode(Session, source));
            }
            return node;
         }
      }
   }
}
