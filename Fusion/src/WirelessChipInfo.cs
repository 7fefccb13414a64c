namespace Fusion
{
    /// <summary>
    /// Announces information about the detected wireless chips.
    /// </summary>
    public class WirelessChipInfo : IWirelessChipInfo
    {
        #region Fields
        private long _wirelessChipID;
        private int _vendorID;
        private eSIDE _side;
        #endregion Fields

        #region Properties
        /// <summary>
        /// Returns Wireless Chip ID number
        /// </summary>
        public long WirelessChipID
        {
            get { return _wirelessChipID; }
        }

        /// <summary>
        /// Vendor ID of the wireless chip
        /// </summary>
        public int VendorID
        {
            get { return _vendorID; }
        }

        /// <summary>
        /// Hearing aid side to which the wireless chip belongs
        /// </summary>
        public eSIDE Side
        {
            get { return _side; }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="wirelessChipID">Wireless chip ID</param>
        /// <param name="vendorID">Vendor ID</param>
        /// <param name="side">Side</param>
        internal WirelessChipInfo(long wirelessChipID, int vendorID, eSIDE side)
        {
            _wirelessChipID = wirelessChipID;
            _vendorID = vendorID;
            _side = side;
        }
        #endregion Methods
    }
}
