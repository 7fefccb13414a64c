// Stand-in for Belmerex.Lego2mm2.Core: the chip identification and device information that the programming device
// reads from an instrument, and the layers that report errors.
namespace Belmerex.Lego2mm2.Core
{
    public enum LayerCode { CHIPFLOW, FLASHTARGCFG, MEDIUM }

    public class ChipID
    {
        public int ChipFamily { get; set; }
        public int IDSegmentNumber { get; set; }
    }

    public class DeviceInformation
    {
        public string CoreTarget { get; set; }
        public int CoreVersion { get; set; }
        public int CoreRevision { get; set; }
        public byte[] FamilyId { get; set; }
        public int ManufacturerId { get; set; }
        public long SerialNo { get; set; }
        public int Side { get; set; }
    }
}
