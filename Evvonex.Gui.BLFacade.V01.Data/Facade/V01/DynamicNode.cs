/*
 * Acts as both a node in the session tree and the IDynamicData it wraps. Every member forwards to
 * Data, which the base DataNode builds from the create function passed in. Presenters can
 * therefore use the node wherever IDynamicData is expected.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Evvonex.Gui.BLFacade.V01.Data;
using ISidesBand = Evvonex.Gui.Common.ISidesBand;

namespace Evvonex.Gui.BLFacade.V01
{
   /// <summary>A node of dynamic controls (features, frequency compression, external REM mode) that is also their data.</summary>
   public class DynamicNode : DataNode<Data.IDynamicData>, Data.IDynamicData
   {
      /// <summary>
      /// The create function goes to the base unchanged. The factory's dynamic data and external
      /// REM mode creators are the kind of call it wraps.
      /// </summary>
      internal DynamicNode(SessionNode session, Func<Data.IDynamicData> create) : base(session, create) { }

      public SlotId SlotId => Data.SlotId;
      public bool IsAvailable => Data.IsAvailable;
      public StringCollection IdList => Data.IdList;
      public ISidesBand this[string id] => Data[id];
      public IEnumerator<ISidesBand> GetEnumerator() => Data.GetEnumerator();
      public bool Has(string id) => Data.Has(id);
      public bool SideCouplingVisible => Data.SideCouplingVisible;
      public bool SideCouplingEnabled => Data.SideCouplingEnabled;
      /// <summary>
      /// Both the read and the write go straight to Data.
      /// </summary>
      public bool SideCouplingChecked { get => Data.SideCouplingChecked; set => Data.SideCouplingChecked = value; }

      /// <summary>
      /// Subscriptions are forwarded to Data, so handlers attach to that data object and not to the
      /// node.
      /// </summary>
      public event EventHandler Changed { add { Data.Changed += value; } remove { Data.Changed -= value; } }
      public bool IsDisposed => Data.IsDisposed;
      public void RaiseChanged() => Data.RaiseChanged();
      /// <summary>
      /// Dispose disposes Data, and IsDisposed reads the flag from Data.
      /// </summary>
      public void Dispose() => Data.Dispose();
   }
}
