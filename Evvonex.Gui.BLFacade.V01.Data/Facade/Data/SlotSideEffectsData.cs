/*
 * Gives one slot side's effects by asking the shared effect provider with its slot id and side. It
 * re-raises the provider's state changes as its own Changed event. It owns its effect map and
 * disposes it with itself.
 */
using System;
using Evvonex.Bl.Fitting.Slotconceptmodel;
using Evvonex.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The effects of one slot side, found through the slots' effect provider.</summary>
   internal class SlotSideEffectsData : Gui.BLFacade.BaseData, ISlotSideEffectsData
   {
      private readonly Side _side;
      private readonly SlotId _slotId;
      private readonly Effect.IProvider _provider;
      private IEffectMap _blEffectMap;

      internal SlotSideEffectsData(SessionData sessionData, SlotsData slotsData, IEffectMap blEffectMap, Side side, SlotId slotId, Effect.IProvider provider)
         : base(sessionData.GetUpdaterDelegate)
      {
         _blEffectMap = blEffectMap;
         _side = side;
         _slotId = slotId;
         _provider = provider;
         _provider.EffectActiveStateChanged += Provider_EffectActiveStateChanged;
      }

      /// <summary>
      /// Builds an effect through the provider on every call and reports whether it is valid, so a
      /// MissingEffect placeholder gives false.
      /// </summary>
      public bool Has(string effectName) => this[effectName].IsObjectValid;

      /// <summary>
      /// No caching here: every read asks the provider again.
      /// </summary>
      public IEffectInternal this[string effectName] => _provider.GetEffect(_slotId, _side, effectName);

      private void Provider_EffectActiveStateChanged(object sender, EventArgs e) => RaiseChanged();

      protected override void DoDisposeManagedResources()
      {
         // Unsubscribing matters because the provider outlives this object and would otherwise
         // keep it alive.
         _provider.EffectActiveStateChanged -= Provider_EffectActiveStateChanged;
         DisposeSafely(ref _blEffectMap);
         base.DoDisposeManagedResources();
      }
   }
}
