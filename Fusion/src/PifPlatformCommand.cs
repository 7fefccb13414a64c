namespace Fusion
{
    /// <summary>The firmware codes of the PIF platform commands; a chip whose firmware uses other codes sets them in its subclass.</summary>
    public class PifPlatformCommand
    {
        protected int _RESET_STREAMING = 0x21;

        public int RESET_STREAMING => _RESET_STREAMING;

        /// <summary>The name of a command code, for the log.</summary>
        public string GetName(int command) => command == _RESET_STREAMING ? "RESET_STREAMING" : "0x" + command.ToString("X2");
    }
}
