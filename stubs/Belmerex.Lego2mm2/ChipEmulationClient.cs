// Stand-in for ChipEmulationCln, the client of an external chip emulator program. No emulator runs here:
// EmulationIsRunning() is true only when the environment variable CHIP_EMULATION_RUNNING is "1".
using System;

namespace ChipEmulationCln
{
    public class ChipEmulationClient
    {
        public static bool EmulationIsRunning() => System.Environment.GetEnvironmentVariable("CHIP_EMULATION_RUNNING") == "1";
        static Exception NotRunning() => new InvalidOperationException("No chip emulator is running");
        public void Open(eSIDE side) { if (!EmulationIsRunning()) throw NotRunning(); }
        public void Connect(eSIDE side) { if (!EmulationIsRunning()) throw NotRunning(); }
        public void Disconnect(eSIDE side) { }
        public void Close() { }
        public string ReadEeprom(eSIDE side) => throw NotRunning();
        public void WriteEeprom(eSIDE side, string xmlSettings) => throw NotRunning();
        public string ReadRam(eSIDE side) => throw NotRunning();
        public void writeRam(eSIDE side, string xmlSettings) => throw NotRunning();
        public void PIFCommand(eSIDE side, byte opcode, byte[] data) => throw NotRunning();
        public string SwapHi(eSIDE side) => throw NotRunning();
    }
}
