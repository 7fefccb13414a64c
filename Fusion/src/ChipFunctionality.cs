/*
 * Keeps a set of named effects for one functionality of a fusion chip and forwards state and
 * settings calls to the effect with the given name. BuildEffects is called once per region and
 * groups regions that share an effect name into one Effect. Each new Effect is also registered in
 * the chip's AllEffects. CheckEffects then validates the effects and sets _effectsBuilt, after
 * which further BuildEffects calls do nothing. EffectsToChip pushes every effect to the chip, and
 * ReplicateEffectsFrom copies effects between two functionalities of the same FunctionID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fusion.Effects;
using Belmerex.BaseTypes;

namespace Fusion{
public abstract class ChipFunctionality : EffectBuilder, IChipFunctionality, IEffectProvider
    {
        protected FusionChip m_fusionChip;
        protected bool m_present;
        /// <summary>
        /// False until CheckEffects runs over a non-empty effect list; once true, BuildEffects
        /// ignores every region passed to it.
        /// </summary>
        protected bool _effectsBuilt;
        public eCHIP_FUNCTIONALITY FunctionID;

        /// <summary>
        /// Keyed by effect name; one entry per distinct name seen in BuildEffects.
        /// </summary>
        protected EffectDictionary m_effectList = null;

        // Class constructor
        public ChipFunctionality( FusionChip fusionChip )
        {
            m_fusionChip = fusionChip;
            m_present = false;
            _effectsBuilt = false;
            m_effectList = new EffectDictionary();

        }
        ~ChipFunctionality() { }
        public FusionChip ParentFusionChip
        {
            get
            {
                return m_fusionChip;
            }
        }

        public EffectDictionary EffectList
        {
            get { return m_effectList; }
        }

        public bool Present
        {
            get
            {
                return m_present;
            }
        }
        /// <summary>
        /// Returns -1 without changing anything when no effect has this name, otherwise sets the
        /// state and returns 0.
        /// </summary>
        public int SetEffectState(string effectName, string stateName)
        {
            if (m_effectList.ContainsKey(effectName)== false)
            {
                return -1;
            }

            this.GetEffect(effectName).SetEffectState(stateName);
            return 0;
        }
        /// <summary>
        /// An unknown effect name gives an empty string instead of an exception, as in the two
        /// getters below.
        /// </summary>
        public string GetCurrentEffectState(string effectName)
        {
            if (m_effectList.ContainsKey(effectName) == false)
            {
                return "";
            }

            return this.GetEffect(effectName).GetCurrentState();
        }
        public string GetStateSettings(string effectName, string stateName)
        {
            if (m_effectList.ContainsKey(effectName) == false)
            {
                return "";
            }
            return this.GetEffect(effectName).GetStateSettings(stateName);
        }
        public string GetAudibleSettings(string effectName, eMEMORY_TYPE memoryType)
        {
            if (m_effectList.ContainsKey(effectName) == false)
            {
                return "";
            }
            return this.GetEffect(effectName).GetAudibleStateSettings(memoryType);

        }
        /// <summary>
        /// An unknown effect name returns 0 without touching any effect; otherwise the effect's own
        /// return value is passed through.
        /// </summary>
        public int SetStateSettings(string effectName, string stateName, string settings)
        {
            if (m_effectList.ContainsKey(effectName) == false)
            {
                return 0;
            }
            return this.GetEffect(effectName).SetStateSettings(stateName, settings);
        }
        public int SetAudibleStateSettings(string effectName, string stateName, string settings, eMEMORY_TYPE memoryType)
        {
            if (m_effectList.ContainsKey(effectName) == false)
            {
                return 0;
            }
            return this.GetEffect(effectName).SetAudibleStateSettings(settings, memoryType);

        }
        /// <summary>
        /// Does no existence check of its own; the wrappers above call ContainsKey before reaching
        /// it.
        /// </summary>
        public Effect GetEffect(string effectName)
        {
            return m_effectList[effectName];
        }

        /// <summary>
        /// Marks the functionality as present when the chip has a defined side.
        /// </summary>
        internal virtual void Initialize()
        {
            if (m_fusionChip.DefinedSide != BaseSide.NONE)
            {
                m_present = true;
            }
        }

        /// <summary>
        /// Does nothing unless both sides have the same FunctionID. A null ExcludingList copies
        /// every effect, and names missing on this side are skipped.
        /// </summary>
        internal void ReplicateEffectsFrom(ChipFunctionality otherChipFunctionality, List<string> ExcludingList)
        {
            if (otherChipFunctionality.FunctionID != this.FunctionID) return;

            foreach (string effectName in otherChipFunctionality.EffectNameList)
            {
                if (  (ExcludingList == null) || !ExcludingList.Contains(effectName))
                {
                    otherChipFunctionality.GetCurrentEffectState(effectName);
                    if (this.EffectList.ContainsKey(effectName))
                    {
                        Effect destinationEffect = this.GetEffect(effectName);
                        destinationEffect.ReplicateFrom(otherChipFunctionality.GetEffect(effectName));    
                    }
                    
                }
            }
        }

        /// <summary>
        /// Groups regions by effect name. For two regions both named "X", the first creates Effect
        /// "X" and adds it here and to the chip, and the second only appends its region to that
        /// Effect.
        /// </summary>
        protected internal override void BuildEffects(HIEffectStateRegion RegionID, eCHIP_FUNCTIONALITY ChipFunctionality, EffectInfo effectInfo)
        {

            if (_effectsBuilt == false)
            {
                Effect e;
                if (m_effectList.ContainsKey(RegionID.EffectName) == false)
                {
                    e = new Effect(this, RegionID.EffectName,effectInfo);
                    m_effectList.Add(e.EffectName, e);
                    // Registering here as well keeps the chip-wide list in step with this
                    // functionality's own dictionary.
                    this.m_fusionChip.AllEffects.Add(e);
                }
                else
                {
                    e = m_effectList[RegionID.EffectName];
                }
                e.AddEffectItem(RegionID);
            }
        }

        /// <summary>
        /// Returns the first non-OK status from an effect's CheckState and stops there. An empty
        /// list returns OK and leaves _effectsBuilt false.
        /// </summary>
        protected internal override eEFFECT_STATUS CheckEffects()
        {
            eEFFECT_STATUS status = eEFFECT_STATUS.OK;
            foreach (KeyValuePair<string, Effect> keyValuePair in m_effectList)
            {
                // Always true inside the loop, so the first iteration sets the flag.
                if (m_effectList.Count > 0)
                {
                    this._effectsBuilt = true;
                }

                status = keyValuePair.Value.CheckState();
                if (status != eEFFECT_STATUS.OK)
                {
                    break;
                }


                // A PROG effect is only allowed in the PROGRAM functionality and a MODE effect
                // only in ENVIRONMENT. Any other pairing throws rather than returning a status.
                if (((keyValuePair.Value.EffectType == eRegionType.PROG) && (this.FunctionID != eCHIP_FUNCTIONALITY.PROGRAM)) ||
                    ((keyValuePair.Value.EffectType == eRegionType.MODE) && (this.FunctionID != eCHIP_FUNCTIONALITY.ENVIRONMENT))
                    )
                {
                    status = eEFFECT_STATUS.ERR_EFFECT_IN_WRONG_FUNCTIONALITY;
                    string message = string.Format("Error=\"{0}\", in effect =\"{1}\" effect type=\"{2}\"  functionality type=\"{3}\"",
                            System.Enum.GetName(typeof(eEFFECT_STATUS), status),
                            keyValuePair.Key,
                            System.Enum.GetName(typeof(eRegionType), keyValuePair.Value.EffectType),
                            System.Enum.GetName(typeof(eCHIP_FUNCTIONALITY), this.FunctionID)
                        );

                    throw new EffectException(message, status);
                }
            }

            return status;
        }
    /// <summary>
    /// Copies each effect to the chip in dictionary enumeration order.
    /// </summary>
    protected internal override void EffectsToChip()
    {
            foreach (KeyValuePair<string, Effect> keyValuePair in m_effectList)
            {
                keyValuePair.Value.CopyToChip();
            }
        }

    public ICollection<string> EffectNameList
    {
        get { return m_effectList.Keys; }
    }

    /// <summary>
    /// Turns any failed lookup into an EffectException with ERR_EFFECT_NOT_FOUND_IN_FUNCTIONALITY,
    /// keeping the original exception as the inner one.
    /// </summary>
    public IEffect GetIEffect(string effectName)
    {
        try
        {
            return m_effectList[effectName];
        }
        catch (Exception exception)
        {
            string message = string.Format("Effect=\"{0}\" not found in effect=\"{1}\". Reason:{2}",
                effectName,
                this.FunctionID.ToString(),
                exception.Message
                );
            throw new EffectException(message, eEFFECT_STATUS.ERR_EFFECT_NOT_FOUND_IN_FUNCTIONALITY, exception);
        }
    }

    }
}
