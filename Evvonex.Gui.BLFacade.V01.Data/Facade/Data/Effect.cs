using System;
using Evvonex.Bl.Fitting.Slotconceptmodel;
using Evvonex.Common;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>
   /// One effect of one slot side. Its state is set through the provider, which applies it to all
   /// sides and slots that share it.
   /// </summary>
   internal class Effect : IEffectInternal
   {
      /// <summary>Where an effect's state is set and where effects are found.</summary>
      internal interface IProvider
      {
         bool SetState(Effect effectData, string stateName);
         IEffectMap GetDisposableBlEffectMap(SlotId slotId, Side side);
         IEffectInternal GetEffect(SlotId slotId, Side side, string effectName);
         event EventHandler EffectActiveStateChanged;
      }

      /// <summary>The slot side has no effect of this name.</summary>
      internal class MissingEffectException : Exception
      {
         public MissingEffectException(string name) : base("No effect " + name) { }
      }

      private readonly IProvider _provider;
      private IEffectMap _blEffectMap;

      internal Effect(SessionData sessionData, IEffectMap blEffectMap, Side side, SlotId slotId, string name, IProvider provider)
      {
         if (blEffectMap == null || !blEffectMap.HasEffect(name))
         {
            blEffectMap?.Dispose();
            throw new MissingEffectException(name);
         }
         _blEffectMap = blEffectMap;
         _provider = provider;
         Side = side;
         SlotId = slotId;
         Name = name;
      }

      public string Name { get; }
      public Side Side { get; }
      public SlotId SlotId { get; }
      public bool IsObjectValid => _blEffectMap != null;

      public bool CanSetState(string stateName)
      {
         using (var blEffect = _blEffectMap.GetEffect(Name))
         {
            return blEffect.CanSetActiveState(stateName);
         }
      }

      public bool SetState(string stateName)
      {
         bool result = _provider.SetState(this, stateName);
         if (result)
         {
            ActiveStateChanged?.Invoke(this, EventArgs.Empty);
         }
         return result;
      }

      public event EventHandler ActiveStateChanged;
   }
}
