/*
 * Holds a fixed description of a programming medium: its name, name extension, serial number,
 * medium type, and firmware and driver versions. All are set once by the constructor and exposed
 * read-only.
 */
namespace Fusion
{
    /// <summary>
    /// Describes the Programing  medium
    /// </summary>
    public class ProgMediumInfo : IProgMediumInfo
    {
        #region Fields
        private string _name;
        private string _nameExtention;
        private string _serialNumber;
        private ePRG_MEDIUM _mediumType;
        private string _firmwareVersion;
        private string _driverVersion;
        #endregion Fields

        #region Properties
        public string Name
        {
            get { return _name; }
        }

        public string NameExtention
        {
            get { return _nameExtention; }
        }

        public string SerialNumber
        {
            get { return _serialNumber; }
        }

        public ePRG_MEDIUM MediumType
        {
            get { return _mediumType; }
        }

        public string FirmwareVersion
        {
            get { return _firmwareVersion; }
        }

        public string DriverVersion
        {
            get { return _driverVersion; }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Four of the six parameters are strings, so swapping two of them in a call still compiles
        /// but stores the wrong values; every argument is stored as given, null included.
        /// </summary>
        public ProgMediumInfo (string name, string nameExtention, string serialNumber, 
                                ePRG_MEDIUM mediumType, string firmwareVersion, string driverVersion)
        {
            _name = name;
            _serialNumber = serialNumber;
            _mediumType = mediumType;
            _nameExtention = nameExtention;
            _firmwareVersion = firmwareVersion;
            _driverVersion = driverVersion;
        }
        #endregion Methods
    }
}
