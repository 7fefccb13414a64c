using Fusion;
using System.Collections.Generic;

namespace Fusion.Effects
{
    /// <summary>
    /// this class is an abstract class which is used as a base for other code effect functionality.
    /// 
    /// it's purpose is hence to hold common strictly necessary code, defining the initializer and some members.
    /// </summary>
    public abstract class EffectFunctionalityFusion
    {
        protected Dictionary<string, EffectInfo> _effectFunctionality;
        public abstract int Initialize();

        public EffectFunctionalityFusion(Dictionary<string, EffectInfo> effectFunctionality)
        {
            // The caller's dictionary is shared, not copied.
            _effectFunctionality = effectFunctionality;
            // Runs before the derived constructor body, so fields set there are still default
            // here; the returned int is discarded.
            Initialize();
        }

        ~EffectFunctionalityFusion()
        {
        }

    }

}
