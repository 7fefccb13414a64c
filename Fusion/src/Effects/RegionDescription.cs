/*
 * Holds one region's fixed description, including its effect, map and region names, on-chip and
 * formula flags, type, control index and RAM and EEPROM Region handles, together with a few
 * mutable flags for change tracking. RegionMap folds the flags of one or more RegionDescriptions
 * into a summary. The first description passed to the RegionMap constructor sets the summary. Each
 * later description is passed to Update, which can only turn IsFormula and HasOffChip from false
 * to true. Because of this, the order of the descriptions changes nothing but the RegionType,
 * which always comes from the first one.
 */
using Belmerex.Lego2mm2;
using Belmerex.Lego2mm2.MemoryDesign;
using Belmerex.Lego2mm2.MemoryDesign.MapDescription;
using Fusion.Effects;

namespace Fusion.Effects
{
    public class RegionDescription
    {
        /// <summary>
        /// All m_ fields are set once in the constructor and are only exposed through getters, so
        /// they never change after construction.
        /// </summary>
        string m_effectName;
        int m_effectNumber;
        string m_regionMapName;
        string m_regionName;
        int m_regionNumber;
        bool m_isOnChip;
        bool m_isFormula;
        eRegionType m_regionType;
        int m_controlIndex;
        Region m_ramRegion;
        Region m_ramWriteRegion;        
        Region m_eepromRegion;
        Region m_eepromRegionSimul;
        Region m_eepromRegionCompare;

        /// <summary>
        /// These three fields are the only mutable state. Callers change them through the setters,
        /// and ClearChekFlags resets the two flags.
        /// </summary>
        bool _changesChecked;
        bool _changesDetected;
        string _settingsName;

        public string EffectName
        {
            get { return m_effectName; }
        }
        public int EffectNumber
        {
            get { return m_effectNumber; }
        }
        public string RegionMapName
        {
            get { return m_regionMapName; }
        }
        public string RegionName
        {
            get { return m_regionName; }
        }        
        public int RegionNumber
        {
            get { return m_regionNumber;  }
        }
        public bool IsOnChip
        {
            get { return m_isOnChip; }
        }
        public bool IsFormula
        {
            get { return m_isFormula; }
        }
        public eRegionType RegionType
        {
            get { return m_regionType; }
        }
        public int ControlIndex
        {
            get { return m_controlIndex;  }
        }
        public Region RamRegion
        {
            get { return m_ramRegion; }
        }
        public Belmerex.Lego2mm2.Region RamWriteRegion
        {
            get { return m_ramWriteRegion;  }
        }
        public Region EepromRegion
        {
            get { return m_eepromRegion;  }
        }        
        public Region EepromRegionSimul
        {
            get { return m_eepromRegionSimul;  }
        }
        public Region EepromRegionCompare
        {
            get { return m_eepromRegionCompare;  }
        }

        public bool ChangesChecked
        {
            get { return _changesChecked;  }
            set { _changesChecked = value; }
        }

        public bool ChangesDetected
        {
            get
            {
                return _changesDetected;
            }
            set
            {
                _changesDetected = value;
            }
        }

        public string SettingsName
        {
            get
            {
                return _settingsName;
            }
            set
            {
                _settingsName = value;
            }
        }

        public RegionDescription(string effectName, int effectNumber, 
            string regionMapName, string regionName,
            bool isOnChip, bool isFormula, eRegionType regionType, 
            int controlIndex, Region ramRegion, Region ramWriteRegion,
            Region eepromRegion, Region eepromRegionSimul, Region eepromRegionCompare, string settingsName)
        {
            m_effectName = effectName;
            m_effectNumber = effectNumber;
            m_regionMapName = regionMapName;
            m_regionName = regionName;
            // RegionNumber is not a constructor argument. It comes only from the simulation EEPROM
            // region: it is -1 when eepromRegionSimul is null, and otherwise it is that region's
            // L2PRegion.RegionNo, whatever the other Region arguments are.
            m_regionNumber = -1;
            if (eepromRegionSimul != null)
                m_regionNumber = eepromRegionSimul.L2PRegion.RegionNo;
            m_isOnChip = isOnChip;
            m_isFormula = isFormula;
            m_regionType = regionType;
            m_controlIndex = controlIndex;
            m_ramRegion = ramRegion;
            m_ramWriteRegion = ramWriteRegion;
            m_eepromRegionSimul = eepromRegionSimul;
            m_eepromRegion = eepromRegion;
            m_eepromRegionCompare = eepromRegionCompare;

            _settingsName = settingsName;
            // A new description starts in the same state that ClearChekFlags restores: not checked
            // and no changes detected.
            _changesChecked = false;
            _changesDetected = false;
        }

        /// <summary>
        /// Resets only the two change flags. SettingsName and all the fixed fields keep their
        /// values.
        /// </summary>
        public void ClearChekFlags()
        {
            _changesChecked  = false;
            _changesDetected = false; 
        }
    }

    /// <summary>
    /// A RegionMap is a set of data that together are loaded into the target hearing instrument
    /// as one operation.
    /// 
    /// Is is be based on #REAP regions in PSL programs, single regions and may be based
    /// upon a number of regions residing in different functionblocks.
    /// 
    /// Can also be based on the control index.
    /// If the control index is applied more RegionMaps can have the same region number and different
    /// regions will be combined into a new RegionMap based on the control index values.
    /// </summary>
    public class RegionMap
    {
        #region Public properties
        /// <summary>
        /// Summary flags gathered over every description fed to this map. They are protected, so
        /// derived classes can also change them.
        /// </summary>
        protected bool _isFormula;
        protected bool _hasOffChip;
        protected eRegionType _regionType;

        public eRegionType RegionType
        {
            get { return _regionType;  }
        }

        public bool IsFormula
        {
            get { return _isFormula; }
        }

        public bool HasOffChip
        {
            get { return _hasOffChip; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Seeds the summary from the first description. HasOffChip is true when that description
        /// is not on chip.
        /// </summary>
        internal RegionMap(RegionDescription RD)
        {
            _regionType = RD.RegionType;
            _isFormula = RD.IsFormula;
            _hasOffChip = (! RD.IsOnChip); 
        }
        #endregion
        
        #region Methods
        /// <summary>
        /// Each flag sticks once it is true. For example, a map built from an on-chip, non-formula
        /// description has HasOffChip false. An off-chip description passed here sets it true, and
        /// a later on-chip description leaves it true. RegionType is never updated.
        /// </summary>
        internal void Update(RegionDescription RD)
        {
            if (RD.IsFormula)
                _isFormula = true;
            if (! RD.IsOnChip)
                _hasOffChip = (! RD.IsOnChip);
        }
 
        #endregion
    }
}
