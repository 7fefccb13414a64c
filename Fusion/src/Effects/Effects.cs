using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Evvonex.Common;

using Fusion;

using Belmerex.Lego2mm2;

namespace Fusion.Effects
{
    /// <summary>
    /// An Effect describes a named action that can occure in a chip
    /// </summary>
    public class Effect : IEffect, IEffectStateProvider, IEquatable<IEffect>
    {

        protected ChipFunctionality _chipFunctionality; //The parent ChipFunctionality of the effect
        protected string _effectName; //The name of the effect
        //The list of states defined for the effect
        protected Dictionary<string, EffectState> _effectStateList;
        //The regionmaps used in the effect
        protected Dictionary<string, RegionMap> _regionMapList;

        protected eRegionType _effectType = eRegionType.FIXED;
        protected bool _isFormula;
        protected bool _hasOffChip;

        protected EffectInfo _effectInfo;

        public ChipFunctionality OwnerChipFunctionality
        {
            get { return _chipFunctionality; }
        }

        public bool HasOffChip
        {
            get { return _hasOffChip; }
        }

        /// <summary>
        /// getter for the EnvironmentType of the effect 
        /// </summary>
        public eENVIRONMENT_TYPE Environment
        {
            get
            {
                eENVIRONMENT_TYPE envType = eENVIRONMENT_TYPE.DEFAULT;
                if (_chipFunctionality.FunctionID == eCHIP_FUNCTIONALITY.ENVIRONMENT)
                {
                    envType = ((Environment)_chipFunctionality).EnvironmentType;
                }
                return envType;
            }
        }//end Environment

        /// <summary>
        /// getter for the ProgramNumber of an effect
        /// </summary>
        public int ProgramNumber
        {
            get
            {
                int programNo = -1;
                if (_chipFunctionality.FunctionID == eCHIP_FUNCTIONALITY.PROGRAM)
                {
                    programNo = ((Programs)_chipFunctionality).ProgramNumber;
                }
                if (_chipFunctionality.FunctionID == eCHIP_FUNCTIONALITY.ENVIRONMENT)
                {
                    programNo = ((Environment)_chipFunctionality).Program.ProgramNumber;
                }
                return programNo;
            }
        }//end ProgramNumber

        /// <summary>
        /// getter for EffectName of an effect
        /// </summary>
        public string EffectName
        {
            get { return _effectName; }
        }

        public eRegionType EffectType
        {
            get { return _effectType; }
        }

        public bool IsFormula
        {
            get { return _isFormula; }
        }

        public ICollection<string> StateNameList
        {
            get { return _effectStateList.Keys; }
        }

        internal EffectInfo EffectInfo
        {
            get { return _effectInfo; }
        }

        /// <summary>
        /// Effect constructor. 
        /// It is passed the name of the action. All other vital information in the effect is filled
        /// in by the HIEffectPostProcess method associated with this effect.
        /// </summary>
        /// <param name="effectName"></param>
        public Effect(ChipFunctionality chipFunctionality, string effectName, EffectInfo effectInfo)
        {
            _chipFunctionality = chipFunctionality;
            _effectName = effectName;
            _effectStateList = new Dictionary<string, EffectState>();
            _regionMapList = new Dictionary<string, RegionMap>();
            _effectType = eRegionType.FIXED;
            
            _effectInfo = effectInfo;
        }

        /// <summary>
        /// Retrieves the CurrentState
        /// </summary>
        /// <returns></returns>
        public string GetCurrentState()
        {
            // Returns "" when no state is current at all. A state that matches on region only is
            // taken, but the search goes on in case a later state matches on both region and
            // settings.
            string currentState = "";
            eCURRENT_STATE current = eCURRENT_STATE.NOT_CURRENT;
            foreach (KeyValuePair<string, EffectState> pair in _effectStateList)
            {
                // The last state that matches on region only wins, unless a later state matches on
                // region and settings too.
                current = pair.Value.CurrentState();
                if (current != eCURRENT_STATE.NOT_CURRENT)
                {
                    currentState = pair.Key;
                    if (current == eCURRENT_STATE.CURRENT_REGION_AND_SETTINGS)
                    { break; }
                }//if
            }//foreach
            return currentState;
        }//GetCurrentState

        /// <summary>
        /// Method for activating an EffectState
        /// </summary>
        /// <param name="stateName"></param>
        /// <returns></returns>
        public eEFFECT_STATUS SetEffectState(string stateName)
        {
            eEFFECT_STATUS retValue;
            // States cannot be set without a chip, so no lookup is tried.
            if (_chipFunctionality.ParentFusionChip == null)
            {
                retValue = eEFFECT_STATUS.ERR_NO_CHIP_ASSIGNED;
                return retValue;
            }

            retValue = eEFFECT_STATUS.ERR_STATE_NOT_FOUD;

            if (_effectStateList.ContainsKey(stateName))
            {
                retValue = eEFFECT_STATUS.OK;

                EffectState effectState = _effectStateList[stateName];
                // SetStateRegions as shown always returns 0, so this branch only matters if that
                // return value changes.
                if (effectState.SetStateRegions() < 0)
                {
                    retValue = eEFFECT_STATUS.ERR_NO_REGION_FOUND;
                }//if
            }//if foundState
            return retValue;
        }//SetState		

        /// <summary>
        /// Copies the current state of another effect to corresponding states of this effec
        /// </summary>
        /// <param name="effect"></param>
        public void CopyCurrentStateFrom(IEffect effect)
        {
            // Copies only into the state with the same name as the other effect's current state.
            // This throws KeyNotFoundException if this effect has no state by that name.
            string current = effect.GetCurrentState();
            if (current != "")
            {
                _effectStateList[current].CopyStateFrom(effect);
            }
        }

        /// <summary>
        /// Sets the local values to those of another effect
        /// </summary>
        /// <param name="OtherEffect"></param>
        /// <returns></returns>
        public void ReplicateFrom(IEffect OtherEffect)
        {
            // The state name is checked first, so a missing state is skipped quietly here, unlike
            // in CopyCurrentStateFrom.
            string current = OtherEffect.GetCurrentState();
            if (current != "")
            {
                if (_effectStateList.ContainsKey(current))
                {
                    this.SetEffectState(current);
                    // For formula effects, every state takes the other effect's values, not just
                    // the current one, so continuous values stay the same across states.
                    if (IsFormula)
                    {
                        foreach (EffectState state in _effectStateList.Values)
                        {
                            state.ReplicateStateFrom(OtherEffect);
                        }
                    }
                }
            }
        }//ReplicateFrom

        /// <summary>
        /// Names are compared ignoring case. GetEffectState throws EffectException if this effect
        /// has no current state, because "" is not a key.
        /// </summary>
        public bool Equals(IEffect effect)
        {
            bool result = false;

            string current = GetCurrentState();
            string otherCurrent = effect.GetCurrentState();
            if (
                (effect.EffectName.ToLowerInvariant() == EffectName.ToLowerInvariant()) &&
                GetEffectState(current).Equals(effect.GetIEffectState(otherCurrent) as EffectState ))
            {
                result = true;
            }
            return result;
        }//Equals

        /// <summary>
        /// method for adding an EffectStateRegion to the effect
        /// </summary>
        /// <param name="HIStateRegion"></param>
        /// <returns></returns>
        internal void AddEffectItem(HIEffectStateRegion HIStateRegion)
        {
            //look up the RegionDescription
            //verify that ParentFusionChip.EffectRegionDictionary contains RegionDescription
			bool regionFound = OwnerChipFunctionality.ParentFusionChip.EffectRegionDictionary.ContainsKey(HIStateRegion.RegionName);
            RegionDescription RD;//Region Description, i.e. region
            if (regionFound)
            {
                RD = OwnerChipFunctionality.ParentFusionChip.EffectRegionDictionary[HIStateRegion.RegionName];
            }
            else
            {
                throw new EffectException("Did not find region " + HIStateRegion.RegionName + " in effect " + HIStateRegion.EffectName,
                                          eEFFECT_STATUS.ERR_REGION_MISSING_IN_EFFECT);
            }

            //Find the regionmap and update it with the regional description
            RegionMap regionMap;
            // Several regions can share one region map. The first region creates the map and later
            // ones update it.
            if (!_regionMapList.ContainsKey(RD.RegionMapName))
            {
                regionMap = new RegionMap(RD);
                _regionMapList.Add(RD.RegionMapName, regionMap);
            }
            else
            {
                regionMap = _regionMapList[RD.RegionMapName];
                regionMap.Update(RD);
            }

            //find the state
            EffectState state;
            // States are created the first time a region names them, so the StateID of the first
            // row for a state is the one kept.
            if (!_effectStateList.ContainsKey(HIStateRegion.StateName))
            {
                state = new EffectState(this, HIStateRegion.StateName, HIStateRegion.StateID);
                _effectStateList.Add(HIStateRegion.StateName, state);
            }
            else
            {
                state = _effectStateList[HIStateRegion.StateName];
            }//if
            state.AddStateRegion(RD);
        }//AddEffectItem

        #region IEffectStateProvider Members

        /// <summary>
        /// returns a list with states	
        /// </summary>
        /// <returns></returns>
        public ICollection<string> GetStates()
        {
            return _effectStateList.Keys;
        }//GetState

        /// <summary>
        /// Returns the EffectState matching the input argument
        /// </summary>
        /// <param name="stateName"></param>
        /// <returns></returns>
        public IEffectState GetIEffectState(string stateName)
        {
            // Throws KeyNotFoundException for an unknown name, unlike GetEffectState, which wraps
            // it in EffectException.
            return _effectStateList[stateName];
        }//GetState

        /// <summary>
        /// Returns the EffectState matching the input argument
        /// </summary>
        /// <param name="stateName"></param>
        /// <returns></returns>
        public EffectState GetEffectState(string stateName)
        {
            // The bare catch also turns a null stateName (ArgumentNullException) into an
            // EffectException.
            string errorString;
            try
            {
                return _effectStateList[stateName];
            }
            catch
            {
                errorString = string.Format("State=\"{0}\" not found in effect=\"{1}\"", stateName, _effectName);
                throw new EffectException(errorString, eEFFECT_STATUS.ERR_STATE_NOT_FOUND_IN_EFFECT);
            }
        }//GetState

        /// <summary>
        /// Returns a list containing the names of the regions defined for the state	
        /// </summary>
        /// <param name="stateName"></param>
        /// <returns></returns>
        public ICollection<string> GetStateRegions(string stateName)
        {
            //check if the operated state exists
            if (_effectStateList.ContainsKey(stateName))
            {
                return _effectStateList[stateName].Regions;
            }
            else
            {
                return null;
            }//if
        }//GetStateRegions

        /// <summary>
        /// returns the settings for the default memory type EEPROM
        /// </summary>
        /// <param name="stateName"></param>
        /// <returns></returns>
        public string GetStateSettings(string stateName)
        {
            return _effectStateList[stateName].GetStateSettings(eMEMORY_TYPE.EEPROM);
        }//GetStateSettings

        public string GetAudibleStateSettings(eMEMORY_TYPE memoryType)
        {
            string currentState = GetCurrentState();
            // No current state means there is nothing audible to report, so an empty string is
            // returned.
            if (currentState == "")
            {
                return "";
            }

            EffectState effectState = GetEffectState(currentState);
            return effectState.GetStateSettings(memoryType);
        }

        /// <summary>
        /// sets the settings for the default memory type EEPROM
        /// </summary>
        /// <param name="stateName"></param>
        /// <param name="settings"></param>
        /// <returns></returns>
        public int SetStateSettings(string stateName, string settings)
        {
            return _effectStateList[stateName].SetStateSettings(settings, eMEMORY_TYPE.EEPROM);
        }//SetStateSettings

        public int SetAudibleStateSettings(string settings, eMEMORY_TYPE memoryType)
        {
            string currentState = GetCurrentState();
            // Returns 0, the same as a set that changed nothing, when no state is current.
            if (currentState == "")
            {
                return 0;
            }

            EffectState effectState = GetEffectState(currentState);
            return effectState.SetStateSettings(settings, memoryType);
        }


        #endregion

        /// <summary>
        /// Checks to see if all the regions in the effect are part of the states
        /// </summary>
        /// <returns></returns>
        private eEFFECT_STATUS CheckStateRegionNumber(string stateName)
        {
            eEFFECT_STATUS retValue = eEFFECT_STATUS.OK;
            ICollection<string> stateRegions = GetStateRegions(stateName);
            if (stateRegions == null)
            {
                retValue = eEFFECT_STATUS.ERR_NO_REGION_FOUND_IN_STATE;
            }
            else
            {
                // Every state must cover every region map of the effect. If a state has fewer, the
                // more specific "missing" code replaces the count mismatch.
                if (stateRegions.Count != _regionMapList.Count)
                {
                    retValue = eEFFECT_STATUS.ERR_REGION_NUMBER;
                }
                if (stateRegions.Count < _regionMapList.Count)
                {
                    retValue = eEFFECT_STATUS.ERR_REGION_MISSING_IN_STATE;
                }
            }//if			

            if (retValue != eEFFECT_STATUS.OK)
            {
                string errorString = string.Format("Error=\"{0}\", in effect state=\"{1}\""
                                                   , Enum.GetName(typeof (eEFFECT_STATUS), retValue)
                                                   , stateName);
                // Throws instead of returning an error, so the OK return is the only value a
                // caller ever sees.
                throw new EffectException(errorString, retValue);
            }
            return retValue;
        }//CheckStateRegionNumber		

        /// <summary>
        /// Determines the RegionType and whether the Effect is formular or not Overall type and whether the
        /// Effect is a formular or not
        /// </summary>
        public void DetermineEffect()
        {
            // The ranking is MODE above MISC above PROG above FIXED, so a lower type never
            // replaces a higher one and the outcome does not depend on the order of the maps in
            // the dictionary.
            foreach (KeyValuePair<string, RegionMap> mapPair in _regionMapList)
            {
                if (_effectType == eRegionType.FIXED && mapPair.Value.RegionType == eRegionType.PROG)
                {
                    _effectType = mapPair.Value.RegionType;
                }
                if (_effectType != eRegionType.MODE && mapPair.Value.RegionType == eRegionType.MODE)
                {
                    _effectType = mapPair.Value.RegionType;
                }
                if (_effectType != eRegionType.MODE && _effectType != eRegionType.MISC && mapPair.Value.RegionType == eRegionType.MISC)
                {
                    _effectType = mapPair.Value.RegionType;
                }
            }
            // If any region map is a formula or off chip, the whole effect is marked that way.
            _isFormula = false;//if there is one repeat=* > _isFormular = true
            _hasOffChip = false;
            foreach (KeyValuePair<string, RegionMap> mapPair in _regionMapList)
            {
                if (mapPair.Value.IsFormula)
                {
                    _isFormula = true;
                }
                if (mapPair.Value.HasOffChip)
                {
                    _hasOffChip = true;
                }
            }
        }//DetermineEffect

        /// <summary>
        /// Checks that the effect has at minimum one state with one defined region
        /// </summary>
        /// <returns></returns>
        public eEFFECT_STATUS CheckState()
        {
            eEFFECT_STATUS retValue = eEFFECT_STATUS.OK;
            string state = "";

            ICollection<string> stateNames = GetStates();
            // Keys of a Dictionary are never null, so this check never fires. An effect with no
            // states passes with OK.
            if (stateNames == null)
            {
                retValue = eEFFECT_STATUS.ERR_NO_STATE_IN_EFFECT;
            }

            // The effect type and flags must be worked out before states are checked, since
            // callers rely on them after CheckState.
            DetermineEffect();

            foreach (string stateName in stateNames)
            {
                // CheckStateRegionNumber throws on failure, so this loop ends by exception rather
                // than by break.
                retValue = CheckStateRegionNumber(stateName);
                if (retValue != eEFFECT_STATUS.OK)
                {
                    state = stateName;
                    break;
                }
            }//for

            if (retValue != eEFFECT_STATUS.OK)
            {
                string errorString = string.Format("Error={0}, in effect state={1} "
                                                   , Enum.GetName(typeof (eEFFECT_STATUS), retValue)
                                                   , state);
                throw new EffectException(errorString, retValue);
            }

            return retValue;
        }//CheckState

        internal ICollection<string> GetEffectMaps()
        {
            return _regionMapList.Keys;
        }

        /// <summary>
        /// Checks whether settings has been changed, or is here for the first time in the fusion
        /// </summary>
        /// <returns></returns>
        public eCHANGES_DETECTED CheckChanges()
        {
            string current = GetCurrentState();
            eCHANGES_DETECTED changes = eCHANGES_DETECTED.NO_CHANGE;
            if (current != "")
            {
                // Only the current state is checked, so changes in other states are not reported.
                changes |= _effectStateList[current].CheckChanges();
            }

            return changes;
        }//CheckChanges

        internal void CopyToChip()
        {
            // Nothing is written to the chip when no state is current.
            string current = GetCurrentState();
            if (current != "")
            {
                _effectStateList[current].CopyStateToChip();
            }
        }
    }//end

    #region EffectState

    /// <summary>
    /// An effectstate describes the associated settings to go with state of an effect
    /// </summary>
    public class EffectState : IEffectState, IEquatable<EffectState>
    {
        public const string EFFECT_STATE_SETTINGS = "effect_state_settings";

        protected string _stateName;
        protected int m_stateID;
        protected Effect m_effect;

        internal Dictionary<string, RegionSettings> m_stateRegionList;

        public SpecialSettings m_preState;
        public SpecialSettings m_postState;

        public Effect OwnerEffect
        {
            get { return m_effect; }
        }

        public int StateID
        {
            get { return m_stateID; }
        }

        /// <summary>
        /// ICollection of Region keys
        /// </summary>
        public ICollection<string> Regions
        {
            get { return m_stateRegionList.Keys; }
        }

        public string StateName
        {
            get { return _stateName; }
        }

        internal Dictionary<string, RegionSettings> StateRegionList
        {
            get { return m_stateRegionList; }
        }

        public EffectState(Effect effect, string stateName, int stateID)
        {
            _stateName = stateName;
            m_stateID = stateID;
            m_effect = effect;
            m_stateRegionList = new Dictionary<string, RegionSettings>();
            m_preState = null;
            m_postState = null;
        }

        public bool Equals(EffectState state)
        {
            // Only this state's regions are walked. A missing key in the other state throws, and
            // extra regions in the other state are ignored.
            bool retVal = true;
            if (StateName != state.StateName)
            {
                retVal = false;
            }
            else
            {
                foreach (KeyValuePair<string, RegionSettings> pair in m_stateRegionList)
                {
                    retVal = pair.Value.Equals(state.m_stateRegionList[pair.Key]);
                    if (!retVal) {break;}
                }//foreach
            }
            return retVal;
        }//Equals

        public void SetEffectSate()
        {
            SetStateRegions();   
        }

        /// <summary>
        /// sets the state settings for the provided memoryType
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        public int SetStateSettings(string settings, eMEMORY_TYPE memoryType)
        {
            // Settings are parsed once and then handed to every region, and each region picks its
            // own part. The return value is the sum of what each region returns.
            XmlSettings xmlSettings = new XmlSettings(EFFECT_STATE_SETTINGS, _stateName);
            xmlSettings.SettingsFromXmlString(settings);

            int retVal = 0;
            foreach (KeyValuePair<string, RegionSettings> pair in m_stateRegionList)
            {
                //set the state value
                retVal += pair.Value.SetRegionSettings(xmlSettings, memoryType);
            }
            return retVal;
        }

        /// <summary>
        /// retrieves the settings for a certain effect state
        /// </summary>
        /// <returns></returns>
        public string GetStateSettings(eMEMORY_TYPE memoryType)
        {
            XmlSettings xmlSettings = new XmlSettings(EFFECT_STATE_SETTINGS, _stateName);

            foreach (KeyValuePair<string, RegionSettings> pair in m_stateRegionList)
            {
               //set the state value
                pair.Value.GetRegionSettings(xmlSettings, memoryType);
            }

            return xmlSettings.SettingsToXmlString(true);
        }

        /// <summary>
        /// Method for reading the values for the provided effect state.
        /// </summary>
        public void ReadStateSettings()
        {
            // Debug output is built only when both debug logging and the effect flag are on, which
            // avoids formatting the chip details on every read.
            if (Log.IsDebugEnabled && (Globals.LogFlags & eLOG_FLAGS.EffectBasic) > 0)
            {
                Log.DebugFlow("Read state settings. Effect {0} {1}_{2}", OwnerEffect.EffectName.ToString(),OwnerEffect.OwnerChipFunctionality.ParentFusionChip.SideText,OwnerEffect.OwnerChipFunctionality.ParentFusionChip.InstanceID.ToString());
            }

            AttributeList attributeList = new AttributeList();
            attributeList.Clear();
            AttributeList simulationList = new AttributeList();
            simulationList.Clear();
            //Add the attributes to attribute list
            AddAttributesInList(attributeList, true, false, false);
            // The same regions are collected twice, as real and as simulation attributes, so the
            // chip can read both in one call.
            AddAttributesInList(simulationList, true, false, true);
            
            m_effect.OwnerChipFunctionality.ParentFusionChip.ReadEEPROMAttributesList(attributeList,simulationList);
        }//end ReadStateSettings

        public void ReadAudibleStateSettings()
        {
            AttributeList attributeList = new AttributeList();
            attributeList.Clear();
            //Add the attributes to attribute list
            AddAudibleAttributesInList(attributeList, false, eMEMORY_TYPE.EEPROM);
            m_effect.OwnerChipFunctionality.ParentFusionChip.ReadRAMAttributes(attributeList);
        }//end ReadStateSettings


        public void WriteAudibleStateSettings(eMEMORY_TYPE SourceLayout)
        {
            AttributeList attributeList = new AttributeList();
            attributeList.Clear();
            //Add the attributes to attribute list
            AddAudibleAttributesInList(attributeList, true, SourceLayout);
            m_effect.OwnerChipFunctionality.ParentFusionChip.WriteRAMAttributes(attributeList);
        }//end ReadStateSettings

        /// <summary>
        /// Method for changing the state of an effect in the physical chip.
        /// post processing method is invoked if need be.
        /// </summary>
        public void MakeStateAudible()
        {
            if (Log.IsDebugEnabled && (Globals.LogFlags & eLOG_FLAGS.EffectBasic) > 0)
            {
                Log.DebugFlow("Make State audible. Effect:{0} State:{1} {2}_{3}", OwnerEffect.EffectName.ToString(), _stateName,OwnerEffect.OwnerChipFunctionality.ParentFusionChip.SideText, OwnerEffect.OwnerChipFunctionality.ParentFusionChip.InstanceID.ToString());
            }

            foreach (KeyValuePair<string, RegionSettings> pair in m_stateRegionList)
            {
                pair.Value.MakeRegionAudible();
            }
        }//_end MakeStateAudible

        public void MakeStateAudibleOnly()
        {
            if (Log.IsDebugEnabled && (Globals.LogFlags & eLOG_FLAGS.EffectBasic) > 0)
            {
                Log.DebugFlow("Make State audible only. Effect:{0} State:{1} {2}_{3}", OwnerEffect.EffectName.ToString(), _stateName, OwnerEffect.OwnerChipFunctionality.ParentFusionChip.SideText, OwnerEffect.OwnerChipFunctionality.ParentFusionChip.InstanceID.ToString());
            }

            foreach (KeyValuePair<string, RegionSettings> pair in m_stateRegionList)
            {
                pair.Value.DoAssignRegion(eMEMORY_TYPE.RAM);
                // Regions that are on chip, formula and FIXED all at once are assigned to RAM but
                // not made audible.
                if (
                    !pair.Value.RD.IsOnChip ||
                    !pair.Value.RD.IsFormula ||
                    pair.Value.RD.RegionType != eRegionType.FIXED)
                {
                    {
                        pair.Value.MakeRegionAudibleOnly();
                    }
                }
            }
        }//_end MakeStateAudible

        /// <summary>
        /// Checks whether the current state of the effect is the same as the states defined
        /// </summary>
        /// <returns></returns>
        public bool IsCurrentState()
        {
            bool retValue = true;
            eCURRENT_STATE current = eCURRENT_STATE.NOT_CURRENT;
            foreach (KeyValuePair<string, RegionSettings> pair in m_stateRegionList)
            {
                current = pair.Value.IsCurrentRegion();
                if (eCURRENT_STATE.NOT_CURRENT == current)
                {
                    retValue = false;
                    break;
                }
            }//foreach			
            return retValue;
        }//CurrentState

        /// <summary>
        /// Checks whether the current state of the effect is the same as the states defined and if
        /// the settings in the state or not what?
        /// </summary>
        /// <returns></returns>
        internal eCURRENT_STATE CurrentState()
        {
            // Returns the result of the last region. Any region that is not current makes the
            // whole state not current, and a state with no regions is not current.
            eCURRENT_STATE retValue = eCURRENT_STATE.NOT_CURRENT;
            foreach (KeyValuePair<string, RegionSettings> pair in m_stateRegionList)
            {
                retValue = pair.Value.IsCurrentRegion();
                if (eCURRENT_STATE.NOT_CURRENT == retValue)
                {
                    break;
                }
            }//foreach			
            return retValue;
        }//CurrentState

        /// <summary>
        /// Copies the settings from another effect state
        /// </summary>
        /// <param name="effect"></param>
        public void CopyStateFrom(IEffect effect)
        {
            // Throws KeyNotFoundException if the other effect lacks this state. A region missing
            // in the other state also throws.
            EffectState effectStateCom = effect.GetIEffectState(_stateName) as EffectState;
            if (_stateName == effectStateCom.StateName && effect.EffectName == m_effect.EffectName)
            {
                foreach (KeyValuePair<string, RegionSettings> pair in m_stateRegionList)
                {
                    RegionSettings regionSettingsCom = effectStateCom.StateRegionList[pair.Key];
                    // The layout is always assigned from the source region, but values are copied
                    // only for formula regions.
                    pair.Value.DoAssignRegion(regionSettingsCom.RD, eMEMORY_TYPE.EEPROM);
                    if (regionSettingsCom.RD.IsFormula)
                    {
                        pair.Value.CopyRegionFrom(regionSettingsCom);
                    }
                }
            }
        }//CopyStateFrom

        /// <summary>
        /// Copies the settings from another effect state
        /// </summary>
        /// <param name="effect"></param>
        internal void ReplicateStateFrom(IEffect effect)
        {
            EffectState effectStateCom = effect.GetIEffectState(_stateName) as EffectState;
            if (_stateName == effectStateCom.StateName && effect.EffectName == m_effect.EffectName)
            {
                foreach (KeyValuePair<string, RegionSettings> pair in m_stateRegionList)
                {
                    // Unlike CopyStateFrom, regions the source lacks are skipped. Values are
                    // copied only when both sides are formulas.
                    if (effectStateCom.StateRegionList.ContainsKey(pair.Key))
                    {
                        RegionSettings regionSettingsCom = effectStateCom.StateRegionList[pair.Key];
                        if (pair.Value.IsFormula())
                        {
                            if (regionSettingsCom.RD.IsFormula)
                            {
                                pair.Value.CopyRegionFrom(regionSettingsCom);
                            }
                        }
                    }
                }
            }
        }//ReplicateState

        /// <summary>
        /// Method for adding regions to the effect state.
        /// </summary>
        /// <param name="RD">RegionDescription for the region to be added</param>
        public void AddStateRegion(RegionDescription RD)
        {
            // A region added twice to a state is ignored, so it keeps its first RegionSettings.
            if (!m_stateRegionList.ContainsKey(RD.RegionName))
            {
                RegionSettings regionSettings = new RegionSettings(this, RD);
                m_stateRegionList.Add(RD.RegionName, regionSettings);
            }
        }//AddStateRegion

        /// <summary>
        /// Activates the state with respect to overall type based on OR-ing, and settingsbased on override. 
        /// eg when a program is set 
        /// </summary>
        /// <returns></returns>
        public int SetStateRegions()
        {
            // The pre hook runs before any region is assigned and the post hook after all of them,
            // so hooks can prepare or fix up chip-specific settings.
            if (m_preState != null)
            {
                m_preState.Invoke();//do special setting for effect
            }

            foreach (KeyValuePair<string, RegionSettings> pair in m_stateRegionList)
            {
                pair.Value.DoAssignRegion(eMEMORY_TYPE.EEPROM);
            }//foreach

            if (m_postState != null)
            {
                m_postState.Invoke();//do special setting for effect
            }
            // Always 0, so the error path in SetEffectState is never taken.
            return 0;
        }//SetStateRegions

        /// <summary>
        /// Checks whether the settings has ben changed
        /// </summary>
        /// <returns></returns>
        public eCHANGES_DETECTED CheckChanges()
        {
            eCHANGES_DETECTED changes = eCHANGES_DETECTED.NO_CHANGE;
            foreach (KeyValuePair<string, RegionSettings> pair in m_stateRegionList)
            {
                changes |= pair.Value.HasChanged();
            }

            return changes;
        }//CheckChanges
        /// <summary>
        /// see if none, one or all of its regions are off chip
        /// </summary>
        /// <returns></returns>
        public bool IsOffChip()
        {
            bool isOffChip = false;

            foreach (KeyValuePair<string, RegionSettings> pair in m_stateRegionList)
            {
                if (pair.Value.IsOffChip())
                {
                    isOffChip = true;
                    break;
                }
            }
            return isOffChip;
        }

        /// <summary>
        /// see if none, one or all of its regions are off chip
        /// </summary>
        /// <returns></returns>
        public bool HasOffChipSettings()
        {
            bool hasOffChip = false;

            foreach (KeyValuePair<string, RegionSettings> pair in m_stateRegionList)
            {
                if (pair.Value.HasOffChipSettings())
                {
                    hasOffChip = true;
                    break;
                }
            }
            
            return hasOffChip;
        }

        /// <summary>
        /// See whether the state vary continously or not.
        /// This routine checks whether any of the region is formular
        /// </summary>
        /// <returns></returns>
        public bool IsFormula()
        {
            bool retVal = false;

            foreach (KeyValuePair<string, RegionSettings> pair in m_stateRegionList)
            {
                if (pair.Value.IsFormula())
                {
                    retVal = true;
                    break;
                }
            }//foreach
            return retVal;
        }//IsFormula

        public void AddAttributesInList(AttributeList attributeList, bool validOnly, bool write, bool simulationRegion)
        {
            foreach (KeyValuePair<string, RegionSettings> pair in m_stateRegionList)
            {
                pair.Value.EEPROMRegionAttributes(attributeList, validOnly, write, simulationRegion);
            }
        }

        public void AddAudibleAttributesInList(AttributeList attributeList, bool write, eMEMORY_TYPE sourceLayout)
        {
            foreach (KeyValuePair<string, RegionSettings> pair in m_stateRegionList)
            {
                pair.Value.AudibleRegionSettings(attributeList, write, sourceLayout);
            }
        }


        public void CopyStateToChip()
        {
            foreach (KeyValuePair<string, RegionSettings> pair in m_stateRegionList)
            {
                pair.Value.CopyToChip();
            }
        }//end CopyStateToChip
    }//end EffectState

    #endregion

    #region HIEffectState

    /// <summary>
    /// One row of the effect-state table, tying an effect and state to a single region.
    /// </summary>
    public class HIEffectStateRegion
        : IComparable<HIEffectStateRegion>, IEquatable<HIEffectStateRegion>
    {
        private string _effectName;
        private string _stateName;
        private string _regionName;
        private int _stateID;
        private string _side;

        public string EffectName
        {
            get
            {
                return _effectName;
            }
        }

        public string StateName
        {
            get
            {
                return _stateName;
            }
            internal set
            {
                _stateName = value;
            }
        }

        public string RegionName
        {
            get
            {
                return _regionName;
            }
            internal set
            {
                _regionName = value;
            }
        }

        public int StateID
        {
            get
            {
                return _stateID;
            }
        }

        public string Side
        {
            get
            {
                return _side;
            }
        }


        public HIEffectStateRegion(string effectName
                                   , string stateName
                                   , string regionName
                                   , int stateID)
        {
            _effectName = effectName;
            _stateName = stateName;
            _regionName = regionName;
            _stateID = stateID;
            _side = "";
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="other"></param>
        public HIEffectStateRegion(HIEffectStateRegion other)
        {
            _effectName = other._effectName;
            _stateName = other._stateName;
            _regionName = other._regionName;
            _stateID = other._stateID;
            _side = other._side;
        }

        public HIEffectStateRegion(string effectName
                                   , string stateName
                                   , string regionName
                                   , int stateID
                                   , string side)
        {
            _effectName = effectName;
            _stateName = stateName;
            _regionName = regionName;
            _stateID = stateID;
            _side = side;
        }

        /// <summary>
        /// The order is by effect, then state, then region name. Side and StateID are ignored, as
        /// they are in Equals and GetHashCode.
        /// </summary>
        public int CompareTo(HIEffectStateRegion effectStateRegion)
        {
            int retVal = -1;
            if (
                _effectName.CompareTo(effectStateRegion._effectName) > 0
                )
            {
                retVal = 1;
            }

            if (
                _effectName.CompareTo(effectStateRegion._effectName) == 0 &&
                _stateName.CompareTo(effectStateRegion._stateName) > 0
                )
            {
                retVal = 1;
            }

            if (
                _effectName.CompareTo(effectStateRegion._effectName) == 0 &&
                _stateName.CompareTo(effectStateRegion._stateName) == 0 &&
                _regionName.CompareTo(effectStateRegion._regionName) > 0
                )
            {
                retVal = 1;
            }

            if (
                _effectName.CompareTo(effectStateRegion._effectName) == 0 &&
                _stateName.CompareTo(effectStateRegion._stateName) == 0 &&
                _regionName.CompareTo(effectStateRegion._regionName) == 0
                )
            {
                retVal = 0;
            }

            return retVal;
        }

        public bool Equals(HIEffectStateRegion effectStateRegion)
        {
            if (_effectName == effectStateRegion._effectName &&
                _stateName == effectStateRegion._stateName &&
                _regionName == effectStateRegion._regionName)
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Plain concatenation lets different triples share a hash, for example "ab"+"c" and
            // "a"+"bc". Equals still tells them apart.
            string combinedString = _effectName + _stateName + _regionName;
            int hash = combinedString.GetHashCode();
            return hash;
        }
    }

    #endregion

    /// <summary>
    /// Describes the relevant settings for a HI region used for audible assignment
    /// </summary>
    public class HIRegion
    {
        public Settings m_settings;

        public HIRegion(Settings settings)
        {
            m_settings = settings;
        }
    }

    /// <summary>
    /// The HIEffectStates describes the HI Effecs States as defined in the file
    /// "HIEffectStates.xml", ie an xml file that was originally generated by the parsing of the DataBase from the chips
    /// </summary>
    public class HIEffectStates
    {
        private const string EFFECT_NAME_ELEMENT = "EffectName";
        private const string STATE_NAME_ELEMENT = "StateName";
        private const string REGION_NAME_ELEMENT = "RegionName";
        private const string STATE_ID_ELEMENT = "StateID";

        private const string TARGET_ATTRIBUTE= "Target"; 
        private const string MANIFACTURER_ATTRIBUTE = "Manifacturer";
        private const string HI_NUMBER_ATTRIBUTE = "HINumber";

        DBAccess DB;

        protected List<HIEffectStateRegion> m_HIRegionList;
        public List<HIEffectStateRegion> HIRegionList
        {
            get { return m_HIRegionList; }
        }

        public HIEffectStates()
        {
            m_HIRegionList = new List<HIEffectStateRegion>();
            DB = new DBAccess();
        }

        ~HIEffectStates()
        {
            m_HIRegionList.Clear();
        }

        public void Initialize(HIIdentification hiIdentification)
        {
            // An empty target name skips loading, which leaves the list empty.
            if (hiIdentification.TargetName != "")
            {
                try
                {
                    InitializeXml(hiIdentification);
                }
                catch (Exception ex)
                {
                    string exceptionText = "Did not find HI Target=" + hiIdentification.TargetName + " DeviceID=" + hiIdentification.HINumber + " Reason:" + ex.Message;
                    Evvonex.Common.Log.Error(exceptionText);
                    // The load failure is logged here, then rethrown with the target and device in
                    // the message and the cause as the inner exception.
                    throw new ApplicationException(exceptionText,ex);
                }
            }
        }//Initialize

        public void InitializeXml(HIIdentification hiIdentification)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, no external DTDs or entities are fetched while loading.
            doc.XmlResolver = null;
            // The file name is built from target, manufacturer and device number, so each device
            // has its own state file.
            string location = String.Format("HIEffectStates{0}M{1}H{2}.xml", hiIdentification.TargetName, hiIdentification.Manifacturer, hiIdentification.HINumber);
            
            doc.Load(DB.GetHIEffectStates(location));

            XmlElement root = doc.DocumentElement;
            
            // The identity is read from the root, which requires numeric attributes or Convert
            // throws. It is never compared with the one requested.
            HIIdentification DocHIIdentification = new HIIdentification();
            DocHIIdentification.TargetName = root.GetAttribute(TARGET_ATTRIBUTE);
            DocHIIdentification.Manifacturer = Convert.ToInt32(root.GetAttribute(MANIFACTURER_ATTRIBUTE));
            DocHIIdentification.HINumber = Convert.ToInt32(root.GetAttribute(HI_NUMBER_ATTRIBUTE)); 
            
            for (XmlNode node = root.FirstChild; node != null; node = node.NextSibling)
            {
                // Child elements missing from a row leave "" or 0 in place, and unknown elements
                // are ignored. Every top-level node becomes one row, text and comment nodes
                // included.
                XmlNode childNode = node.FirstChild;
                string effectName = "";
                string stateName = "";
                string regionName = "";
                int stateID = 0;
                while (childNode != null)
                {
                    switch (childNode.Name)
                    {
                        case EFFECT_NAME_ELEMENT:
                            effectName = childNode.InnerText;
                            break;
                        case STATE_NAME_ELEMENT:
                            stateName = childNode.InnerText;
                            break;
                        case REGION_NAME_ELEMENT:
                            regionName = childNode.InnerText;
                            break;
                        case STATE_ID_ELEMENT:
                            stateID = Convert.ToInt32(childNode.InnerText);
                            break;
                    }
                    childNode = childNode.NextSibling;
                }
                HIEffectStateRegion newRegion = new HIEffectStateRegion(effectName, stateName, regionName, stateID);
                m_HIRegionList.Add(newRegion);
            }//for
        }//InitializeXml
    }//end class HIEffectStates

    /// <summary>
    /// The HIEffectStates describes the HI Effecs States as defined in the file
    /// "HIEffectStates.xml", ie an xml file that was originally generated by the parsing of the DataBase from the chips
    /// </summary>
    public abstract class HIEffectStatesFusion
    {
        protected List<HIEffectStateRegion> m_HIRegionList;

        protected HIIdentification m_hiIdentification;

        public HIEffectStatesFusion(List<HIEffectStateRegion> HIRegionList)
        {
            m_HIRegionList = HIRegionList;
            m_hiIdentification = new HIIdentification();
            }
    
        public abstract void Initialize();

        public void AddRegion(HIEffectStateRegion effectStateRegion)
        {
            m_HIRegionList.Add(effectStateRegion);                    
        }
    }//end HIEffestStatesFusion class
}
