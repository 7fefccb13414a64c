// Stand-in for Belmerex.Lego2mm2.Core.DeviceInformation, part of the core types of the programming device library (chip identification, device information, error layers).

namespace Belmerex.Lego2mm2.Core
{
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
