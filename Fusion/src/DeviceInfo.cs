namespace Fusion
{
    /// <summary>The serial number and settings packet number of an instrument.</summary>
    public class DeviceInfo : IDeviceInfo
    {
        public uint SerialNumber { get; set; }
        public uint PacketNumber { get; set; }
        public uint MinorPacketNumber { get; set; }

        public void Clear()
        {
            SerialNumber = 0;
            PacketNumber = 0;
            MinorPacketNumber = 0;
        }
    }
}
