// Stand-in for Belmerex.Lego2mm2.Core.ChipID, part of the core types of the programming device library (chip identification, device information, error layers).

namespace Belmerex.Lego2mm2.Core
{
    public class ChipID
    {
        public int ChipFamily { get; set; }
        public int IDSegmentNumber { get; set; }
    }
}
