/*
 * Gives the effects of one instrument side over its business-layer effect map. This object also
 * acts as the effect provider: effects it builds call back into SetState. Effects are created on
 * first lookup, cached by name, and tied to SlotId.Unknown. This object owns the map and disposes
 * it with itself.
 */
using System;
using System.Collections.Generic;
using Evvonex.Bl.Fitting.Slotconceptmodel;
using Evvonex.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The effects of one instrument (not of a slot), from its effect map.</summary>
   internal class InstrumentEffectsData : Gui.BLFacade.BaseData, IInstrumentEffectsData, Effect.IProvider
   {
      private readonly SessionData _sessionData;
      private readonly Side _side;
      private IEffectMap _blEffectMap;
      private readonly Dictionary<string, IEffectInternal> _effects = new Dictionary<string, IEffectInternal>();

      internal InstrumentEffectsData(SessionData sessionData, IEffectMap blEffectMap, Side side) : base(sessionData.GetUpdaterDelegate)
      {
         _sessionData = sessionData;
         _blEffectMap = blEffectMap;
         _side = side;
      }

      private MuteEffect _mute;

      /// <summary>
      /// Created on first read and then reused.
      /// </summary>
      public IMuteEffect Mute => _mute ?? (_mute = new MuteEffect(this));

      /// <summary>
      /// Without a map every name gives false.
      /// </summary>
      public bool Has(string effectName) => _blEffectMap != null && _blEffectMap.HasEffect(effectName);

      /// <summary>
      /// Caches by name, so repeated reads return the same effect object. Missing effects are
      /// cached as well, as MissingEffect placeholders.
      /// </summary>
      public IEffectInternal this[string effectName]
      {
         get
         {
            if (!_effects.TryGetValue(effectName, out var effect))
            {
               effect = GetEffect(SlotId.Unknown, _side, effectName);
               _effects[effectName] = effect;
            }
            return effect;
         }
      }

      /// <summary>
      /// Requires a map. The business-layer effect is fetched per call and disposed at the end.
      /// Only on success is EffectActiveStateChanged raised, with the effect data as sender,
      /// followed by Changed.
      /// </summary>
      public bool SetState(Effect effectData, string stateName)
      {
         using (var blEffect = _blEffectMap.GetEffect(effectData.Name))
         {
            bool result = blEffect.SetActiveState(stateName);
            if (result)
            {
               EffectActiveStateChanged?.Invoke(effectData, EventArgs.Empty);
               RaiseChanged();
            }
            return result;
         }
      }

      /// <summary>The instrument's map is shared; the effect gets it undisposed.</summary>
      public IEffectMap GetDisposableBlEffectMap(SlotId slotId, Side side) => _blEffectMap;

      /// <summary>
      /// A MissingEffectException from the constructor becomes a MissingEffect placeholder, so
      /// callers always receive an object.
      /// </summary>
      public IEffectInternal GetEffect(SlotId slotId, Side side, string effectName)
      {
         try
         {
            return new Effect(_sessionData, _blEffectMap, side, slotId, effectName, this);
         }
         catch (Effect.MissingEffectException)
         {
            return new MissingEffect(side, slotId, effectName);
         }
      }

      public event EventHandler EffectActiveStateChanged;

      protected override void DoDisposeManagedResources()
      {
         _effects.Clear();
         // The map handed out undisposed by GetDisposableBlEffectMap is disposed only here.
         DisposeSafely(ref _blEffectMap);
         base.DoDisposeManagedResources();
      }
   }
}
