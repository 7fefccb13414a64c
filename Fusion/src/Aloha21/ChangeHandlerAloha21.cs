using System.Collections.Generic;
using Evvonex.Common;
using Belmerex.Lego2mm2;

namespace Fusion.Aloha21
{
    /// <summary>
    /// Change handling for this generation. Its only change is to keep the startup connected state
    /// active at all times.
    /// </summary>
    public class ChangeHandlerAloha21: ChangeHandler
    {
        private Aloha21Chip AlohaChip
        {
            get { return _fusionChip as Aloha21Chip; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="fusionChip">Implements the basic Fusion chip class</param>
        public ChangeHandlerAloha21(FusionChip fusionChip)
            : base(fusionChip)
        {
        }

        /// <summary>
        /// This stub give a new front end layer the possibility to populate a list of the definite
        /// connected state effect which should be switched to connected state all the time and not
        /// overwritten be fitting layer connected state.
        /// </summary>
        protected override List<string> GetPersistentConnectedStateEffects()
        {
            // The startup connected state stays on throughout fitting and is never overwritten by
            // the fitting layer's connected state handling.
            return new List<string>() { "StartupConnectedstate" };
        }
    }
}
