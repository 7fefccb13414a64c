/*
 * Caches one node per Side and calls the make function only the first time a side is asked for.
 */
using System;
using Evvonex.Common;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Child nodes by side, made on first use.</summary>
   public class SideNodes<T> where T : class
   {
      private readonly System.Collections.Generic.Dictionary<Side, T> _nodes = new System.Collections.Generic.Dictionary<Side, T>();
      private readonly Func<Side, T> _make;

      internal SideNodes(Func<Side, T> make)
      {
         _make = make;
      }

      /// <summary>
      /// Whatever make returns is stored, even null, and returned on later reads without calling
      /// make again.
      /// </summary>
      public T this[Side side] => _nodes.TryGetValue(side, out var node) ? node : (_nodes[side] = _make(side));
   }
}
