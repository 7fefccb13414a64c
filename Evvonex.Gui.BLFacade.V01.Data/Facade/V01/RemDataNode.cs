/*
 * Holds the REM data. For each REM data type it keeps a SideNodes set whose nodes are plain data
 * nodes, made by the factory for that type and side.
 */
using System;
using System.Collections.Generic;
using Evvonex.Gui.BLFacade;
using Evvonex.Gui.BLFacade.V01.Data;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>Session.Client.RemData: the REM data, and [type][side] the values of one type and side.</summary>
   public class RemDataNode : DataNode<IRemDataData>
   {
      private readonly Dictionary<RemDataType, SideNodes<DataNode<IRemDataTypeSideData>>> _types = new Dictionary<RemDataType, SideNodes<DataNode<IRemDataTypeSideData>>>();

      internal RemDataNode(SessionNode session) : base(session, () => SessionNode.Factory.CreateRemDataData(session)) { }

      public SideNodes<DataNode<IRemDataTypeSideData>> this[RemDataType type]
      {
         get
         {
            if (!_types.TryGetValue(type, out var sides))
            {
               // Both the per-type set and each side node are built on first request and then
               // reused. The type and side are captured, so each node's data is made for exactly
               // that pair. These nodes are created directly rather than through Child.
               _types[type] = sides = new SideNodes<DataNode<IRemDataTypeSideData>>(side => new DataNode<IRemDataTypeSideData>(Session, () => SessionNode.Factory.CreateRemDataTypeSideData(Session, type, side)));
            }
            return sides;
         }
      }
   }
}
