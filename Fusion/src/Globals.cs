namespace Fusion
{
    /// <summary>
    /// Globals variables for Fusion DLL
    /// </summary>
     internal static class Globals
    {
        #region DEBUG variable

        /// <summary>
        /// Determines which log operations are enabled.
        /// </summary>
        public static eLOG_FLAGS LogFlags =
            // Log all exceptions
            eLOG_FLAGS.EXCEPTIONS |
            // Log all RAM writes
            eLOG_FLAGS.WRITE_RAM |
            // Log all RAM reads
            eLOG_FLAGS.READ_RAM |
            // Log all EEPROM writes
            eLOG_FLAGS.WRITE_EEPROM |
            // Log all EEPROM reads
            eLOG_FLAGS.READ_EPROM |
            // Log all PIF commands
            eLOG_FLAGS.PIF_COMMAND |
            // Log debug information for method ApplyChanges
            eLOG_FLAGS.DEBUG_APPLY_CHANGES |
            // Log general debug information. Not connected to a method
            // but spread around in the code.
            eLOG_FLAGS.DEBUG_GENERAL;
        #endregion DEBUG variables end
    }
}
