using System;
using System.Collections.Generic;

using Fusion.Effects;
using Fusion.EffectModel;

namespace Fusion
{
    /// <summary>
    /// Automatics class
    /// </summary>
    public class Automatics : EffectBuilder, IAutomatics, IEnvironmentProvider
    {
        /// <summary>
        /// The environment dictionary which is the parent class for my environments.
        /// </summary>
        protected EnvironmentDictionary _environmentDictonary;

        /// <summary>
        /// The reference to the Program that is my parent
        /// </summary>
        protected Programs _parentProgram;

        /// <summary>
        /// Returns the parent Program
        /// </summary>
        public Programs ParentProgram
        {
            get { return _parentProgram; }
        }

        /// <summary>
        /// Returns the environmentDictionary.
        /// </summary>
        public EnvironmentDictionary Environments
        {
            get
            {
                return _environmentDictonary;
            }
        }        

        /// <summary>
        /// Constructs Automatics
        /// </summary>
        /// <param name="parentProgram">The Program that is my parent</param>
        public Automatics(Programs parentProgram)
        {
            _parentProgram = parentProgram;


            _environmentDictonary = new EnvironmentDictionary();

            // Creates one environment for every enum value. Later indexing by any
            // eENVIRONMENT_TYPE therefore always finds an entry.
            foreach (eENVIRONMENT_TYPE eType in Enum.GetValues(typeof(eENVIRONMENT_TYPE)))
            {
                _environmentDictonary.Add(eType, new Environment(eType, ParentProgram));
            }
        }

        
        /// <summary>
        /// Recursing method that calls all my environments
        /// </summary>
        /// <param name="RegionID">Functional region</param>
        /// <param name="chipFunctionality">Chip functionality</param>
        /// <param name="effectInfo">EffectInfo object</param>
        protected internal override void BuildEffects(
            HIEffectStateRegion RegionID, 
            eCHIP_FUNCTIONALITY chipFunctionality, 
            EffectInfo effectInfo)
        {
            foreach (eENVIRONMENT_TYPE eType in Enum.GetValues(typeof(eENVIRONMENT_TYPE)))
            {
                _environmentDictonary[eType].BuildEffects(RegionID, chipFunctionality, effectInfo);
            }
        }

        /// <summary>
        /// Recursing method that calls all my environments
        /// </summary>
        /// <returns>Effect_Status</returns>
        protected internal override eEFFECT_STATUS CheckEffects()
        {
            // Stops at the first environment that reports a status other than OK, and returns that
            // status.
            eEFFECT_STATUS effectStatus = eEFFECT_STATUS.OK;
            foreach (eENVIRONMENT_TYPE eType in Enum.GetValues(typeof(eENVIRONMENT_TYPE)))
            {
                effectStatus = _environmentDictonary[eType].CheckEffects();
                if (effectStatus != eEFFECT_STATUS.OK)
                {
                    break;
                }
            }
            return effectStatus;
        }

        /// <summary>
        /// Recursing method that calls all my environments
        /// </summary>
        /// <remarks>
        /// The actual recurse method is placed in EffectBuilder
        /// </remarks>
        protected internal override void EffectsToChip()
        {
            foreach (eENVIRONMENT_TYPE eType in Enum.GetValues(typeof(eENVIRONMENT_TYPE)))
            {
                _environmentDictonary[eType].EffectsToChip();
            }
        }


        #region IAutomatics Members

        /// <summary>
        /// Refreshes the chip status first, so the IsActive checks below read current values.
        /// </summary>
        public eENVIRONMENT_TYPE GetActiveEnvironment()
        {
            (ParentProgram.ParentFusionChip.IGeneralPurpose as GeneralPurpose).GetStatus();

            // default to SPEECH if none are active
            eENVIRONMENT_TYPE activeEnvironment = eENVIRONMENT_TYPE.SPEECH;

            // Returns the first supported active environment in dictionary order, or SPEECH when
            // none is active.
            foreach (Environment env in this.Environments.Values)
            {
                if ( env.IsSupported() && 
                     Environments[env.EnvironmentType].IsActive())
                {
                    activeEnvironment = env.EnvironmentType;
                    break;
                }
            }
            return activeEnvironment;
        }

        public void ActivateEnvironment(eENVIRONMENT_TYPE environmentID)
        {

            Environments[environmentID].Activate();
        }

        /// <summary>
        /// The supported set is replaced, not merged. Duplicate entries in the list just support
        /// the same environment again.
        /// </summary>
        public void SupportEnvironments(
            System.Collections.Generic.ICollection<eENVIRONMENT_TYPE> environmentList)
        {
            // First clear the environments supported in the chip.
            ClearEnvironments();

            // Now add the requested environments
            foreach (eENVIRONMENT_TYPE envType in environmentList)
            {
                Environments[envType].SupportEnvironment();
            }
        }

        public System.Collections.Generic.ICollection<eENVIRONMENT_TYPE> GetSupportedEnvironments()
        {
            List<eENVIRONMENT_TYPE> list = new List<eENVIRONMENT_TYPE>();
            foreach (Environment env in Environments.Values)
            {
                if (env.IsSupported())
                {
                    list.Add(env.EnvironmentType);
                }
            }
            return list;
        }

        public void ClearEnvironments()
        {
            foreach (Environment env in Environments.Values)
            {
                env.ClearEnvironment();
            }
        }

        public ICollection<eENVIRONMENT_TYPE> EnvironmentList
        {
            get 
            {
                return _environmentDictonary.Keys;
            }
        }

        public IEnvironment GetIEnvironment(eENVIRONMENT_TYPE environmentID)
        {
            return Environments[environmentID];
        }
        #endregion
    }
}
