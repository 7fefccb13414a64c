using System;
using System.Collections.Generic;
using Belmerex.Lego2mm2;
using Fusion.Effects;
using Evvonex.Common;

namespace Fusion.Aloha23
{

    //Half of the HI
    // ##############

    #region class ChangeHandlerAloha23

    public class ChangeHandlerAloha23 : ChangeHandler
    {
        private Aloha23Chip AlohaChip { get { return (_fusionChip as Aloha23Chip); } }

        public ChangeHandlerAloha23(FusionChip fusionChip)
              : base(fusionChip)
        {
        }

        /// <summary>
        /// Gets persistent connected state effects for aloha (probaly only Aloha), that are not handled by any other Effect class
        /// but are set within the Chip-Profile, "EFFECT_TYPE - Commands"
        /// </summary>
        /// <returns>List of effect names considered as persistent connected state effects.</returns>
        protected override List<string> GetPersistentConnectedStateEffects()
        {
            // StartupConnectedstate is kept as a persistent connected-state effect even though no
            // other effect class handles it.
            return new List<string>()
            {
                "StartupConnectedstate"
            };
        }
    }

    #endregion ChangeHandlerAloha23
}
