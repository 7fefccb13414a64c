/*
 * Binds one region description to the program number and environment type of the effect that owns
 * it, and moves that region's settings between the simulated EEPROM region, the compare region,
 * the chip EEPROM region and the RAM and RAM-write regions. A region with a settings name has its
 * expected values loaded into the compare region by ChipSettings.Initialize, usually after the
 * compare layout is marked invalid. Region assignment goes through the chip's effect mapping,
 * keyed by region type, control index, program number and environment type. HasChanged caches its
 * outcome in the description's ChangesChecked and ChangesDetected flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Belmerex.Lego2mm2;
using attribute = Belmerex.Lego2mm2.Attribute;

namespace Fusion.Effects
{
    internal class RegionSettings : IEquatable<RegionSettings>
    {
        #region Protected fields
        protected RegionDescription _RD;        // Reference to RegionDescription describing this RegionSettings
        protected int _progNumber;              // Valid for OVERALL_PROGRAM, PROG_SPECIFIC and ENVIRONMENT
        protected eENVIRONMENT_TYPE _environmentType;   // Valid for OVERALL_ENVIRONMENT and ENVIRONMENT_SPECIFIC
        protected FusionChip _fusionChip;
        protected Effect _effect;
        #endregion // Protected fields
        
        
        #region Internal properties
        internal RegionDescription RD { get { return _RD; } }
        #endregion // Internal properties


        /// <summary>
        /// A program owner supplies its program number; an environment owner supplies its
        /// environment type and the number of the program holding it; any other owner keeps -1 and
        /// SPEECH, which are still passed to the mapping calls.
        /// </summary>
        internal RegionSettings(EffectState effectState, RegionDescription RD)
        {
            _effect = effectState.OwnerEffect;
            _progNumber = -1;
            _environmentType = eENVIRONMENT_TYPE.SPEECH;  // This is default setting 
            _fusionChip  = _effect.OwnerChipFunctionality.ParentFusionChip;
            
            if (_effect.OwnerChipFunctionality.FunctionID == eCHIP_FUNCTIONALITY.PROGRAM)
            {
                 _progNumber = ((Programs)_effect.OwnerChipFunctionality).ProgramNumber;
            }
            if (_effect.OwnerChipFunctionality.FunctionID == eCHIP_FUNCTIONALITY.ENVIRONMENT)
            {
                _environmentType = ((Environment)_effect.OwnerChipFunctionality).EnvironmentType;
                _progNumber = ((Environment)_effect.OwnerChipFunctionality).Program.ProgramNumber;
            }
            _RD = RD;
        }

        #region Internal methods
        // Makes current region in chip or in simulation
        internal void DoAssignRegion(eMEMORY_TYPE memoryType)
        {
            DoAssignRegion(_RD, memoryType);
        }

        /// <summary>
        /// RAM with a settings name works on the compare layout and compare region; every other
        /// case uses the simulated layout and simulated region. If that layout exists, the compare
        /// layout is marked invalid, and an off-chip region with a settings name gets its named
        /// settings loaded into the chosen region.
        /// </summary>
        internal void DoAssignRegion(RegionDescription RD, eMEMORY_TYPE memoryType)
        {
            LogicalEepromLayout eepromRegion;
            Region region;
            if (memoryType == eMEMORY_TYPE.RAM && RD.SettingsName != "")
            {
                eepromRegion = _fusionChip.EepromCompare;
                region = RD.EepromRegionCompare;
            }
            else
            {
                eepromRegion = _fusionChip.EepromSimul;
                region = RD.EepromRegionSimul;
            }

            if (eepromRegion != null)
            {
                _fusionChip.EepromCompare.SetInvalid(); // Settings should be read by Chipmodel
                if (!RD.IsOnChip && eepromRegion != null)
                {
                    // Model and XML comparison
                    if (RD.SettingsName != "")
                    {
                        (_fusionChip.IChipSettings as ChipSettings).Initialize(region, RD.SettingsName);
                    }
                }
            }
            // Only EEPROM sends the assignment to the mapping, and then the chosen layout is the
            // simulated one.
            if (memoryType == eMEMORY_TYPE.EEPROM)
            {
                _fusionChip.EffectMappingToFusion.AssignRegion(eepromRegion, RD.RegionType, RD.ControlIndex, RD.RegionNumber, _progNumber, _environmentType);
            }
        }


        /// <summary>
        /// Copies expected values toward RAM-write: the compare region when a settings name exists,
        /// else the simulated region. An on-chip region asks the real chip to move it from EEPROM
        /// to RAM, and in simulation copies it locally into RAM-write and writes RAM; an off-chip
        /// region always takes the local copy.
        /// </summary>
        internal void MakeRegionAudibleOnly()
        {
            Region compareRegion;
            if (_RD.SettingsName != "")
            {
                compareRegion = _RD.EepromRegionCompare;
            }
            else
            {
                compareRegion = _RD.EepromRegionSimul;
            }

            if (_RD.IsOnChip)
            {
                MakeOnChipRegionAudible(compareRegion);
                if (_fusionChip.Simulation)
                {
                    MakeRegionAudible(_RD.RamWriteRegion, compareRegion);
                }
            }
            else
            {
                MakeRegionAudible(_RD.RamWriteRegion, compareRegion);
            }
        }

        /// <summary>
        /// Follows the same split as MakeRegionAudibleOnly but copies from the simulated region
        /// into the RAM region. An off-chip region with a settings name instead pushes its values
        /// into RAM-write through AudibleRegionSettings and then writes RAM; without a settings
        /// name it takes the on-chip path, which does nothing in simulation.
        /// </summary>
        internal void MakeRegionAudible()
        {
            if (_RD.IsOnChip)
            {
                MakeOnChipRegionAudible(_RD.EepromRegionSimul);
                if (_fusionChip.Simulation)
                {
                    MakeRegionAudible(_RD.RamRegion, _RD.EepromRegionSimul);
                }
            }
            else
            {
                if (_RD.SettingsName != "")
                {
                    AttributeList attributeList = new AttributeList();
                    attributeList.Clear();
                    AudibleRegionSettings(attributeList, true, eMEMORY_TYPE.RAM);
                    _fusionChip.WriteRam();
                }
                else
                {
                    MakeOnChipRegionAudible(_RD.EepromRegionSimul);
                }
            }
        }

        /// <summary>
        /// Other region types ask the mapping which region number is assigned. For example, if the
        /// mapping gives 3 and this region is 3, the result is CURRENT_REGION; an off-chip,
        /// non-formula region then drops back to NOT_CURRENT unless IsCurrentSetting finds its
        /// simulated and expected values equal, which gives CURRENT_REGION_AND_SETTINGS.
        /// </summary>
        internal eCURRENT_STATE IsCurrentRegion()
        {
            eCURRENT_STATE currentState = eCURRENT_STATE.NOT_CURRENT;
            int regionNumber = -1;
            // A MISC region takes its own number, so it always passes the number test below.
            if (_RD.RegionType == eRegionType.MISC)
            {
                regionNumber = _RD.RegionNumber;
            }
            else
            {
                _fusionChip.EffectMappingToFusion.GetCurrentAssignedRegion(_RD.RegionType, _RD.ControlIndex, out regionNumber, _progNumber, _environmentType);
            }

            if (regionNumber == _RD.RegionNumber)
            {
                currentState = eCURRENT_STATE.CURRENT_REGION;
            }

            // Testing whether settings are identical in simulation and On Chip region
            if (currentState == eCURRENT_STATE.CURRENT_REGION && !_RD.IsOnChip && !_RD.IsFormula)
            {
                currentState = eCURRENT_STATE.NOT_CURRENT;
                if (IsCurrentSetting())
                {
                    currentState = eCURRENT_STATE.CURRENT_REGION_AND_SETTINGS;
                }
            }

            return currentState;
        }

        /// <summary>
        /// Combines the mapping's assignment-change flags with one value flag for this region's
        /// type when its settings differ. An off-chip region compares its settings only while
        /// ChangesChecked is unset; otherwise it reuses the ChangesDetected value stored in the
        /// shared description.
        /// </summary>
        internal eCHANGES_DETECTED HasChanged()
        {
            eCHANGES_DETECTED result = eCHANGES_DETECTED.NO_CHANGE;
            bool hasChanged = false;

            if (!_RD.IsOnChip)
            {
                hasChanged = _RD.ChangesDetected;
            }
            // The mapping flags are added for on-chip regions too.
            result |= _fusionChip.EffectMappingToFusion.CheckChangesRegionAssignment(_RD.RegionType, _RD.ControlIndex, _progNumber,
                _environmentType);

            if (!_RD.IsOnChip)  // Not for on chip regions
            {
                if (!_RD.ChangesChecked)
                {
                    // Compares the simulated values against the region's EEPROM values.
                    hasChanged = SettingsHaveChanged(_RD.EepromRegion);
                }
                _RD.ChangesChecked = true;
                _RD.ChangesDetected = hasChanged;
                if (hasChanged)
                {
                    // A region type other than these four adds no value flag, but the detected
                    // change is still stored above.
                    switch (_RD.RegionType)
                    {
                        case eRegionType.FIXED:
                            result |= eCHANGES_DETECTED.FIXED_VALUE;
                            break;
                        case eRegionType.MODE:
                            result |= eCHANGES_DETECTED.MODE_VALUE;
                            break;
                        case eRegionType.MISC:
                            result |= eCHANGES_DETECTED.MISC_VALUE;
                            break;
                        case eRegionType.PROG:
                            result |= eCHANGES_DETECTED.PROG_VALUE;
                            break;
                    }
                }
            }
            return result;
        }

        internal bool IsOffChip() {
            return !_RD.IsOnChip;
        }

        internal bool HasOffChipSettings()
        {
            return RD.SettingsName != "";
        }

        internal bool IsFormula()
        {
            return _RD.IsFormula;
        }

        /// <summary>
        /// Picks a destination region and a read region, hands both to
        /// XmlSettings.GetRegionSettings and returns its result. Without a settings name both are
        /// the RAM region for RAM or the simulated region for EEPROM. With one, the compare region
        /// is reloaded and read, and for a non-formula EEPROM request it is the destination as
        /// well.
        /// </summary>
        internal int GetRegionSettings(XmlSettings xmlStateSettings, eMEMORY_TYPE memoryType)
        {
            Region readRegion;

            Region destRegion;
            if (memoryType == eMEMORY_TYPE.RAM)
            {
                destRegion = RD.RamRegion;
            }
            else
            {
                destRegion = RD.EepromRegionSimul;
            }

            if (RD.SettingsName != "")
            {
                _fusionChip.EepromCompare.SetInvalid();
                (_fusionChip.IChipSettings as ChipSettings).Initialize(RD.EepromRegionCompare, RD.SettingsName);
                readRegion = RD.EepromRegionCompare;
                if (!RD.IsFormula && memoryType == eMEMORY_TYPE.EEPROM)
                {
                    destRegion = RD.EepromRegionCompare;
                }
            }
            else
            {
                readRegion = destRegion;
            }
           
            int result = xmlStateSettings.GetRegionSettings(destRegion, readRegion, true);
            return result;
        }
        /// <summary>
        /// Returns 0 without calling XmlSettings for an on-chip region. Otherwise the destination
        /// is RAM-write for RAM or the simulated region for EEPROM.
        /// </summary>
        internal int SetRegionSettings(XmlSettings xmlStateSettings, eMEMORY_TYPE memoryType)
        {
            
                int result = 0;
                
                Region destRegion;
                if (memoryType == eMEMORY_TYPE.RAM)
                {
                    destRegion = RD.RamWriteRegion;
                }
                else
                {
                    destRegion = RD.EepromRegionSimul;
                }
                
                if (!RD.IsOnChip) // Not for on chip regions
                {
                    Region readRegion;
                    if (!RD.IsOnChip && RD.SettingsName != "")
                    {

                        _fusionChip.EepromCompare.SetInvalid(); // Settings should be read again by Chipmodel
                        (_fusionChip.IChipSettings as ChipSettings).Initialize(RD.EepromRegionCompare, RD.SettingsName);
                        // The read region is the freshly reloaded compare region when a settings
                        // name exists, else the simulated region.
                        readRegion = RD.EepromRegionCompare;
                    }
                    else
                    {
                        readRegion = RD.EepromRegionSimul;
                    }
                    result = xmlStateSettings.SetRegionSettings(destRegion, readRegion, true);
                }
                return result;
        }

        /// <summary>
        /// Reads or applies attribute values through the chip's RegionAttributes. The target is the
        /// simulated region when simulationRegion is true, else the chip EEPROM region.
        /// </summary>
        internal void EEPROMRegionAttributes(AttributeList attributeList, bool validOnly, bool write,
            bool simulationRegion)
        {
            _fusionChip.EepromCompare.SetInvalid(); // Settings should be read again by Chipmodel

            
            Region srcRegionSetting;
            if (!RD.IsOnChip && RD.SettingsName != "")
            {
                (_fusionChip.IChipSettings as ChipSettings).Initialize(RD.EepromRegionCompare, RD.SettingsName);
                srcRegionSetting = RD.EepromRegionCompare;
            }
            else
            {
                // Regions without off-chip settings use the simulated region as source, and when
                // reading they ignore validOnly.
                srcRegionSetting = RD.EepromRegionSimul;
                if (!write)
                {
                    validOnly = false;
                }
            }

            if (simulationRegion)
            {
                _fusionChip.RegionAttributes(_RD.EepromRegionSimul, srcRegionSetting, attributeList, validOnly, write);
            }
            else
            {
                _fusionChip.RegionAttributes(_RD.EepromRegion, srcRegionSetting, attributeList, validOnly, write);
            }
        }

        
        /// <summary>
        /// Writing targets RAM-write and reading targets RAM. When writing, a formula region with
        /// an EEPROM source first gets its writable values copied into RAM-write, and a non-formula
        /// region copies the compare region into RAM-write. When reading, the source is the
        /// reloaded compare region for an off-chip region with a settings name, else the simulated
        /// region.
        /// </summary>
        internal void AudibleRegionSettings(AttributeList attributeList, bool write, eMEMORY_TYPE sourceLayout)
        {
            Region destRegionSetting;
            Region srcRegionSetting;
            
            if (write)
            {
                destRegionSetting = RD.RamWriteRegion;
            }
            else
            {
                destRegionSetting = RD.RamRegion;
            }

            if (write)
            {
                // Will only get to here if region is identical or currently selected region in chip
                srcRegionSetting = RD.RamWriteRegion;  
                if (RD.SettingsName != "")
                {
                    (_fusionChip.IChipSettings as ChipSettings).Initialize(RD.EepromRegionCompare, RD.SettingsName);
                    srcRegionSetting = RD.EepromRegionCompare;
                }
                if (RD.IsFormula)
                {
                    if (sourceLayout == eMEMORY_TYPE.EEPROM)
                    {
                        CopySettingsToChip(eMEMORY_TYPE.RAM);
                    }
                    if (sourceLayout == eMEMORY_TYPE.RAM)
                    {
                        if (write)
                        {
                            RD.RamWriteRegion.CopyFrom(RD.RamWriteRegion, true);
                        }
                        else
                        {
                            RD.RamWriteRegion.CopyFrom(RD.RamRegion, true);
                        }
                    }
                }
                else
                {
                    RD.RamWriteRegion.CopyFrom(RD.EepromRegionCompare, true);
                }
            }
            else
            {
                if (!RD.IsOnChip && RD.SettingsName != "")
                {
                    (_fusionChip.IChipSettings as ChipSettings).Initialize(RD.EepromRegionCompare, RD.SettingsName);
                    srcRegionSetting = RD.EepromRegionCompare;
                }
                else
                {
                    srcRegionSetting = RD.EepromRegionSimul;
                }
                
            }
            // RegionAttributes gets true for both of its flags whatever the write argument; write
            // only picks the regions.
            _fusionChip.RegionAttributes(destRegionSetting, srcRegionSetting, attributeList, true, true);
            _fusionChip.EepromCompare.SetInvalid(); // Settings should be read again by Chipmodel
        }
    

        internal void CopyRegionFrom(RegionSettings RSFrom)
        {
            // Copies the settings through their XML representation.

            String newState = RSFrom._fusionChip.IChipSettings.GetXMLSettings(RSFrom.RD.RegionName, eMEMORY_TYPE.EEPROM);
            // The XML is taken from the source's chip by region name and applied to this region's
            // chip, both as EEPROM settings; no region assignment is copied.
            _fusionChip.IChipSettings.SetXMLSettings(newState, eMEMORY_TYPE.EEPROM);
        }


        /// <summary>
        /// The region assignment for this type, control index, program and environment goes to the
        /// chip first, then the writable settings go into the chip EEPROM region.
        /// </summary>
        internal void CopyToChip()
        {
            _fusionChip.EffectMappingToFusion.CopyRegionAssignmentToChip(_RD.RegionType, _RD.ControlIndex, _progNumber, _environmentType);
            
            CopySettingsToChip(eMEMORY_TYPE.EEPROM);
        }
        #endregion // Internal methods

        /// <summary>
        /// Region names match ignoring case. For a formula region the simulated values must also
        /// pass SettingsHaveChanged against the other region's simulated values; for other regions
        /// names alone decide.
        /// </summary>
        public bool Equals(RegionSettings regionSettings)
        {
            bool equals = true;
            if (_RD.RegionName.ToLowerInvariant() != regionSettings._RD.RegionName.ToLowerInvariant())
            {
                equals = false;
            }
            if (RD.IsFormula)
            {
                if (equals && SettingsHaveChanged(regionSettings._RD.EepromRegionSimul))
                {
                    equals = false;
                }
            }
            return equals;
        }
        #region Private methods
        /// <summary>
        /// Reloads the expected values into the compare region, then walks the simulated and
        /// compare attributes in step, up to the shorter list and the smaller row and column
        /// counts. Only cells valid in both are compared. One differing cell gives false, and so
        /// does finding no cell valid in both, so a region with nothing to compare never counts as
        /// current. For example, a sole shared valid cell holding 5 in both gives true; 5 against 6
        /// gives false.
        /// </summary>
        private bool IsCurrentSetting()
        {
            bool equals = true;
            bool anyValid = false;

            _fusionChip.EepromCompare.SetInvalid(); // So chip model will make assignments again... 

            // Now read new Compare from expected HiIDs:
            (_fusionChip.IChipSettings as ChipSettings).Initialize(RD.EepromRegionCompare, RD.SettingsName);

            IEnumerator itRegSim = _RD.EepromRegionSimul.Attributes.GetEnumerator();
            IEnumerator itRegCom = _RD.EepromRegionCompare.Attributes.GetEnumerator();

            while (itRegSim.MoveNext() && itRegCom.MoveNext())
            {
                attribute attribSim = (attribute)itRegSim.Current;
                attribute attribCom = (attribute)itRegCom.Current;
                for (int i = 0; i < attribSim.RowCount && i < attribCom.RowCount; i++)
                {
                    for (int j = 0; j < attribSim.ColumnCount && j < attribCom.ColumnCount; j++)
                    {
                        if (attribSim.RawValue.IsValid(i, j) && attribCom.RawValue.IsValid(i, j))
                        {
                            anyValid = true;
                            if (attribSim.RawValue[i, j] != attribCom.RawValue[i, j])
                            {
                                equals = false;
                                // This leaves only the column loop; later cells are still scanned,
                                // but equals stays false.
                                break;
                            }
                        }
                    }
                }
            }
            if (!anyValid)
            {
                equals = false;
            }
            return equals;
        }


        /// <summary>
        /// Walks three attribute lists in step: the current simulated values, the given region, and
        /// a compare list that is the reloaded expected values with a settings name, else the
        /// simulated list again. A cell counts as changed when all three are valid and the
        /// simulated value differs from the given region, or when the given region is invalid there
        /// but the compare list is valid. For example, simulated 7 against given 7 is unchanged,
        /// and 7 against 9 is changed. The first change ends the walk.
        /// </summary>
        private bool SettingsHaveChanged(Region regionToCheck)
        {
            bool hasChanged = false;

            IEnumerator itRegSim = _RD.EepromRegionSimul.Attributes.GetEnumerator();  // Current settings
            IEnumerator itCheckRegion = regionToCheck.Attributes.GetEnumerator();     // Default from XML
            IEnumerator itRegCompare;

            if (RD.SettingsName != "")
            {
                (_fusionChip.IChipSettings as ChipSettings).Initialize(RD.EepromRegionCompare, RD.SettingsName);
                itRegCompare = _RD.EepromRegionCompare.Attributes.GetEnumerator(); // Expected HIDs if current settings were used
            }
            else
            {
                itRegCompare = _RD.EepromRegionSimul.Attributes.GetEnumerator();  // Current settings used directly as compare
            }

            while (itRegSim.MoveNext() && itRegCompare.MoveNext() && itCheckRegion.MoveNext())
            {
                if (hasChanged)
                {
                    break;
                }
                attribute attribSim = (attribute)itRegSim.Current;
                attribute attribCompare = (attribute)itRegCompare.Current;
                attribute attribXml = (attribute)itCheckRegion.Current;
                for (int i = 0; i < attribSim.RowCount && i < attribCompare.RowCount &&
                    i < attribXml.RowCount; i++)
                {
                    // FittingAccess does not depend on the row, so a read-only attribute is
                    // skipped from its first row.
                    if (attribSim.L2P.FittingAccess == AccessEnum.Read)
                    {
                        break; // No sence to compare simulation region with read only lines. That data will be empty (uninitialised first time)
                    }
                    if (hasChanged)
                    {
                        break;
                    }
                    for (int j = 0; j < attribSim.ColumnCount && j < attribCompare.ColumnCount &&
                         j < attribXml.ColumnCount; j++)
                    {
                        if (attribSim.RawValue.IsValid(i, j) && attribXml.RawValue.IsValid(i, j) &&
                            attribCompare.RawValue.IsValid(i, j))
                        {
                            if (attribSim.RawValue[i, j] != attribXml.RawValue[i, j])
                            {
                                // Current setting is not identical to file setting
                                hasChanged = true;
                                break;
                            }
                            else
                            {
                                if (!attribXml.RawValue.IsValid(i,j) && attribSim.RawValue.IsValid(i,j))
                                {
                                    hasChanged = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Setting is not valid for one (or more) sources
                            if (!attribXml.RawValue.IsValid(i,j) && attribCompare.RawValue.IsValid(i,j)) 
                            {
                                hasChanged = true;
                                break;
                            }
                        }
                    }
                }
            }
            return hasChanged;
        }



        /// <summary>
        /// Copies writable values into the chip EEPROM region, or into RAM-write when memoryType is
        /// RAM. The source is the simulated region, or the reloaded compare region when a settings
        /// name exists.
        /// </summary>
        private void CopySettingsToChip(eMEMORY_TYPE memoryType) {

            IEnumerator itSimulRegion = _RD.EepromRegionSimul.Attributes.GetEnumerator();
            if (RD.SettingsName != "")
            {
                _fusionChip.EepromCompare.SetInvalid(); // Settings should be read again by Chipmodel
                (_fusionChip.IChipSettings as ChipSettings).Initialize(RD.EepromRegionCompare, RD.SettingsName);
                itSimulRegion = _RD.EepromRegionCompare.Attributes.GetEnumerator();
            }            
            IEnumerator itDstRegion = _RD.EepromRegionSimul.Attributes.GetEnumerator();
            IEnumerator itChipSettings;
            if (memoryType == eMEMORY_TYPE.RAM)
            {
                itChipSettings = _RD.RamWriteRegion.Attributes.GetEnumerator();
            }
            else
            {
                itChipSettings = _RD.EepromRegion.Attributes.GetEnumerator();
            }

            while (itDstRegion.MoveNext() && itSimulRegion.MoveNext() && itChipSettings.MoveNext())
            {
                attribute attribDstRegion = (attribute)itDstRegion.Current;
                attribute attribSimulRegion = (attribute)itSimulRegion.Current;
                attribute attribChip = (attribute)itChipSettings.Current;
                for (int i = 0; i < attribDstRegion.RowCount && i < attribSimulRegion.RowCount &&
                    i < attribChip.RowCount; i++)
                {
                    if (attribDstRegion.L2P.FittingAccess == AccessEnum.Read)
                    {
                        break; // No sence to inilialize simulation region with read only lines
                    }
                    for (int j = 0; j < attribDstRegion.ColumnCount && j < attribSimulRegion.ColumnCount &&
                         j < attribChip.ColumnCount; j++)
                    {
                        // A cell is copied only where both the simulated region and the source
                        // hold a valid value; other chip cells keep what they had.
                        if (attribDstRegion.RawValue.IsValid(i, j) && attribSimulRegion.RawValue.IsValid(i, j)  )
                        {
                            if (attribDstRegion.L2P.FittingAccess != AccessEnum.Read || memoryType == eMEMORY_TYPE.RAM)
                            {
                                attribChip.RawValue[i, j] = attribSimulRegion.RawValue[i, j];
                            }
                         }
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites ramRegion from eepromRegion with CopyFrom(false) and writes RAM; a null
        /// ramRegion does nothing. It always returns 0.
        /// </summary>
        private int MakeRegionAudible(Region ramRegion, Region eepromRegion)
        {
            if (ramRegion != null)
            {
                ramRegion.CopyFrom(eepromRegion, false);

                _fusionChip.WriteRam();
            }
            return 0;
        }

        /// <summary>
        /// On the real chip this asks it to load the region from EEPROM into RAM. In simulation it
        /// does nothing, so callers make the local copy themselves. It always returns 0.
        /// </summary>
        private int MakeOnChipRegionAudible(Region eepromRegion)
        {
            if (!_fusionChip.Simulation)
            {
                _fusionChip.PIFCommands.RegionEpromToRam(eepromRegion);
            }
            return 0;
        }
        #endregion // Private methods
    }

}
