/*
 * Supplies the ALOHA22 change handler, which keeps the ChangeHandler behaviour and returns a new
 * list naming "StartupConnectedstate" as its persistent connected-state effect.
 */
using System;
using System.Collections.Generic;

namespace Fusion.Aloha22
{
    public class ChangeHandlerAloha22:ChangeHandler
    {
        private Aloha22Chip AlohaChip { get { return this._fusionChip as Aloha22Chip; } }
                
        public ChangeHandlerAloha22(FusionChip fusionChip):base(fusionChip)
        {
        }

        protected override List<String> GetPersistentConnectedStateEffects()
        {
            return new List<string>() { "StartupConnectedstate" };
        }

    }
}
