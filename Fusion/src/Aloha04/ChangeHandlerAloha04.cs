namespace Fusion.Aloha04
{
    using System.Collections.Generic;

    /// <summary>
    /// Class of Change Handler for ALOHA04 chip
    /// </summary>
    public class ChangeHandlerAloha04 : ChangeHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeHandlerAloha04"/> class. Constructor.
        /// </summary>
        /// <param name="fusionChip">
        /// the parameter </param>
        public ChangeHandlerAloha04(FusionChip fusionChip) : base(fusionChip)
        {
        }

        /// <summary>
        /// Gets the chip as Aloha04 chip, or null if it is of another type.
        /// </summary>
        private Aloha04Chip AlohaChip
        {
            get { return this._fusionChip as Aloha04Chip; }
        }

        /// <summary>
        /// Get Persistent Connected State Effects
        /// </summary>
        /// <returns>
        /// List of Persistent Effect Names
        /// </returns>
        protected override List<string> GetPersistentConnectedStateEffects()
        {
            // StartupConnectedstate is the only effect treated as persistent in the connected
            // state for this chip.
            return new List<string>()
            {
            "StartupConnectedstate",
            };
        }
    }
}
