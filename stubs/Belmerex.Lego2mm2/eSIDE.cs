// Stand-in for ChipEmulationCln.eSIDE, part of the chip emulator client ChipEmulationCln.
using System;

namespace ChipEmulationCln
{
    public enum eSIDE { left, right }
}
