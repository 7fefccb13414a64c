/*
 * Adds three Aloha 2.3 effect state name strings to the shared Fusion.Effects.EffectStateNames
 * constants.
 */
#region using ...
#endregion 

namespace Fusion.Aloha23
{
    class EffectStateNames : Fusion.Effects.EffectStateNames
    {
        //-------------- Public Variables --------------//
    	public const string RESIDENT_SERIAL_NUMBER  = "Resident_Serial_Number";
        public const string CONNECTED_LED = "Connected_LED";
        public const string TECHPROGS_DISABLED = "TechProgs_Disabled";
    }
}
