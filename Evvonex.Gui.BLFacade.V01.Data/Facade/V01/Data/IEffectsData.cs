using System.Collections.Generic;

namespace Evvonex.Gui.BLFacade.V01.Data
{
   /// <summary>The effects (named settings with states) of an instrument or a slot side, by name.</summary>
   public interface IEffectsData : IBaseData
   {
      IEffectInternal this[string effectName] { get; }
      bool Has(string effectName);
   }
}
