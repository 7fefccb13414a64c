using Evvonex.Common;
using Fusion.Effects;
using Fusion.Mapping;

namespace Fusion
{
    /// <summary>
    /// Accoustics functionality; adds nothing beyond tagging itself with the ACCOUSTICS function ID
    /// so effect building can target it.
    /// </summary>
    public class Accoustics : ChipFunctionality, IAccoustics
    {
        /// <summary>
        /// Constructor for the Accoustics class.
        /// </summary>
        /// <param name="fusionChip">The calling FusionChip that is part of this Accoustics (ChipFunctionalityHandler).</param>
        public Accoustics(FusionChip fusionChip) : base(fusionChip)
        {
            // Set the correct functionality ID for this funcionality.
            FunctionID = eCHIP_FUNCTIONALITY.ACCOUSTICS;
        }
    }
}
