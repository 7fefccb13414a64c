/*
 * Holds a device's identity: target name, version, revision, manufacturer, HI number, brand ID and
 * side, with helpers to clear, copy and test it. Equals compares name, version, manufacturer and
 * HI number exactly, and treats sides as matching when either one is Both, so revision and brand
 * ID never affect it. The static helpers unpack and pack a two-byte device ID. The low byte and
 * the low three bits of the high byte hold the HI number, and the upper five bits hold the brand
 * ID.
 */
namespace Fusion
{
    using System;
    using System.Linq;
    using System.Xml.Serialization;
using Belmerex.BaseTypes;

    public class HIIdentification : IHIIdentification, IEquatable<HIIdentification>
    {
        /// <summary>
        /// Width of the brand field in the high byte of a device ID, which agrees with the 0xF8
        /// mask and the shift by 3 used by the brand helpers.
        /// </summary>
        private const int BRAND_BITS = 5;

        #region Private fields
        protected string m_targetName;
        protected int m_targetVersion;
        protected int m_manifacturer;
        protected int m_HINumber;
        protected Belmerex.BaseTypes.BaseSide m_side;

        protected int m_targetRevision;
        protected int _brandID;
        #endregion

        #region Public properties
        // 01
        public string TargetName
        {
            get { return m_targetName; }
            set { m_targetName = value; }
        }

        // 09
        public int TargetVersion
        {
            get { return m_targetVersion; }
            set { m_targetVersion = value; }
        }

        // 10
        public int Manifacturer
        {
            get { return m_manifacturer; }
            set { m_manifacturer = value; }
        }

        // 11
        public int HINumber
        {
            get { return m_HINumber; }
            set { m_HINumber = value; }
        }

        // 12
        public  Belmerex.BaseTypes.BaseSide Side
        {
            get { return m_side; }
            set { m_side = value; }
        }

        public int TargetRevision
        {
            get { return m_targetRevision; }
            set { m_targetRevision = value; }
        }

        public int BrandID
        {

            get { return _brandID; }
            set { _brandID = value; }
        }
        #endregion


        #region Public methods

        public HIIdentification()
        {
            // Starts from an empty name, zero numbers and a null side, which isLeftSide and
            // isRightSide both report as false.
            Clear();
        }

        public HIIdentification(HIIdentification other)
        {
            m_targetName = other.TargetName;
            m_targetVersion = other.TargetVersion;
            m_manifacturer = other.Manifacturer;
            m_HINumber = other.HINumber;
            m_side = other.Side;

            m_targetRevision = other.TargetRevision;
            // Copies every field, including revision and brand ID, which Equals ignores; the side
            // is shared by reference rather than rebuilt.
            _brandID = other._brandID;

        }

        public void Clear()
        {
            m_targetName = "";
            m_targetVersion = 0;
            m_manifacturer = 0;
            m_HINumber = 0;
            m_side = null;
            m_targetRevision = 0;
            _brandID = 0;
        }

        public HIIdentification(string targetName, int targetVersion, int manifacturer, int HINumber, int brandId, Belmerex.BaseTypes.BaseSide side)
        {
            m_targetName = targetName;
            m_targetVersion = targetVersion;
            m_manifacturer = manifacturer;
            m_HINumber = HINumber;
            _brandID = brandId;
            m_side = side;
            // This constructor takes no revision, so the revision always starts at 0.
            m_targetRevision = 0;
        }

        public void SetSide(int side)
        {
            // 1 maps to Left and 2 maps to Right; any other value, including 0 or a negative one,
            // maps to Both.
            switch (side)
            {
                case 1:
                    m_side = Belmerex.BaseTypes.StrictSide.Left;
                    break;
                case 2:
                    m_side = Belmerex.BaseTypes.StrictSide.Right;
                    break;
                default:
                    m_side = Belmerex.BaseTypes.Side.Both;
                    break;

            }
        }

        public bool IsSameSide(HIIdentification hiIdentification)
        {
            bool isSameSide = false;

            // Both works as a wildcard, so the match isn't transitive: Left matches Both and Both
            // matches Right, but Left doesn't match Right.
            if (m_side == hiIdentification.m_side ||
                m_side == Belmerex.BaseTypes.Side.Both ||
                hiIdentification.m_side == Belmerex.BaseTypes.Side.Both)
            {
                isSameSide = true;
            }

            return isSameSide;
        }

        public void setLeftSide()
        {
            this.Side = Belmerex.BaseTypes.StrictSide.Left;
        }

        public bool isLeftSide()
        {
            bool _isLeftSide = false;

            // A null side counts as neither left nor right, while Both counts as left here and as
            // right in isRightSide.
            if (this.Side != null)
            {
                if (this.Side == Belmerex.BaseTypes.StrictSide.Left
                    || this.Side == Belmerex.BaseTypes.Side.Both)
                {
                    _isLeftSide = true;
                }
            }
            return _isLeftSide;
        }

        public void setRightSide()
        {
            this.Side = Belmerex.BaseTypes.StrictSide.Right;
        }

        public bool isRightSide()
        {
            bool _isRightSide = false;

            if (this.Side != null)
            {
                if (this.Side == Belmerex.BaseTypes.StrictSide.Right
                    || this.Side == Belmerex.BaseTypes.Side.Both)
                {
                    _isRightSide = true;
                }
            }
            return _isRightSide;
        }


        public bool Equals(HIIdentification Identification)
        {
            // Because sides are compared through IsSameSide, two identities differing only by Left
            // and Both are equal.
            if (m_targetName == Identification.m_targetName &&
                m_targetVersion == Identification.m_targetVersion &&
                m_manifacturer == Identification.m_manifacturer &&
                m_HINumber == Identification.m_HINumber &&
                IsSameSide(Identification))
            {
                return true;
            }
            return false;
        }
        #endregion Public methods
        #region public static methods

        public void CopyFrom(HIIdentification Identification)
        {
            // Overwrites all seven fields of this instance in place, like the copy constructor but
            // on an existing object.
            m_targetName = Identification.m_targetName;
            m_targetVersion = Identification.m_targetVersion;
            m_manifacturer = Identification.m_manifacturer;
            m_HINumber = Identification.m_HINumber;
            m_side = Identification.m_side;

            m_targetRevision = Identification.m_targetRevision;
            _brandID = Identification._brandID;
        }

        //
        // Extract HINumber from device_id like in BootLoader.
        //
        static internal int ExtractHINumber(byte[] device_id)
        {
            int hi_number = 0;

            byte mask = 0x7;

            // Device ID 1.
            byte device_id1 = (byte)(device_id[1] & mask);
            // Needs at least two bytes. For example, {0x34, 0x2A} gives 0x2A & 7 = 2, then 0x34 +
            // 2 * 0x100 = 564, so results range from 0 to 2047.
            hi_number = device_id[0] + (device_id1 * 0x100);

            return hi_number;
        }

        static internal int ExtractHINumber(int deviceID)
        {
            // Splits the int into its low byte and bits 8 to 15; any bits above 15 are dropped by
            // the byte cast.
            return ExtractHINumber(new byte[] { (byte)(deviceID & 0xff), (byte)(deviceID >> 8) });
        }

        //
        // Extract BrandID from device_id like in BootLoader.
        //
        static internal int ExtractBrandID(byte[] device_id)
        {
            int brand = 0;
            byte mask = 0x00;

            mask = 0xF8;//1111 1000
            byte device_id1 = (byte)(device_id[1] & mask);
            // For example, a high byte of 0x2A masks to 0x28 and shifts to 5, so brands range from
            // 0 to 31.
            brand = device_id1 >> 3;

            return brand;
        }

        static internal int ExtractBrandID(int deviceID)
        {
            return ExtractBrandID(new byte[] { (byte)(deviceID & 0xff), (byte)(deviceID >> 8) });
        }

        //
        // Merge brand id and hi_number together for write.
        //
        static internal byte[] MergeBrandAndHiNumber(int brandId, int HInumber)
        {
            byte[] mergeResult = new byte[2];

            // For example, brand 5 and HI number 564 give a low byte of 52 (0x34) and val2 = 2.
            // The brand shifts to 0x28, so the high byte becomes 0x2A, and the extract helpers
            // turn this back into 564 and 5.
            int val1 = HInumber % 256;
            int val2 = HInumber / 256;

            int brandMask = brandId << 3;

            mergeResult[0] = (byte)val1;
            // Only HI numbers from 0 to 2047 and brands from 0 to 31 round-trip, because larger
            // values overlap the other field in the high byte or are cut off by the byte cast.
            mergeResult[1] = (byte)(val2 | brandMask);

            return mergeResult;
        }
        #endregion Public Static methods

    }
}
